/*
 * Manages the project's collection of Tag objects. It loads tags from the Tags.xml entry of a
 * compound file, imports them from CSV, duplicates and removes them, and checks their
 * configuration. XML loading and CSV import both group parsed secondary bitword tags by their
 * primary and add the primaries to the collection. They then copy override and equipment settings
 * from those parsed secondaries onto each primary's own secondary tags through
 * MapFromBitwordToBitword. In integrator projects, Initialize subscribes to the simulation state
 * event so that every tag is created in the server context when simulation starts, and
 * ReleaseManagedResources removes that handler.
 */
#region

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;

#endregion

namespace FENRATRA.Talnedor
{
	[Sym3ExplorableAttribute(true)]
	public class TagManager : Sym3BaseManagerCollection, ITagManager
	{
		/// <summary>
		/// Used only by ValidateConfig, to log an exception raised during validation.
		/// </summary>
		private readonly ILogger _Logger;

		/// <summary>
		/// The order of CSVHeaderList defines the expected CSV header and column positions, and
		/// GetCSVHeader writes it back in the same order.
		/// </summary>
		public TagManager(IBaseProject project) : base(project)
		{
			_Logger = LoggerFactory.Instance.Create("Sym3Integrator.TagManager");

			// Need to specify the csv column ordering
			CSVHeaderList.Add("TagName");
			CSVHeaderList.Add("DataSource");
			CSVHeaderList.Add("Address");

			CSVHeaderList.Add("DataType");
			CSVHeaderList.Add("RefreshRate");
			CSVHeaderList.Add("Simulate Tag");

			// The operator editor layout has eight columns, with PrimaryBitWordTagId at index 6,
			// which ImportCSV reads as columns[6].
			if (project.Product == Sym3SuiteProduct.Sym3OperatorEditor)
			{
				CSVHeaderList.Add("PrimaryBitWordTagId");

				//IOType is only used by OE for now, Supported by TagsfromCsv
				CSVHeaderList.Add("IOType");
			}

			// Other products use fourteen columns, with PrimaryBitWordTagId last at index 13,
			// which ImportCSV reads as columns[13].
			if (project.Product != Sym3SuiteProduct.Sym3OperatorEditor)
			{
				// Allow direct connection to tag from here.
				CSVHeaderList.Add("EquipmentName");
				CSVHeaderList.Add("EquipmentType");
				CSVHeaderList.Add("EquipmentProperty");
				CSVHeaderList.Add("ScriptHandler");
				CSVHeaderList.Add("IOType");
				CSVHeaderList.Add("InvertedLogic");
				CSVHeaderList.Add("Comment");

				CSVHeaderList.Add("PrimaryBitWordTagId");
			}
		}

		/// <summary>
		/// The handler is subscribed only for integrator projects, so tags are created at
		/// simulation start only there.
		/// </summary>
		public override void Initialize()
		{
			if (Sym3Project != null && Sym3Project.IsIntegratorProject)
			{
				// Watch for the beginning of the simulation process to create all the tags.
				Sym3Project.OnSimulationStateChanging +=
					OnProjectSimulationRunningChanging;
			}
		}

		protected override void ReleaseManagedResources()
		{
			// Uses the same condition as Initialize, so only a handler that was added is removed.
			if (Sym3Project != null && Sym3Project.IsIntegratorProject)
			{
				// Stop watching the simulation process.
				Sym3Project.OnSimulationStateChanging -=
					OnProjectSimulationRunningChanging;
			}

			base.ReleaseManagedResources();
		}

		protected override void InitConverters()
		{
			// Keys 0 and 1 each get their own ConverterTagsV0 instance, so both are handled by the
			// same conversion code.
			Converters.Add(0, new ConverterTagsV0());
			Converters.Add(1, new ConverterTagsV0());
		}

		#region Implementation

		public override string CompoundFilePath
		{
			get
			{
				return "Tags.xml";
			}
		}

		public override string CompoundFileMainNode
		{
			get
			{
				return "Tags";
			}
		}

		public override Type ManagedObjectType
		{
			get
			{
				return typeof(Tag);
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Tags";
			}
		}

		public override string ObjectBaseName
		{
			get
			{
				return "Tag";
			}
		}

		public override int ImageOpenedIndex
		{
			get
			{
				return 30;
			}
		}

		public override int ImageClosedIndex
		{
			get
			{
				return 30;
			}
		}

		protected override IBaseObject NewObject()
		{
			return new Tag(baseProject, this);
		}

		public override int Load(ref ICompoundFile compoundFile,
			ObjectReadCallback callBack, ref List<string> errorList)
		{
			return base.Load(ref compoundFile,
				callBack, ref errorList);
		}

