using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;

namespace FENRATRA.SAF
{
	/// <summary>
	/// Загрузка и сохранение параметров приложения.
	/// Параметры хранятся в файле с именем settingsFileName.
	/// Файл создается в папке ApplicationData текущего пользователя. Если папок не существует,
	/// то создаются папки с именами CompanyName и ProductName.
	/// Секция является указателем на параметр в XML файле.
	/// Сохранение значений производится в XML документе в виде тегов.
	/// Для того, нужно создать объект ApplicationSettings, вызвать методы чтения и записи,
	/// вызвать метод Save().
	/// </summary>
	/// <example>
	/// <b>
	/// Записать значений в секцию:
	/// </b>
	/// ApplicationSettings settings = new ApplicationSettings("settings.xml", "FENRATRA", "ProductName");<br/>
	/// settings.DeleteValue("MainForm/WindowState");<br/>
	/// settings.SaveValue("MainForm/WindowState", this.WindowState);<br/>
	/// settings.SaveParams("MainForm/WindowParams", form);<br/>
	/// settings.Save();<br/>
	/// </example>

	/// <example>
	/// <b>
	/// Прочитать значения из секции:
	/// </b>
	/// ApplicationSettings settings = new ApplicationSettings("settings.xml", "FENRATRA", "ProductName");<br/>
	/// this.WindowState = (FormWindowState)settings.LoadValue("MainForm/WindowState", typeof(FormWindowState));<br/>
	/// settings.LoadParams("MainForm/WindowParams", this);<br/>
	/// settings.Save();<br/>
	/// </example>
	public class ApplicationSettings : ISettings
	{
		/// <summary>
		/// Per-user XML store rooted at a Settings element. Paths are '/'-separated element names.
		/// Each value sits under a final child named after its type. For example,
		/// "MainForm/WindowState" with a FormWindowState value is stored at
		/// Settings/MainForm/WindowState/FormWindowState. Changes reach disk only through Save().
		/// </summary>
		private	string	settingsFileName;
    private string fileName;
		private XmlDocument m_Doc;
		private XmlNode		m_CurNode;
		private XmlNode		m_RootNode;

    /// <summary>
    /// Creates the folders ApplicationData\companyName\productName if they are missing, then loads
    /// the file or starts an empty document.
    /// </summary>
    public ApplicationSettings(string settingsFileName, string companyName, string productName)
    {
      this.settingsFileName = settingsFileName;

      string sPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      sPath = Path.Combine(sPath, companyName);

      if (!Directory.Exists(sPath))
      {
        Directory.CreateDirectory(sPath);
      }

      sPath = Path.Combine(sPath, productName);
      if (!Directory.Exists(sPath))
      {
        Directory.CreateDirectory(sPath);
      }

      fileName = Path.Combine(sPath, settingsFileName);

      Load();
    }

		#region public members
		/// <summary>
		/// Прочитать строковое значение.
		/// </summary>
		/// <param name="pSection"></param>
		/// <returns></returns>
		public object LoadValue(string pSection)
		{
			return LoadValue(pSection, null);
		}
		/// <summary>
		/// Загрузить значение с заданным типом параметра.
		/// pSection - имя секции
		/// pType - тип загружаемого значения, например: typeof(Int32)
		/// </summary>
		/// <param name="pSection"></param>
		/// <param name="pType"></param>
		/// <returns></returns>
		public object LoadValue(string pSection, Type pType)
		{
			object obj = null;

			try
			{
				// With no type given, the value is read as a string. The type name becomes the
				// last path step, so the read type must match the type name used when saving.
				string	sSection = "String";
				if (pType != null)
				{
					sSection = pType.Name;
				}
				else 
				{
					// This sets pType to typeof(String) so that the conversion returns the raw
					// text.
					pType = sSection.GetType();
				}
				sSection = pSection + "/" + sSection;

				XmlNode pNode = SelectSection(sSection);
				if (pNode != null)
				{
					obj = LoadValue(pNode, pType);
				}
			}
			catch(Exception)
			{
				// A missing section, a bad path or a failed conversion all give null. Callers
				// cannot tell a missing value from a stored value that fails to convert.
				obj = null;
			}

