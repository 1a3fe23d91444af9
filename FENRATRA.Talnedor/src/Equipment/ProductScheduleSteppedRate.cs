using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
	/// <summary>
	/// Represents one stepped rate of a Talnedor product schedule: <br/>
	/// a rate and the duration for which it applies
	/// </summary>
	public class ProductScheduleSteppedRate : IProductScheduleSteppedRate, FENRATRA.IStorable, INotifyPropertyChanged
	{
		#region Public Fields

		/// <summary>
		/// Rate
		/// </summary>
		[Browsable(true)]
		[Category("General"), Description("Rate")]
		public double Rate
		{
			get
			{
				return m_rate;
			}
			set
			{
				m_rate = value;
				// The notice is raised on every set, even when the value is unchanged.
				NotifyPropertyChanged("Rate");
			}
		}

		/// <summary>
		/// Duration
		/// </summary>
		[Browsable(true)]
		[Category("General"), Description("Duration")]
		public int Duration
		{
			get
			{
				return m_duration;
			}
			set
			{
				m_duration = value;
				NotifyPropertyChanged("Duration");
			}
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		/// 			
		/// 			INotifyPropertyChanged Implementation
		///
		/////////////////////////////////////////////////////////////////
		#region INotifyPropertyChanged Implemetation

		/// <summary>
		/// PropertyChanged event
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notification function for the changing of a property value
		/// </summary>
		/// <param name="info">
		/// property name being changed
		/// </param>
		protected void NotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
			}
		}

		#endregion
		#region  Private Fields
		/// <summary>
		/// Rate
		/// </summary>
		private double m_rate = 60.0;

		/// <summary>
		/// Duration
		/// </summary>
		private int m_duration = 60;
		#endregion
		#region IStorable Implementation

		/// <summary>
		/// Writes this object out as an Xml formatted string
		/// </summary>
		/// <param name="writer">
		/// stream to write the Xml formatted string to
		/// </param>
		public virtual void Store(System.IO.StreamWriter writer)
		{
			writer.Write(ToXmlString());
		}
		public virtual string ToXmlString()
		{
			return String.Format("<rate>{0}</rate>" +
			 "<duration>{1}</duration>"
			 , Rate
			 , Duration
			);
		}
		public virtual string ToFileXmlString()
		{
			return String.Format("<Rate>{0}</Rate>" +
			 "<Duration>{1}</Duration>"
			 , Rate
			 , Duration
			);
		}
		/// <summary>
		/// Recreates this object from a xml formatted stream
		/// </summary>
		/// <param name="xmlText">
		/// xml formatted stream to read data from
		/// </param>
		/// 
		public virtual void FromFileXmlString(string xmlText)
		{
			// Unlike FromXmlString, nothing is wrapped here, so the text must already have one
			// enclosing element that holds Rate and Duration.
			XElement xml = XElement.Parse(xmlText);
			XElement root = xml;
			FromFileXmlString(root);
		}
		/// <summary>
		/// Recreates this object from a xml element
		/// </summary>
		/// <param name="root">
		/// xml element to read data from
		/// </param>
		/// 
		public virtual void FromFileXmlString(XElement root)
		{
			// A missing tag keeps the current value, which is 60.0 and 60 on a new object.
			XElement rate = root.Element("Rate");
			if (rate != null)
			{
				// Non-numeric text throws a FormatException, and any value already read stays
				// assigned.
				Rate = Convert.ToDouble(rate.Value);
			}
			XElement duration = root.Element("Duration");
			if (duration != null)
			{
				Duration = Convert.ToInt32(duration.Value);
			}
		}
		/// <summary>
		/// Recreates this object from a xml helper
		/// </summary>
		/// <param name="helper">
		/// helper holding the xml element to read data from
		/// </param>
		/// 
		public virtual void FromXmlString(IToolXmlToObjectHelper helper)
		{
			FromXmlString(helper.RootElement);
		}
		/// <summary>
		/// Recreates this object from a xml formatted stream
		/// </summary>
		/// <param name="xmlText">
		/// xml formatted stream to read data from
		/// </param>
		/// 
		public virtual void FromXmlString(string xmlText)
		{
			// ToXmlString writes two sibling elements with no root, and XElement.Parse needs a
			// single root, so the text is wrapped in an Item element before parsing.
			xmlText = "<Item>" + xmlText + "</Item>";
			XElement xml = XElement.Parse(xmlText);
			XElement root = xml;
			FromXmlString(root);
		}
		/// <summary>
		/// Recreates this object from a xml element
		/// </summary>
		/// <param name="root">
		/// xml element to read data from
		/// </param>
		/// 
		public virtual void FromXmlString(XElement root)
		{
			XElement rate = root.Element("rate");
			if (rate != null)
			{
				Rate = Convert.ToDouble(rate.Value);
			}
			XElement duration = root.Element("duration");
			if (duration != null)
			{
				Duration = Convert.ToInt32(duration.Value);
			}
		}
		/// <summary>
		/// Returns the lower-case tag form, not the file form.
		/// </summary>
		public override String ToString()
		{
			return ToXmlString();
		}


		#endregion
	} // end of public class 
} // end of namespace
