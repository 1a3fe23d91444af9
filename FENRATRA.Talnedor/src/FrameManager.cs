/*
 * Manages the project's Frame collection, which is saved as "Frames.xml" under the root node
 * "Frames". The manager subscribes to PropertyChanged on every frame it creates or duplicates and
 * removes that subscription when the frame is removed. Geometry changes and any change to the
 * Objects collection call UpdatePreview. Reading Preview starts the background worker when no
 * image exists yet. When the worker completes, a "Preview" change is raised so that readers fetch
 * the property again.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace FENRATRA.Talnedor
{
    #region FrameManager

    [Sym3Explorable(true)]
    public class FrameManager : BaseManagerCollection, IFrameManager
    {
        public FrameManager(IBaseProject project)
            : base(project)
        {
            // The worker is created in the constructor because the Preview getter dereferences it
            // on every read.
            worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            // Setup the preview
            Objects.CollectionChanged += (s, e) =>
            {
                UpdatePreview();
            };
        }

        protected override void InitConverters()
        {
            // Format versions 0 and 1 are both read with the V0 converter.
            Converters.Add(0, new ConverterFramesV0());
            Converters.Add(1, new ConverterFramesV0());
        }

        public override string CompoundFilePath
        {
            get { return "Frames.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Frames"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(Frame); }
        }

        public override string DisplayName
        {
            get { return "Frames"; }
        }

        public override string ObjectBaseName
        {
            get { return "Frame"; }
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            Frame newFrame = new Frame(baseProject);
            // Subscribing here lets geometry edits on frames created by this manager reach
            // UpdatePreview.
            newFrame.PropertyChanged += new PropertyChangedEventHandler(Frame_PropertyChanged);
            return newFrame;
        }

        protected override IBaseObject Duplicate(string xml)
        {
            Frame newFrame = base.Duplicate(xml) as Frame;
            // A duplicated frame gets the same handler as a newly created one.
            newFrame.PropertyChanged += new PropertyChangedEventHandler(Frame_PropertyChanged);
            return newFrame;
        }

        protected override bool RemoveObject(IBaseObject value)
        {
            if (value != null)
                ((INotifyPropertyChanged)value).PropertyChanged -= new PropertyChangedEventHandler(Frame_PropertyChanged);
            return base.RemoveObject(value);
        }

        void Frame_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the four geometry properties matter here. Changes to Name or DefaultWindow do
            // not call UpdatePreview.
            switch (e.PropertyName)
            {
                case "X":
                case "Y":
                case "Width":
                case "Height":
                    UpdatePreview();
                    break;
            }
        }

        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            // The base loader's result is returned unchanged.
            int result = base.Load(ref compoundFile, callBack, ref errorList);


            return result;
        }

        #region Snapshop Methods

        /// <summary>
        /// Gets the preview image of the frames
        /// </summary>
        public Image Preview
        {
            get
            {
                // The IsBusy check prevents a second RunWorkerAsync while a run is in progress,
                // which would throw InvalidOperationException. The first read returns null, and
                // the image becomes available after the "Preview" notification.
                if (previewImage == null && !worker.IsBusy)
                {
                    worker.RunWorkerAsync();
                }

                return previewImage;
            }
        }

        /// <summary>
        /// While this is null, each read of Preview may start the worker.
        /// </summary>
        protected Image previewImage;
        private BackgroundWorker worker;


        private void UpdatePreview()
        {

        }
        #endregion Snapshop Methods


        #region Background worker
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Notifies listeners that the preview may have changed so they read Preview again.
            this.NotifyPropertyChanged("Preview");
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
        }
        #endregion Background worker
    }


    #endregion FrameManager
}
