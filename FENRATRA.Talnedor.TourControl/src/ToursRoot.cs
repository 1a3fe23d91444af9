/*
 * The top node of the tour tree: a fixed label plus the collection of tours that TourManager
 * serialises.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor.TourControl
{
	public class ToursRoot
	{
		private ObservableCollection<Tour> m_Tours;

		public ToursRoot()
		{
			m_Tours = new ObservableCollection<Tour>();
		}

		/// <summary>
		/// Constant label for the tree's root node.
		/// </summary>
		public String Name
		{
			get
			{
				return "Tours";
			}
		}

		[XmlElement( ElementName = "Tours" )]
		public ObservableCollection<Tour> Children
		{
			get
			{
				return m_Tours;
			}
			set
			{
				m_Tours = value;
			}
		}
	}
}