		/// <summary>
		/// A missing Tags.xml entry yields zero loaded tags. A parse failure adds one message to
		/// errorList and also returns zero instead of throwing.
		/// </summary>
		protected override int LoadLastVersion(ref ICompoundFile compoundFile,
			ObjectReadCallback callBack, ref List<string> errorList)
		{
			// We need to parse the content by ourselves till we separate the editor and the server.
			string xmlFileContent = compoundFile.GetFileContent(CompoundFilePath);
			if (xmlFileContent == null)
			{
				return 0;
			}

			XElement root = null;
			try
			{
				root = XElement.Parse(xmlFileContent);
			}
			catch (Exception ex)
			{
				string msg = String.Format("Failed to load " + ObjectBaseName + "s. Error: {0}", ex.Message);
				errorList.Add(msg);
				return 0;
			}

			return LoadTagListFromXml(root, ref errorList, callBack);
		}

		/// <summary>
		/// Each child element of root becomes one Tag. The returned count includes only elements
		/// handled without an exception. A failing element adds a message and the loop goes on, and
		/// callBack runs once per element whether or not it succeeded.
		/// </summary>
		private int LoadTagListFromXml(XElement root, ref List<string> errorList, ObjectReadCallback callBack = null)
		{
			int num = 0;
			Dictionary<Guid, List<Tag>> secondaryTags = new Dictionary<Guid, List<Tag>>();
			foreach (var node in from c in root.Elements() select c)
			{
				try
				{
					var tag = NewObject() as Tag;
					FENRATRA.IStorable storable = tag;
					storable.FromXmlString(node);

					if (tag.PrimaryBitWordTagId != null)
					{
						// We want to create an entry for the primary tag in our dictionary if one doesn't exist
						// so that all the associated secondary tags have a reference to add to.
						if (!secondaryTags.ContainsKey(tag.PrimaryBitWordTagId.Value))
							secondaryTags.Add(tag.PrimaryBitWordTagId.Value, new List<Tag>());
					}

					// we need to order the secondary tags by their saved order and then add them to the TagManager
					// datastore at a later time.
					if (tag.IsSecondaryBitWordTag)
					{
						// The list already exists here when PrimaryBitWordTagId is set, because
						// the block above creates it. The loop keeps the list sorted by ascending
						// SecondaryTagOrder and places equal orders after the existing ones. For
						// example, with orders 0 and 2 present, a new tag with order 2 stops at
						// position 2, giving 0, 2, 2.
						var primaryTag = secondaryTags[tag.PrimaryBitWordTagId.Value];
						int orderedPosition = 0;
						for (int i = 0; i < primaryTag.Count; i++)
						{
							if (primaryTag[i].SecondaryTagOrder > tag.SecondaryTagOrder)
								break;
							orderedPosition++;
						}

						// Parsed secondary tags are only queued here and are never added to the
						// collection themselves.
						secondaryTags[tag.PrimaryBitWordTagId.Value].Insert(orderedPosition, tag);
					}
					else // Tag is a primary tag with a dynamic tag list
					{
						// A tag whose PrimaryBitWordTagId equals its own Id is a primary. Its
						// secondary tags come from its own deserialized list and are added right
						// after it.
						if (tag.PrimaryBitWordTagId != null &&
							tag.PrimaryBitWordTagId == tag.Id)
						{
							Add(tag);
							foreach (var secondaryTag in tag.SecondaryBitWordTags)
								Add(secondaryTag);
						}
						else // Tag is a primary tag with a static tag list
						{
							Add(tag);
						}
					}

					++num;
				}
				catch (Exception ex)
				{
					string msg = String.Format("Failed to load " + ObjectBaseName + "s. Error: {0}", ex.Message);
					errorList.Add(msg);
				}

				if (callBack != null)
				{
					callBack();
				}
			}
			// Copies the per-bit settings from the queued secondaries onto the same-named
			// secondaries of every primary in the collection.
			MapSecondaryTagsToPrimaryTags(m_objects, secondaryTags);

			return num;
		}

