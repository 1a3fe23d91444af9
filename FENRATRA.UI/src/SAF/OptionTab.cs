/*
 * Wraps an XML element that describes an options tab and exposes its attributes through
 * IOptionTab. The constructor builds one OptionTabGroup for each child element that has both a
 * title and a control attribute, and stores them in a list. Properties read the stored element on
 * every access. DisplayName and Title pass their attribute through LanguageService, while Key and
 * Assembly return the raw attribute text.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Xml;
using FENRATRA.Resources;


namespace FENRATRA.SAF
{
	internal class OptionTab : FENRATRA.IOptionTab
	{
		private XmlElement m_xmlElement;
		private List<FENRATRA.IOptionTabGroup> groups = new List<FENRATRA.IOptionTabGroup>();

		public OptionTab( XmlElement elem )
		{
			m_xmlElement = elem;

			foreach( XmlNode g in elem.ChildNodes )
			{
				if( g.NodeType == XmlNodeType.Element )
				{
					XmlElement e = (XmlElement)g;

					// Children missing either attribute, and non-element nodes such as comments or
					// text, are skipped, so Groups can be empty.
					if( e.HasAttribute( "title" ) &&
						e.HasAttribute( "control" ) )
					{
						IOptionTabGroup fg = new OptionTabGroup( e );
						this.groups.Add( fg );
					}
				}
			}
		}
		
		#region IOptionTab

		#region Key
		public string Key 
		{ 
			get 
			{ 
				return m_xmlElement.GetAttribute( "key" ); 
			} 
		}

		#endregion Key

		#region DisplayName
		public string DisplayName 
		{ 
			get
			{
				return FENRATRA.LanguageService.Instance.Get( m_xmlElement.GetAttribute( "text" ) );
			}
		}
		#endregion DisplayName

		#region Title
		public string Title 
		{ 
			get
			{
				return FENRATRA.LanguageService.Instance.Get( m_xmlElement.GetAttribute( "title" ) );
			}
		}
		#endregion Title

		#region Assembly
		public string Assembly 
		{ 
			get
			{
				return m_xmlElement.GetAttribute( "assembly" );
			}
		}

		#endregion Assembly

		#region Image

		public Image Image 
		{ 
			get
			{
				Image image = null;
				string resouceKey = m_xmlElement.GetAttribute( "image" );
				// A missing attribute gives an empty string, which returns null without a resource
				// lookup. A key whose resource is not an Image also yields null through the as
				// cast.
				if( !string.IsNullOrEmpty( resouceKey ) )
				{
					image = SharedResources.ResourceManager.GetObject( resouceKey ) as Image;
				}
							
				return image;
			}
		}

		#endregion Image

		#region Groups
		public List<FENRATRA.IOptionTabGroup> Groups 
		{ 
			get
			{
				// The live list is returned, so changes a caller makes alter this tab's groups.
				return this.groups;
			}
		}

		#endregion Groups
		
		#endregion IOptionTab
		
		
	}
}
