using System;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using System.IO;
using System.Windows.Media;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.ResourceManager
{
    [Sym3ExplorableAttribute(true)]
    public class ResourceAudio : FENRATRA.BaseObject, IResourceAudio
    {
        /// <summary>
        /// Created lazily on the first Play and kept for later Pause, Stop and release.
        /// </summary>
        // Typed dynamic, not MediaPlayer: a WPF field would keep the class from loading under Mono,
        // and with it any operator project with an audio manager.
        dynamic soundPlayer = null;

        /// <summary>
        /// required by FENRATRA
        /// </summary>
        public ResourceAudio(IBaseProject project)
            : base(project)
        {}

        /// <summary>
        /// required by FENRATRA
        /// </summary>
        /// <param name="project"></param>
        /// <param name="xml"></param>
        public ResourceAudio(IBaseProject project, string xml)
            : base(project, xml)
        {}

        /// <summary>
        /// Creates a new instance of the '<see cref="ResourceAudio"/>' class from file.
        /// </summary>
        /// <param name="name">The name for the audio.</param>
        /// <param name="filePath"></param>
        public ResourceAudio(IBaseProject project, string name, string filePath)
            : base(project)
        {
            // The extension is derived from the source path, e.g. "C:\\a\\beep.wav" gives ".wav".
            OriginalSourceFilePath = filePath;
            Name = name;
            AudioFileExtension = Path.GetExtension(OriginalSourceFilePath);
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
            // Stops and closes the player so the media file is released when the resource goes
            // away.
            if (null != soundPlayer)
            {
                soundPlayer.Stop();
                soundPlayer.Close();
            }

        }

        public override string TypeName
        {
            get { return "ResourceAudio"; }
        }

        public override string DisplayTypeName
        {
            get { return "Audio"; }
        }

        /// <summary>
        /// Audio resources are not cloneable through this method; callers get null.
        /// </summary>
        public override object Clone()
        {
            return null;
        }

        /// <summary>
        /// Gets the image list index of the opened image for the resource audio.
        /// </summary>
        /// <value>The image list index or -1 for 'OutlookExplorerItemView' to use the small icon for the specific resource type.</value>
        public override int ImageOpenedIndex
        {
            get
            {
                return 36;
            }
        }

        /// <summary>
        /// Gets the image list index of the closed image for the resource audio.
        /// </summary>
        /// <value>The image list index or -1 for 'OutlookExplorerItemView' to use the small icon for the specific resource type.</value>
        public override int ImageClosedIndex
        {
            get
            {
                return 36;
            }
        }

        /// <summary>
        /// Gets the image used for the audio.
        /// </summary>
        /// <value></value>
        public override object Image16
        {
            get
            {
                return Properties.Resources.Talnedor_Audio_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Properties.Resources.Talnedor_Audio_32;
            }
        }

        /// <summary>
        /// Extension of the audio file.
        /// </summary>
        public string AudioFileExtension { get; set; }

        string _OriginalSourceFilePath = "";
        public string OriginalSourceFilePath
        {
            get => _OriginalSourceFilePath;
            set
            {
                _OriginalSourceFilePath = value;
                NotifyPropertyChanged(nameof(OriginalSourceFilePath));
            }
        }

        /// <summary>
        /// The loop argument is ignored. If opening fails, the error is only written to the console
        /// and the later Play call can throw, which is also caught.
        /// </summary>
        public void Play(bool loop)
        {
            if(soundPlayer == null)
            {
                try
                {
                    soundPlayer = new MediaPlayer();
                    soundPlayer.Open(new Uri(_OriginalSourceFilePath));
                }
                catch(Exception ex)
                {
                    Console.WriteLine("Play Audio error: " + ex.Message);
                }
            }

            try
            {
                soundPlayer.Play();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Play Audio error: " + ex.Message);
            }
            
        }

        public void Pause()
        {
            if (soundPlayer == null) return;
            try
            {
                soundPlayer.Pause();
            }
            catch (Exception)
            {

            }
        }

        public void Stop()
        {
            if (soundPlayer == null) return;
            try
            {
                soundPlayer.Stop();
            }
            catch (Exception)
            {

            }
        }

        #region IStorable Members
        /// <summary>
        /// The stored extension is recomputed from the source path, not taken from
        /// AudioFileExtension.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper xmlHelper = new ToolXmlFormatterHelper("Audio");
            xmlHelper.AddString(base.ToXmlString());
            string ext = Path.GetExtension(OriginalSourceFilePath);
            xmlHelper.AddElement("AudioFileExtension", ext);
            xmlHelper.AddElement("SourceFile", OriginalSourceFilePath);
            return xmlHelper.ToString();
        }

        /// <summary>
        /// Loads the object with data from its xml.
        /// </summary>
        /// <param name="xmlText">The object xml.</param>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            // When a source path is stored, the extension follows from it; only older XML without
            // SourceFile uses the stored extension.
            if (helper.Exists("SourceFile"))
            {
                // Assigns the field directly so loading raises no property change notification.
                _OriginalSourceFilePath = helper.GetString("SourceFile");
                AudioFileExtension = Path.GetExtension(_OriginalSourceFilePath);
            }
            else
            {
                AudioFileExtension = helper.GetString("AudioFileExtension");
            }

        }
        #endregion
    }
}