		/// <summary>
		/// Creates a copy of a serialized tag. The name gets a copy name when it is already taken,
		/// and the copy's secondary tags are added to the collection.
		/// </summary>
		protected override IBaseObject Duplicate(string xml)
		{
			var result = new XmlDocument();
			result.LoadXml(xml);

			var idNode = result.DocumentElement["Id"];
			var nameNode = result.DocumentElement["Name"];

			// The original is found by name in this collection. When it is absent, the name falls
			// back to the XML text.
			var originalTag = this.FirstOrDefault(x => x.Name == nameNode.FirstChild.InnerText) as Tag;
			var name = originalTag?.Name ?? nameNode.FirstChild.InnerText;

			if (!name.IsNullOrEmpty() && Get(name) != null)
			{
				nameNode.FirstChild.InnerText = GenerateNewCopyName(name);
			}

			// PrimaryBitWordTagId is cleared unless it equals the tag's own Id. A copied secondary
			// then stops pointing at the original's primary, while a copied primary keeps its
			// reference to itself.
			if (result.DocumentElement["PrimaryBitWordTagId"] != null && result.DocumentElement["PrimaryBitWordTagId"].InnerText != idNode.InnerText)
				result.DocumentElement["PrimaryBitWordTagId"].InnerText = "";


			var tag = NewFromXml(result.OuterXml) as Tag;
			foreach (var secondaryTag in tag.SecondaryBitWordTags)
				Add(secondaryTag);

			if (tag.IsPrimaryBitWordTag && originalTag != null)
			{
				// Secondaries are paired by position, so the copy and the original must have
				// secondary lists of the same length and order.
				for (int i = 0; i < tag.SecondaryBitWordTags.Count; i++)
					MapFromBitwordToBitword(tag.SecondaryBitWordTags[i] as Tag, originalTag.SecondaryBitWordTags[i] as Tag);
			}

			return tag;
		}
		#endregion

		#region Integration

		/// <summary>
		/// Only the Starting state triggers tag creation, and the whole collection is passed to the
		/// server context in one call. args is not used.
		/// </summary>
		public void OnProjectSimulationRunningChanging(ISym3Project project, CancelEventArgs args)
		{
			if (project == null)
				return;

			if (project.SimulationState == SimulationRunningState.Starting)
			{
				// Create all the tags here.
				((IServerContext)SimulationContext).CreateTags((IList<IBaseObject>)m_objects);
			}
		}

		#endregion

		#region CSV

		/// <summary>
		/// Returns null when the file is missing, cannot be opened, or its first line fails
		/// ReadCsvHeader. Otherwise it returns the accepted tags, with each primary's own secondary
		/// tags included, keyed by name.
		/// </summary>
		public override List<IBaseObject>
			ImportCSV(string fileName, ref List<string> errorList,
				CSVImportCallback callBack, char splitter = ',',
				Dispatcher dispatcher = null)
		{
			if (!File.Exists(fileName))
			{
				errorList.Add("Cannot open file, file doesn't exist.");
				return null;
			}
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(fileName);
			}
			catch (Exception ex)
			{
				errorList.Add("Cannot open file. Reason: " + ex.Message);
				return null;
			}

			//If header is not right, stop the process
			if (!ReadCsvHeader(sr.ReadLine(), ref errorList, splitter))
			{
				sr.Close();
				errorList.Add("Header file is wrong.");
				return null;
			}

			//Add the tags that came from the csv file to this dictionary
			//and return it to EditorWindow
			var tagsMap = new Dictionary<string, IBaseObject>();
			// The total line count goes to callBack together with the current line number, so
			// progress can be shown.
			int numberOfLine = GetNumberOfLine(fileName);
			string tagline;
			int lineNumber = 1;
			var secondaryTags = new Dictionary<string, List<Tag>>();
			while ((tagline = sr.ReadLine()) != null)
			{
				// Blank lines are skipped before lineNumber is incremented, so they do not count
				// in error messages.
				if (string.IsNullOrWhiteSpace(tagline))
					continue;
				var columns = tagline.Split(splitter);

				if (columns.Length == 0)
					continue;

				Tag tag = null;
				try
				{
					var valueAdded = true;
					tag = NewFromCsv(columns, lineNumber, ref errorList, splitter) as Tag;
					if (tag != null)
					{
						string primaryTagName = string.Empty;

						//We need to get the primary tag name here. From normal columns, bitword columns are shifted. 6 is (TagName) primary tag column name. 13 is secondary tag primary tag id
						//which is resolved in the tagfromxml
						if (columns.Length < 13 || baseProject.Product == Sym3SuiteProduct.Sym3OperatorEditor)
							primaryTagName = columns[6];
						else
							primaryTagName = columns[13];

						// A non-empty primary name gets a list entry, so the secondary rows for
						// that primary have a list to go into.
						if (!string.IsNullOrEmpty(primaryTagName))
						{
							if (!secondaryTags.ContainsKey(primaryTagName))
							{
								secondaryTags.Add(primaryTagName, new List<Tag>());
							}
						}

						// Duplicate names are rejected only for rows that have no primary or are
						// their own primary. Secondary rows are queued even when their names
						// repeat.
						if (string.IsNullOrEmpty(primaryTagName) || primaryTagName == tag.Name)
						{
							if (tagsMap.ContainsKey(tag.Name))
							{
								errorList.Add("Tag Name: " + tag.Name + " already exists at line: " + lineNumber);
								valueAdded = false;
							}
						}

						if (valueAdded) // This is done to avoid second time putting secondary tags
						{
							if (!string.IsNullOrEmpty(primaryTagName) && primaryTagName != tag.Name)
							{
								// Inserting at the front keeps each list in reverse file order.
								// The later matching is done by name, so the order only matters
								// when names repeat.
								secondaryTags[primaryTagName].Insert(0, tag);
							}
							else
							{
								// A secondary name that is already in tagsMap makes Add throw. The
								// catch below then reports the line as unreadable, but the primary
								// stays in the map.
								if (!string.IsNullOrEmpty(primaryTagName) && primaryTagName == tag.Name)
								{
									// Normal Tag
									tagsMap.Add(tag.Name, tag);

									// Add SecondaryBitWordTags to Map
									foreach (var st in tag.SecondaryBitWordTags)
										tagsMap.Add(((IBaseObject)st).Name, st);
								}
								else
								{
									// Tag is either a Normal Tag or a Primary Tag.  We already checked tagsMap.ContainsKey(tag.Name) above.
									tagsMap.Add(tag.Name, tag);
								}
							}

						}
					}
				}
				catch (Exception)
				{
					// A row that throws is reported by its line number and skipped, and the import
					// continues.
					errorList.Add("Cannot read line " + lineNumber);
				}
				lineNumber++;
				if (callBack != null)
				{
					callBack(lineNumber, numberOfLine);
				}
			}
			sr.Close();

