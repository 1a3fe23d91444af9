/*
 * Manages the project's image resources and stores them in the project archive. Metadata goes in
 * Images.xml, and each picture goes in a separate entry under Images/ named by the image's Id and
 * extension. Loading reads each XML child into a ResourceImage and finds its picture by trying the
 * recorded extension, then .jpg, then no extension. It passes the decoded picture through a temp
 * file before assigning it. Saving writes the metadata through the base class and then re-encodes
 * each picture as PNG or JPEG into the archive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;


namespace FENRATRA.Talnedor.ResourceManager
{
    /**
     *  MDI COMMAND CENTER
     *  ResourceImageManager.cs
     *  Purpose: Manages images. Allows user to add more images to the project(import).
     */
    [FENRATRA.Attributes.Sym3ExplorableAttribute(true)]
    public class ResourceImageManager : Sym3BaseManagerCollection,  IResourceImageManager
    {
        #region constructors
        public ResourceImageManager(IBaseProject project) : base(project) {}
        #endregion constructors

        #region methods

        #region serialize
        protected override void InitConverters()
        {
            // Both version slots map to the same converter class, so data at version 0 and version
            // 1 is read the same way.
            this.Converters.Add(0, new Converters.ConverterResourceImagesV0());
            this.Converters.Add(1, new Converters.ConverterResourceImagesV0());
        }
        #endregion serialize

        public override string CompoundFilePath
        {
            // This archive entry holds the image metadata. Picture entries sit beside it under
            // Images/.
            get { return "Images.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Images"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(ResourceImage); }
        }

        public override string DisplayName
        {
            get { return "Images"; }
        }


        public override string ObjectBaseName
        {
            get { return "Image"; }
        }

        /// <summary>
        /// Releases managed resources
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// Creates new object
        /// </summary>
        /// <returns></returns>
        protected override IBaseObject NewObject()
        {
            // An image needs picture data, so generic creation is refused. Callers use NewFromFile
            // or CopyFromXml.
            throw new Exception("Not possible to create an empty image, instead you can use method 'NewFromFile'.");
        }

        /// <summary>
        /// Copies existing object.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        protected override IBaseObject Duplicate(string xml)
        {
            return base.Duplicate(xml);
        }

        /// <summary>
        /// Loads objects from Xml
        /// </summary>
        /// <param name="compoundFile"></param>
        /// <param name="callBack"></param>
        /// <param name="errorList"></param>
        /// <returns></returns>
        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            return base.Load(ref compoundFile, callBack, ref errorList);

        }

		/// <summary>
		/// Loads last version.
		/// </summary>
		/// <param name="compoundFile"></param>
		/// <param name="callBack"></param>
		/// <param name="errorList"></param>
		/// <returns></returns>
		protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            int rtn = 0;

            string fileContents = compoundFile.GetFileContent(this.CompoundFilePath);
            // A missing Images.xml means the project has no images, so loading returns 0 without
            // an error.
            if (fileContents == null)
                return 0;

            var resourceImages = XElement.Parse(fileContents).Elements().Select(c => c);

            foreach (XElement child in resourceImages)
            {
                try
                {
                    var newImage = new ResourceImage(this.baseProject);
                    // Initialize creates the background preview worker that PreviewImage relies
                    // on, so it runs before the picture is assigned.
                    newImage.Initialize();

                    newImage.FromXmlString(child.ToString());

                    string imageExtension = newImage.Extension;
                    // An image with no recorded extension is treated as PNG. For example, Id X
                    // with an empty Extension is looked up first as Images/X.png.
                    if (string.IsNullOrEmpty(imageExtension))
                    {
                        imageExtension = ".png";
                    }

                    string originalFileName = Guid.NewGuid().ToString() + imageExtension;
                    originalFileName = Path.Combine(Path.GetTempPath(), originalFileName);

                    string fileNameInZip = "Images/" + newImage.Id.ToString() + imageExtension;
                    Stream imageStream = compoundFile.GetFileContentStream(fileNameInZip);
                    // If the first entry is missing, Images/{Id}.jpg is tried with a fresh temp
                    // name. When the recorded extension was already .jpg, this repeats the first
                    // lookup.
                    if (imageStream == null)
                    {
                        imageExtension = ".jpg";
                        originalFileName = Guid.NewGuid().ToString() + imageExtension;
                        originalFileName = Path.Combine(Path.GetTempPath(), originalFileName);
                        fileNameInZip = "Images/" + newImage.Id.ToString() + imageExtension;
                        imageStream = compoundFile.GetFileContentStream(fileNameInZip);
                    }

                    // Some projects images do not have file extension arguably due to old project issue 
                    if (imageStream == null)
                    {
                        imageExtension = ".jpg";
                        originalFileName = Guid.NewGuid().ToString() + imageExtension;
                        originalFileName = Path.Combine(Path.GetTempPath(), originalFileName);
                        // The last attempt uses the bare Id with no extension, and the picture is
                        // treated as JPEG.
                        fileNameInZip = "Images/" + newImage.Id.ToString();
                        imageStream = compoundFile.GetFileContentStream(fileNameInZip);                        
                    }

                    // When none of the three entries exists, the image is skipped: it is not added
                    // and no error is recorded.
                    if (imageStream != null)
                    {
                        // The image is added before decoding. If decoding or saving below throws,
                        // it stays in the manager without a picture while the error is logged.
                        this.Add(newImage);

                        var image = System.Drawing.Image.FromStream(imageStream);

                        // Only .png goes through ToolCapture.SavePNG. Every other extension,
                        // including the .jpg fallbacks, is re-encoded as JPEG.
                        if (imageExtension == ".png")
                        {
                            ToolCapture.SavePNG(image, originalFileName);
                        }
                        else
                        {
                            image.Save(originalFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }

                        // The temp file's bytes are read into memory, so the new image does not
                        // keep that file open and it can be deleted below.
                        newImage.Image = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(originalFileName)));

                        image.Dispose();
                        imageStream.Dispose();

                        try
                        {
                            // A failed delete is ignored, and the loaded image does not depend on
                            // the leftover file.
                            File.Delete(originalFileName);
                        }
                        catch { }
                    }


                }
                catch (Exception ex)
                {
                    // One failed image is logged, and the loop continues with the next element.
                    string err = string.Format("Failed to load " + this.ObjectBaseName + "s. Error: {0}", ex.Message);
                    errorList.Add(err);
                }

                if (callBack != null)
                {
                    callBack();
                }
            }

            return rtn;
        }

        /// <summary>
        /// updates image if it has already changed
        /// </summary>
        /// <param name="compoundFile"></param>
        /// <param name="objectsTosave"></param>
        public override void Save(ref ICompoundFile compoundFile, System.Collections.IList objectsTosave = null)
        {
            if (compoundFile == null)
                return;

            System.Collections.IList saveList = objectsTosave;
            // A null list means all managed images are saved.
            if (saveList == null)
                saveList = this.m_objects;
            if (saveList == null)
                return;


            // The XML metadata is written first, and pictures follow as separate archive entries.
            base.Save(ref compoundFile);


            //this part is reserved for saving each individual image
            //in its native format
            foreach (IResourceImage image in saveList)
            {
                if (image.Image != null)
                {
                    // The cast requires each saved item to be a ResourceImage. Its extension
                    // decides both the entry name and the encoder.
                    string imageExtension = ((ResourceImage)image).Extension;

                    if (string.IsNullOrEmpty(imageExtension))
                    {
                        imageExtension = ".png";
                    }

                    //make temp file name inzip
                    string fileNameInZip = "Images/" + image.Id.ToString() + imageExtension;


                    //output
                    string outputFileName = Guid.NewGuid().ToString() + imageExtension;
                    outputFileName = Path.Combine(Path.GetTempPath(), outputFileName);
                    // This mirrors loading: .png is written through SavePNG and anything else as
                    // JPEG under its own extension. The entry Images/{Id}{ext} is therefore the
                    // name LoadLastVersion tries first.
                    if (imageExtension == ".png")
                    {
                        ToolCapture.SavePNG(image.Image, outputFileName);
                    }
                    else
                    {
                        image.Image.Save(outputFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }

                    // The temp file is deleted right after this call, so this call is expected to
                    // have read its content already.
                    compoundFile.AddDiskFile(fileNameInZip, outputFileName);

                    try
                    {
                        File.Delete(outputFileName);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Copy Image from xml.
        /// </summary>
        /// <param name="xml"></param>
        public IBaseObject CopyFromXml(string xml)
        {
            // duplicate the image
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlNode nameNode = xmlDoc.DocumentElement["Name"];
            XmlNode idNode = xmlDoc.DocumentElement["Id"];

            // Name and Id must exist and hold a text child, otherwise FirstChild is null and this
            // throws. An empty <Id/> fails here, for example.
            var oldId = idNode.FirstChild.InnerText;
            var oldName = nameNode.FirstChild.InnerText;

            // make sure the duplicate's id is unique
            Guid uniqueGuid;
            // The Id is replaced only when it parses as a Guid that already belongs to an image
            // here. An Id not found in this manager is kept.
            if (Guid.TryParse(oldId, out uniqueGuid))
            {
                if (this.GetById(uniqueGuid) != null)
                {
                    idNode.FirstChild.InnerText = this.GenerateNewId().ToString();
                }
            }

            // assign a new name for the duplicate
            if (!oldName.IsNullOrEmpty() && this.Get(oldName) != null)
            {
                // The name changes only when it is already taken, and GenerateNewCopyName supplies
                // the new one.
                nameNode.FirstChild.InnerText = this.GenerateNewCopyName(oldName);
            }

            // create the duplicate from the modified xml
            var newImage = new ResourceImage(this.baseProject);
            newImage.Initialize();
            newImage.FromXmlString(xmlDoc.OuterXml);

            // set up the image property
            if (!String.IsNullOrEmpty(newImage.Extension))
            {
                // The picture is looked for in the temp folder as the old Id plus the extension,
                // such as {oldId}.png. If that file is absent, it is read from
                // OriginalSourceFilePath.
                string tempFile = oldId + newImage.Extension;
                tempFile = Path.Combine(Path.GetTempPath(), tempFile);
                if (File.Exists(tempFile))
                {
                    newImage.Image = System.Drawing.Image.FromFile(tempFile);
                }
                else
                {
                    // copy image straight from the original source
                    newImage.Image = System.Drawing.Image.FromFile(newImage.OriginalSourceFilePath);
                }
            }

            // The copy is added even when no extension was recorded. In that case it has no
            // picture.
            this.Add(newImage);

            return newImage;
        }

        /// <summary>
        /// Creates new image from specified file path.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public IResourceImage NewFromFile(string filePath)
        {
            // The file-path constructor reads the picture and its extension. Initialize then
            // creates the preview worker.
            var newImage = new ResourceImage(this.baseProject, filePath);
            newImage.Initialize();

            string name = Path.GetFileNameWithoutExtension(filePath);
            // The file name without extension becomes the image name, so pics/logo.png gives logo.
            // When that name is taken, GenerateNewName supplies another.
            if (this.Get(name) == null)
            {
                newImage.Name = name;
            }
            else
            {
                newImage.Name = GenerateNewName(name);
            }

            this.Add(newImage);

            return newImage;
        }
        #endregion methods
    }
}
