/*
 * Wraps one child element of an options tab, reading it on each access. Title is translated
 * through LanguageService, and Control returns the control attribute as raw text.
 */
using System.Xml;


namespace FENRATRA.SAF
{
	internal class OptionTabGroup : FENRATRA.IOptionTabGroup
	{
		private XmlElement m_xmlElement;

		public OptionTabGroup( XmlElement elem )
		{
			m_xmlElement = elem;
		}
		
		#region IOptionTabGroup
		#region Title
		public string Title 
		{
			get
			{
				return FENRATRA.LanguageService.Instance.Get( m_xmlElement.GetAttribute( "title" ) );
			}
		}
		#endregion Title

		#region Control

		public string Control
		{
			get
			{
				return m_xmlElement.GetAttribute( "control" );
			}
		}

		#endregion Control
		
		#endregion IOptionTabGroup
	}
}