			var list = tagsMap.Values.ToList();
			MapSecondaryTagsToPrimaryTags(list, secondaryTags);

			return list;
		}

		/// <summary>
		/// Removes the secondary tags first, through recursive calls. The tag itself leaves the
		/// collection only when ReleaseObject succeeds, and the project is then marked dirty. The
		/// return value reflects only this tag.
		/// </summary>
		protected override bool RemoveObject(IBaseObject value)
		{
			var tag = value as Tag;
			if (tag == null)
			{
				throw new ApplicationException("IBaseObject passed into TagManager is not a Tag! " +
				"It's of type: " + value.GetType().ToString());
			}

			foreach (var secondaryTag in tag.SecondaryBitWordTags)
			{
				RemoveObject(secondaryTag);
			}

			if (ReleaseObject(tag))
			{
				m_objects.Remove(tag);
				baseProject.ModificationState = ProjectModificationState.Dirty;
				return true;
			}
			return false;
		}

		/// <summary>
		/// This overload is used after an XML load. For each primary, every one of its secondary
		/// tags is matched against the parsed list stored under the primary's Id. The foreach casts
		/// each object to Tag.
		/// </summary>
		private void MapSecondaryTagsToPrimaryTags(ICollection<IBaseObject> objectsToAdd, Dictionary<Guid, List<Tag>> secondaryTags)
		{
			foreach (Tag tag in objectsToAdd)
			{
				if (tag.IsPrimaryBitWordTag)
				{
					foreach (Tag bitTag in tag.SecondaryBitWordTags)
					{
						MapSecondaryTagsToPrimaryTags(secondaryTags[tag.Id], bitTag);
					}
				}
			}
		}

		/// <summary>
		/// This overload is used by the CSV import. The parsed secondaries are keyed by the
		/// primary's name instead of its Id.
		/// </summary>
		private void MapSecondaryTagsToPrimaryTags(ICollection<IBaseObject> objectsToAdd, Dictionary<string, List<Tag>> secondaryTags)
		{
			foreach (Tag tag in objectsToAdd)
			{
				if (tag.IsPrimaryBitWordTag)
				{
					foreach (Tag bitTag in tag.SecondaryBitWordTags)
					{
						MapSecondaryTagsToPrimaryTags(secondaryTags[tag.Name], bitTag);
					}
				}
			}
		}

		/// <summary>
		/// Each parsed tag with the same name is copied onto stag in list order, so the values of
		/// the last match are the ones kept.
		/// </summary>
		private void MapSecondaryTagsToPrimaryTags(List<Tag> secondaryTags, Tag stag)
		{
			foreach (Tag tag in secondaryTags)
			{
				if (stag.Name == tag.Name)
				{
					MapFromBitwordToBitword(stag, tag);
				}
			}
		}

