/*
 * Keeps the project's audio resources and moves their sound files into and out of the compound
 * project file. Save has the base class write the object XML to Audios.xml, then embeds each
 * source file that exists on disk as Audios/<Id><extension>. LoadLastVersion reads that XML back,
 * extracts each embedded file to the temp folder under the same <Id><extension> name and points
 * the resource at the copy. CopyFromXml relies on that temp name so that a pasted copy shares the
 * same sound file. New audios can only come from NewFromFile, because NewObject throws.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using FENRATRA.Attributes;
using System.Collections;
using System.Media;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.ResourceManager
{
    /// <summary>
    /// Manages the audio resources used in the simulation.
    /// </summary>
    [Sym3ExplorableAttribute(true)]
    public class ResourceAudioManager : FENRATRA.BaseManagerCollection, IResourceAudioManager
    {
        /// <summary>
        /// Creates an instance of the audio manager
        /// </summary>
        /// <param name="project"></param>
        public ResourceAudioManager(FENRATRA.IBaseProject project)
            : base(project)
        {

        }
        #region Properties

        /// <summary>
        /// The file name of the XML-file containing the save states.
        /// </summary>
        public override string CompoundFilePath
        {
            get { return "Audios.xml"; }
        }

        /// <summary>
        /// The main node of the XML-file containing the save states.
        /// </summary>
        public override string CompoundFileMainNode
        {
            get { return "Audios"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(ResourceAudio); }
        }

        public override string DisplayName
        {
            get { return "Audios"; }
        }

        public override string ObjectBaseName
        {
            get { return "Audio"; }
        }

        #endregion // Properties

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// An audio always needs a source file, so this throws on every call and NewFromFile is the
        /// way to add one.
        /// </summary>
        protected override FENRATRA.IBaseObject NewObject()
        {
            throw new Exception("Not possible to create an empty audio, instead you can use method 'NewFromFile'.");
        }

        /// <summary>
        /// Returns 0 when the compound file has no Audios.xml. Each child element of the root
        /// becomes one ResourceAudio. A failure on one element is added to errorList and the loop
        /// goes on with the next element.
        /// </summary>
        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            var ms = compoundFile.GetFileContent(this.CompoundFilePath);
            if (null == ms)
            {
                return 0;
            }
            var elements = from e in XElement.Parse(ms).Elements() select e;

            int count = 0;
            foreach (var e in elements)
            {
                try
                {
                    var obj = new ResourceAudio(this.baseProject);
                    obj.Initialize();
                    obj.FromXmlString(e.ToString());

                    // Rebuilds the name that Save used. An audio with extension .wav is read from
                    // the entry Audios/<Id>.wav and written to <temp>/<Id>.wav.
                    string filename = obj.Id.ToString() + obj.AudioFileExtension;
                    string source = @"Audios/" + filename;
                    string fullpath = Path.GetFullPath(Path.Combine(Path.GetTempPath(), filename));
                    // The extension comes from the XML, so a value holding separators or '..'
                    // could resolve to a path outside the temp folder. Such names are rejected
                    // before any file is written.
                    if (!IsInTempFolder(fullpath))
                    {
                        throw new InvalidDataException("Invalid audio file name '" + filename + "'.");
                    }

                    // Check if the file is present an geet the content
                    Stream content = compoundFile.GetFileContentStream(source);
                    // With no embedded file, a resource that still has a source path from its XML
                    // is added as it is, and continue skips the callback for it. Without a path
                    // the audio is reported as missing and is not added.
                    if (content == null)
                    {
                        if(!string.IsNullOrEmpty(obj.OriginalSourceFilePath))
                        {
                            Add(obj);
                            continue;
                        }
                        else
                        {
                            string message = string.Format("Failed to load " + this.ObjectBaseName + "s. Audio file is missing in project file.");
                            errorList.Add(message);
                        }
                    }
                    else
                    {
                        // Extracts the embedded sound to the temp copy and makes that copy the
                        // resource's source, so Play and a later Save both use it.
                        using (FileStream fileStream = File.OpenWrite(fullpath))
                        {
                            this.CopyStream(content, fileStream);
                        }

                        obj.OriginalSourceFilePath = fullpath;
                        Add(obj);
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Failed to load " + this.ObjectBaseName + "s. Error: {0}", ex.Message);
                    errorList.Add(message);
                }

                if (callBack != null)
                {
                    callBack();
                }
            }
            return count;
        }

        /// <summary>
        /// This method is called by several peaces of code, to create copies of the original source file for compound project file saving.
        /// The copies are saved as separate files in the Audios folder, before the compound project file generic save is called.
        /// </summary>
        /// <param name="compoundFile"></param>
        /// <param name="objectsTosave"></param>
        public override void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            // There is nothing to write into without a compound file.
            if (compoundFile == null)
            {
                return;
            }

            IList objectsToSave = objectsTosave;
            // When no list is passed, every managed audio is saved.
            if (objectsToSave == null)
            {
                objectsToSave = this.m_objects;
            }

            if (objectsToSave == null)
            {
                return;
            }

            // The base class writes the object XML first, and the loop then adds the sound files
            // beside it.
            base.Save(ref compoundFile, null);

            var allresources = objectsToSave.Cast<IResourceAudio>();
            foreach (var res in allresources)
            {
                string ext = Path.GetExtension(res.OriginalSourceFilePath);
                // Only audios whose source file exists on disk are embedded. The others are stored
                // as XML only, and LoadLastVersion adds them back with their stored path.
                if (File.Exists(res.OriginalSourceFilePath))
                {
                    // This entry name must match the one LoadLastVersion builds from Id and
                    // AudioFileExtension.
                    string target = @"Audios/" + res.Id.ToString() + ext;

                    string filename = System.Guid.NewGuid().ToString() + ext;
                    filename = Path.Combine(Path.GetTempPath(), filename);

                    compoundFile.AddDiskFile(target, res.OriginalSourceFilePath);

                    try
                    {
                        File.Delete(filename);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The subsystem names are ignored, and every audio is saved.
        /// </summary>
        public override void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames)
        {
            Save(ref compoundFile, null);
        }

        /// <summary>
        /// Adds a copy of an audio from its XML, reading Id and Name from the Id and Name elements.
        /// An Id already in use is replaced with a new one, and a name already taken is replaced
        /// with a copy name.
        /// </summary>
        public FENRATRA.IBaseObject CopyFromXml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);

            XmlNode node1 = doc.DocumentElement["Name"];
            XmlNode node2 = doc.DocumentElement["Id"];

            string id_string = node2.FirstChild.InnerText;
            string name_string = node1.FirstChild.InnerText;

            Guid id = System.Guid.NewGuid();
            if (Guid.TryParse(id_string, out id))
            {
                if (GetById(id) != null)
                {
                    node2.FirstChild.InnerText = GenerateNewId().ToString();
                }
            }

            if (!name_string.IsNullOrEmpty())
            {
                if (Get(name_string) != null)
                {
                    node1.FirstChild.InnerText = GenerateNewCopyName(name_string);
                }
            }

            var res = new ResourceAudio(this.baseProject);
            res.Initialize();
            res.FromXmlString(doc.OuterXml);

            // id_string still holds the source's Id, so this finds the temp copy that
            // LoadLastVersion extracted for that audio, for example <temp>/<old Id>.wav, and
            // shares it with the new resource. If no such file exists, the path from the XML
            // stays.
            if (!string.IsNullOrEmpty(res.AudioFileExtension))
            {
                string fl = id_string + res.AudioFileExtension;
                fl = Path.Combine(Path.GetTempPath(), fl);
                if (IsInTempFolder(fl) && File.Exists(fl))
                {
                    res.OriginalSourceFilePath = fl;
                }
            }

            this.Add(res);
       
            return res;
        }

        #region IResourceAudioManager Members

        /// <summary>
        /// The name comes from GenerateNewName, and the constructor takes the extension from
        /// filePath.
        /// </summary>
        public IResourceAudio NewFromFile(string filePath)
        {
            IResourceAudio resource = new ResourceAudio(this.baseProject, GenerateNewName(), filePath);

            this.Add(resource);

            return resource;
        }

        /// <summary>
        /// Stops each managed audio; an audio that was never played returns without doing anything.
        /// </summary>
        public void StopAll()
        {
            foreach (var res in this.m_objects)
            {
                ((IResourceAudio)res).Stop();
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Returns true only when the directory of the full path equals the temp folder itself. The
        /// comparison ignores trailing separators and case. A subfolder or a parent folder gives
        /// false, and so does any exception while resolving the path.
        /// </summary>
        private static bool IsInTempFolder(string path)
        {
            try
            {
                string tempFolder = Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string directory = Path.GetDirectoryName(Path.GetFullPath(path));
                return string.Equals(directory, tempFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies in 8192-byte chunks until Read returns 0 and writes only the bytes read on each
        /// pass. Neither stream is closed here.
        /// </summary>
        protected void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];

            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
        #endregion // private
    }
}