			return obj;
		}
		/// <summary>
		/// Загрузка параметров (полей) объекта.
		/// </summary>
		/// <param name="pSection"></param>
		/// <param name="pObject"></param>
		/// <returns></returns>
		public bool LoadParams(string pSection, object pObject)
		{
			bool bResult = false;

			try
			{
				// Objects without a StorageName share the "Default" child under the section.
				// SaveParams uses the same rule, so loading finds what was saved.
				string sSection = "Default";
				if (pObject is IApplicationSettingsSerializer && !string.IsNullOrEmpty(((IApplicationSettingsSerializer)pObject).StorageName))
				{
					sSection = ((IApplicationSettingsSerializer)pObject).StorageName;
				}
				sSection	= pSection + "/" + sSection;
                
				XmlNode pNode	= SelectSection(sSection);
				if (pNode != null)
				{
					bResult	= LoadParams(pNode, pObject);
				}
			}
			catch (Exception )
			{
				bResult	= false;
			}

			return	bResult;
		}
		/// <summary>
		/// Сохранить значениe (не параметры) объекта.
		/// </summary>
		/// <param name="pSection"></param>
		/// <param name="pObject"></param>
		/// <returns></returns>
		public bool SaveValue(string pSection, object pObject)
		{
			bool bResult	= false;

			try
			{
				if(pObject != null)
				{
					// The runtime type name of the value becomes the child element. A boxed enum
					// saved here is read back with LoadValue(section, typeof(thatEnum)). A null
					// value is not written and returns false.
					string sSection = pObject.GetType().Name;
					sSection	= pSection + "/" + sSection;

					XmlNode pNode = SetSection(sSection);
					if (pNode != null)
					{
						bResult	= SaveValue(pNode, pObject);
					}
				}
			}
			catch (Exception )
			{
				bResult	= false;
			}

			return	bResult;
		}
		/// <summary>
		/// Сохранение параметров объекта, используя атрибуты.
		/// </summary>
		/// <param name="pSection"></param>
		/// <param name="pObject"></param>
		/// <returns></returns>
		public bool SaveParams(string pSection, object pObject)
		{
			bool bResult	= false;

			try
			{
				string sSection = "Default";
				if (pObject is IApplicationSettingsSerializer && !string.IsNullOrEmpty(((IApplicationSettingsSerializer)pObject).StorageName))
				{
					sSection = ((IApplicationSettingsSerializer)pObject).StorageName;
				}
				sSection	= pSection + "/" + sSection;

				XmlNode pNode	= SetSection(sSection);
				if (pNode != null)
				{
					bResult	= SaveParams(pNode, pObject);
				}
			}
			catch (Exception )
			{
				bResult	= false;
			}

			return	bResult;
		}
		/// <summary>
		/// Удалить параметр, записанный в виде тега.
		/// </summary>
		/// <param name="pSection"></param>
		public void DeleteValue(string pSection)
		{
			DeleteValue(pSection, null);
		}
		public void DeleteValue(string pSection, Type pType)
		{
			try
			{
				string	sSection = "String";
				if (pType != null)
				{
					sSection = pType.Name;
				}
				else 
				{
					pType = sSection.GetType();
				}
				sSection = pSection + "/" + sSection;

				// Only the type-named leaf is removed. Parent sections are kept even when they
				// become empty.
				XmlNode pNode = SelectSection(sSection);
				if (pNode != null)
				{
					XmlNode pParent = pNode.ParentNode;
					if (pParent != null) pParent.RemoveChild(pNode);
				}
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
    /// Сохранить изменения в файле.
		/// </summary>
		/// <returns></returns>
		public bool Save()
		{
			bool	bResult = false;
			try
			{
				m_Doc.Save(fileName);
				bResult	= true;
			}
			catch (Exception )
			{
				bResult	= false;
			}
			return bResult;
		}

		public string GetXmlString()
		{
			return m_Doc.InnerXml;
		}

		/// <summary>
    /// Загрузить параметры из файла.
		/// </summary>
		/// <returns></returns>
		public bool Load()
		{
			try
			{
				m_Doc	= new XmlDocument();
				
        // A missing file gives an in-memory document with only a declaration and an empty Settings
        // root. The file is written only when Save() is called.
        if (File.Exists(fileName))
        {
          m_Doc.Load(fileName);
        }
				else
				{
					XmlElement root				= m_Doc.DocumentElement;
					m_Doc.InsertBefore(m_Doc.CreateXmlDeclaration("1.0", "utf-8", null), root);
					m_Doc.InsertBefore(m_Doc.CreateNode(XmlNodeType.Element, "Settings", null), root);
				}
				m_CurNode	= m_Doc.SelectSingleNode("Settings");
				if (m_CurNode == null)
				{
					// A file without a top-level Settings element is rejected. Load then returns
					// false and leaves m_CurNode and m_RootNode unchanged from any earlier load.
					throw new Exception(fileName + "\nIncorrect file format.");
				}
				m_RootNode	= m_CurNode;
			}
			catch (Exception )
			{
				return false;
			}
			return true;
		}

		public void LoadFromString(string xml)
		{
			// Unlike Load, this method lets parse and format errors propagate to the caller.
			m_Doc = new XmlDocument();
			m_Doc.LoadXml(xml);
			m_CurNode = m_Doc.SelectSingleNode("Settings");
			if (m_CurNode == null)
			{
				throw new Exception("Incorrect xml string.");
			}
			m_RootNode = m_CurNode;
		}
		#endregion

		#region private members
		/// <summary>
    /// Создает новый признак или выбирает из существующих.
		/// </summary>
		/// <param name="pSection">Имя секции, разделенное '/'.</param>
    /// <returns></returns>
    private XmlNode SetSection(string pSection)
		{
			XmlNode	pNode = null;

			try
			{
				// Each path step is used as an XPath expression and as an element name. Steps must
				// be valid XML names. An empty step, as from "a//b" or a leading '/', throws and
				// gives null.
				string[] aSections = pSection.Split('/');
				XmlNode xParent	= m_RootNode;

				foreach (string sectionName in aSections)
				{
					XmlNode pChild	= xParent.SelectSingleNode(sectionName);
					if (pChild == null)
					{
						pChild = xParent.AppendChild(m_Doc.CreateNode(XmlNodeType.Element, sectionName, null));					
					}
					xParent	= pChild;
				}

				if(xParent != null) 
				{
					// All section lookups also move m_CurNode, which the SubSection variants
					// resolve against. The order of calls therefore matters.
					m_CurNode	= xParent;
					pNode		= xParent;
				}
			}
			catch(Exception)
			{
				pNode = null;
			}
			return pNode;
		}
		private XmlNode SetSubSection(string pSection)
		{
			XmlNode	pNode = null;

			try
			{
				string[] aSections = pSection.Split('/');
				XmlNode xParent	= m_CurNode;

				foreach (string sectionName in aSections)
				{
					XmlNode pChild	= xParent.SelectSingleNode(sectionName);
					if (pChild == null)
					{
						pChild = xParent.AppendChild(m_Doc.CreateNode(XmlNodeType.Element, sectionName, null));					
					}

					xParent	= pChild;
				}
				
				if(xParent != null) 
				{
					m_CurNode	= xParent;
					pNode		= xParent;
				}
			}
			catch(Exception)
			{
				pNode = null;
			}

			return pNode;
		}
		private XmlNode SelectSection(string pSection)
		{
			XmlNode pNode = null;

			try
			{
				string[] aSections = pSection.Split('/');
				XmlNode xParent	= m_RootNode;

				foreach (string sectionName in aSections)
				{
					// The loop stops at the first missing step, so a partial path returns null and
					// creates nothing.
					xParent	= xParent.SelectSingleNode(sectionName);
					if (xParent == null)
						break;
				}
				
				if(xParent != null) 
				{
					m_CurNode	= xParent;
					pNode		= xParent;
				}
			}
			catch(Exception)
			{
				pNode = null;
			}
			return pNode;
		}
		private XmlNode SelectSubSection(string pSection)
		{
			XmlNode pNode = null;

			try
			{
				string[] aSections = pSection.Split('/');
				XmlNode xParent	= m_CurNode;

				foreach (string sectionName in aSections)
				{
					xParent	= xParent.SelectSingleNode(sectionName);
					if (xParent == null)
						break;
				}
				
				if(xParent != null) 
				{
					m_CurNode	= xParent;
					pNode		= xParent;
				}
			}
			catch(Exception)
			{
				pNode = null;
			}
			return pNode;
		}
		private object LoadValue(XmlNode pNode, Type pType)
		{
			object obj = null;
			try
			{
				// Parsing uses the current culture. Text written by ToString under another
				// culture, such as decimals, may fail to parse and gives null.
				obj = pType.IsEnum ? Enum.Parse(pType, pNode.InnerText) : Convert.ChangeType(pNode.InnerText, pType); // ChangeType cannot make enums
			}
			catch(Exception)
			{
				obj = null;
			}
			return obj;
		}
		private bool LoadParams(XmlNode pNode, object pObject)
		{
			bool bResult = false;

			try
			{
				FieldInfo	pFieldInfo	= null;
				XmlNode		pChild		= pNode.FirstChild;
				for (; pChild != null; pChild = pChild.NextSibling)
				{
					// Only public instance fields whose names match a child element are set.
					// Unknown elements are skipped. A conversion failure stops the loop, so fields
					// set before it keep their new values and the result is false.
					pFieldInfo = pObject.GetType().GetField(pChild.Name);
					if(pFieldInfo != null)
					{
						pFieldInfo.SetValue(pObject, pFieldInfo.FieldType.IsEnum ? Enum.Parse(pFieldInfo.FieldType, pChild.InnerText) : Convert.ChangeType(pChild.InnerText, pFieldInfo.FieldType));
					}
				}

				bResult	= true;
			}
			catch (Exception )
			{
				bResult	= false;
			}

			return	bResult;
		}
		private bool SaveValue(XmlNode pNode, object pObject)
		{
			bool bResult = false;

			try
			{
				// This clears any earlier content and attributes so that the node holds only this
				// value's text.
				pNode.RemoveAll();
				pNode.InnerText = pObject.ToString();

				bResult	= true;
			}
			catch (Exception exc)
			{
				string s = exc.Message;
				bResult	= false;
			}

			return	bResult;
		}
		private bool SaveParams(XmlNode pNode, object pObject)
		{
			bool bResult = false;
			
			try
			{
				FieldInfo[] aFields		= pObject.GetType().GetFields();
				int			iNumFields	= 0;
				string		sValue		= "";
				
				//----remove all child nodes-----
				pNode.RemoveAll();

				//---save---
				XmlNode pChild = null;
				for (iNumFields = 0; iNumFields < aFields.Length; iNumFields++)
				{
					foreach (object atrib in aFields[iNumFields].GetCustomAttributes(true))
					{
						if( atrib is global::FENRATRA.Attributes.ApplicationSettingsAttribute)
						{
							//---get value---
							sValue = Convert.ToString(aFields[iNumFields].GetValue(pObject));

							//---create new child of node---
							pChild = m_Doc.CreateNode(XmlNodeType.Element, aFields[iNumFields].Name,null);
							pChild.InnerText = sValue;
							//---save value---
							pNode.AppendChild(pChild);
							// Each field is written once, even if it carries the attribute more
							// than once.
							break;
						}
					}
				}

				bResult	= true;
			}
			catch (Exception e)
			{
				string s = e.Message;
				bResult	= false;
			}

			return	bResult;
		}
		#endregion
	}
}