		/// <summary>
		/// Override settings are always copied. Integrator projects also copy the equipment
		/// binding, script handler, inverted logic and comment, while other projects copy only the
		/// operator IO type.
		/// </summary>
		private void MapFromBitwordToBitword(Tag to, Tag from)
		{
			to.OverrideValue = from.OverrideValue;
			to.OverrideTag = from.OverrideTag;

			if (this.Sym3Project.IsIntegratorProject)
			{
				to.EquipmentIOType = from.EquipmentIOType;
				to.EquipmentName = from.EquipmentName;
				to.EquipmentType = from.EquipmentType;
				to.EquipmentPropertyName = from.EquipmentPropertyName;
				to.ScriptHandler = from.ScriptHandler;
				to.InvertedLogic = from.InvertedLogic;
				to.Comment = from.Comment;
			}
			else
				to.OperatorBitwordIOType = from.OperatorBitwordIOType;
		}

		/// <summary>
		/// Joins the fixed columns with splitter, then appends one column for each user property
		/// owned by the Tag type. For example, in the operator editor with a user property Zone,
		/// the header ends in PrimaryBitWordTagId,IOType,Zone.
		/// </summary>
		[Browsable(false)]
		protected override string GetCSVHeader(char splitter = ',')
		{
			string csvHeader = "";

			for (int i = 0; i < CSVHeaderList.Count - 1; ++i)
			{
			    csvHeader += CSVHeaderList[i] + splitter;
			} 

			csvHeader += CSVHeaderList[CSVHeaderList.Count - 1];

			foreach (var prop in BaseProject.UserProperties.GetByOwnerTypeName(ObjectBaseName))
				csvHeader += splitter + ((IBaseObject)prop).Name;

			return csvHeader;
		}
		#endregion

		#region Validation

		/// <summary>
		/// Collects every problem it finds instead of stopping at the first: a missing or unknown
		/// data source, an empty address and, in integrator projects, equipment that cannot be
		/// found by name or by type and name. An exception logs its message, adds one generic error
		/// and ends the scan. Returns true only when no errors were added.
		/// </summary>
		public bool ValidateConfig(out List<string> error)
		{
			error = new List<string>();

			try
			{
				foreach (var tagBaseObj in m_objects)
				{
					var tag = tagBaseObj as ITag;

					// Null Checks
					if (tag.DataSource == null)
					{
						error.Add(String.Format("No Datasource is assigned for tag ({0})", ((IBaseObject)tag).Name));
					}
					else if (Sym3Project.DataSources.Get(tag.DataSource.Name) == null)
					{
						error.Add(String.Format("Failed to find datasource {0}, Tag {1}", tag.DataSource.Name, ((IBaseObject)tag).Name));
					}

					if (string.IsNullOrEmpty(tag.Address))
					{
						error.Add(String.Format("Address is empty for tag ({0})", ((IBaseObject)tag).Name));
					}

					if (Sym3Project.IsIntegratorProject &&
						tag.EquipmentProperty != null && !string.IsNullOrEmpty(tag.EquipmentProperty.EquipmentName))
					{

						if (Sym3Project.Equipment.Get(tag.EquipmentProperty.EquipmentName) == null)
						{
							error.Add(String.Format("Failed to find equipment {0}, Tag {1}", tag.EquipmentProperty.EquipmentName, ((IBaseObject)tag).Name));
						}
						else if (Sym3Project.Equipment.GetByType(tag.EquipmentProperty.EquipmentType, tag.EquipmentProperty.EquipmentName) == null)
						{
							error.Add(String.Format("Equipment type name is wrong for {0}, Tag {1}", tag.EquipmentProperty.EquipmentName, ((IBaseObject)tag).Name));
						}
					}
				}
			}
			catch (Exception ex)
			{
				_Logger.Error("Internal error occured during validation: " + ex.Message);
				error.Add("Internal error occured, please try again or check the logs.");
			}

			return error.Count == 0 ? true : false;
		}
		#endregion

		#region SecondaryBitwords

		/// <summary>
		/// Finds the primary by reference and inserts each secondary at offset SecondaryTagOrder +
		/// 1 after it. Given in ascending order, orders 0, 1 and 2 land at i+1, i+2 and i+3. The
		/// secondaries are also appended to the primary's own list, and nothing happens when the
		/// tag is not in the collection.
		/// </summary>
		public void AddSecondaryBitwords(ITag tag, List<ITag> stags)
		{
			for (int i = 0; i < m_objects.Count; i++)
			{
				if (m_objects[i] == tag)
				{
					foreach (var st in stags)
					{
						m_objects.Insert(i + 1 + st.SecondaryTagOrder, st);
						tag.SecondaryBitWordTags.Add(st);
					}
					return;
				}
			}
		}
		#endregion
	}
}
