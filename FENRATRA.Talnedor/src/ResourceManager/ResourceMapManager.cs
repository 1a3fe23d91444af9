namespace FENRATRA.Talnedor.ResourceManager
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Shapes;
	using System.IO;
    using FENRATRA;
    using FENRATRA.Attributes;

	/// <summary>
	/// The manager controls all the maps and the associated models used in the simulation. 
    /// It takes care of creating, loading, saving and deleting maps from disk.
	/// </summary>
	[Sym3ExplorableAttribute(false)]
    public class ResourceMapManager : BaseManagerCollection
    {
        /// <summary>
        /// Creates a new instance of the map manager
        /// </summary>
        /// <param name="project">The project to create the new map manager in.</param>
        public ResourceMapManager(IBaseProject project)
            : base(project)
        {
        }

        #region Properties

        /// <summary>
        /// The file name of the XML-file containing the save states.
        /// </summary>
        public override string CompoundFilePath
        {
            get { return "Maps.xml"; }
        }

        /// <summary>
        /// The main node of the XML-file containing the save states.
        /// </summary>
        public override string CompoundFileMainNode
        {
            get { return "Maps"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(ResourceMap); }
        }

        public override string DisplayName
        {
            get { return "Maps"; }
        }

        public override string ObjectBaseName
        {
            get { return "Map"; }
        }

        #endregion // Properties


        #region Methods

        protected override FENRATRA.IBaseObject NewObject() 
        {
            //Create the new map object to add to the manager
            var map = new ResourceMap(baseProject);
            map.Initialize();

            return map;
        }

        /// <summary>
        /// Each map is stored as its own ".map" item rather than in Maps.xml; items with no content
        /// or no created object are skipped without an error.
        /// </summary>
        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null)
            {
                return 0;
            }

            int count = 0;

            //Get maps preview and files and load them one by one
            foreach (string filename in compoundFile.GetItemsByExtension(".map"))
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(filename);

                try
                {
                    // Check if the file is present an geet the content
                    string content = compoundFile.GetFileContent(filename);
                    if (content == null)
                    {
                        continue;
                    }

                    // Configurate the object to the content
                    var obj = NewFromXml(content);

                    if (obj == null)
                    {
                        continue;
                    }

                    obj.EndSerialization();
                }
                catch (Exception ex)
                {
                    // A failing map is recorded in errorList and loading continues with the next
                    // one.
                    string message = string.Format("Failed to load object '{0}'. Error: {1}", name, ex.Message);
                    errorList.Add(message);
                }

                // The callback and the count run for every map item, including skipped and failed
                // ones, so the result counts items visited.
                if (callBack != null)
                {
                    callBack();
                }

                count++;
            }

            return count;
        }

        #endregion // Methods
    }
}
