/*
 * A WinForms control that takes the size and background color of an IWindow and builds child
 * controls from the window's controls. Init applies these settings inside a suspended layout, and
 * Reset clears the children and runs Init again. GetPreview draws the control into a bitmap and
 * shrinks it to a thumbnail of the requested width. Exceptions in these steps are swallowed, so a
 * failure leaves the current size or color in place, or returns a null preview.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor
{
    public class UserControlPreviewWindow : UserControl
    {
        IWindow m_window;

        public UserControlPreviewWindow(IWindow  window)
        {
            // The window must be stored before Init runs, because Init reads it.
            m_window = window;

            InitializeComponent();

            Init();
        }

        public void Reset()
        {
            // The existing children are removed so that Init does not add a second set.
            Controls.Clear();
            Init();
        }

        void Init()
        {
            // Size, color and children are applied within one suspended layout.
            // ResumeLayout(false) at the end does not force an immediate layout pass.
            SuspendLayout();

            try
            {
                /* The size of the control is the same as the window */
                Width = m_window.Width;
                Height = m_window.Height;

                /* Reset the background color*/
                BackColor = m_window.BackgroundColor;
            }
            catch (Exception ) {}

            // This is a separate try block, so the child controls are still created when reading
            // the window's size or color fails.
            try
            {
                 /* NORMAL CONTROL LIST */
                CreateControls(this, m_window);

            }
            catch (Exception) { }

            ResumeLayout(false);
        }

        void CreateControls(Control parentControl, IControlContainer container)
        {
            // A null container yields no child controls.
            if (container == null)
                return;

            foreach (IControlLogic controlLogic in container.Controls)
            {
                
                
            }
        }

        /// <summary>
        /// newWidth is the thumbnail width, and the height follows the control's aspect ratio. The
        /// result is null if any step throws.
        /// </summary>
        public Image GetPreview(int newWidth)
        {
            Image resizedImage = null;
            try
            {
                /* Make sure we have the bitmap with a valid content */
                using (Bitmap bmpImage = new Bitmap(Width, Height))
                {
                    DrawToBitmap(bmpImage, new Rectangle(0, 0, bmpImage.Width, bmpImage.Height));

                    Image tempImage = bmpImage;

                    /* we want to give this image a thumbnail size */
                    double r = (double)Width / Height;
                    // For example, a 400x300 control gives r = 1.333, and with newWidth 100 the
                    // height is h = 75.
                    int h = (int)(newWidth / r);

                    // GetThumbnailImage returns a new Image, so the result stays valid after the
                    // using block disposes bmpImage.
                    resizedImage = ResizeImage(ref tempImage, newWidth, h, true);
                }
            }
            catch (Exception ) { }


            return resizedImage;
        }


        /// <summary>
        /// Scales FullsizeImage to fit NewWidth and MaxHeight while keeping its proportions, using
        /// integer division. For example, a 400x300 image with NewWidth 100 and MaxHeight 75 gives
        /// 300*100/400 = 75, which fits, so the result is 100x75.
        /// </summary>
        private Image ResizeImage(ref Image FullsizeImage, int NewWidth, int MaxHeight, bool OnlyResizeIfWider)
        {
            FullsizeImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            FullsizeImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            if (OnlyResizeIfWider)
            {
                // With OnlyResizeIfWider, a smaller image is never enlarged. For example, an 80x60
                // image with NewWidth 100 keeps width 80 and height 60.
                if (FullsizeImage.Width <= NewWidth)
                {
                    NewWidth = FullsizeImage.Width;
                }
            }

            int NewHeight = FullsizeImage.Height * NewWidth / FullsizeImage.Width;
            // When the height would exceed the limit, the width is scaled down by the same factor.
            // For example, a 100x200 image with NewWidth 100 and MaxHeight 75 gives a width of
            // 100*75/200 = 37.
            if (NewHeight > MaxHeight)
            {
                // Resize with height instead
                NewWidth = FullsizeImage.Width * MaxHeight / FullsizeImage.Height;
                NewHeight = MaxHeight;
            }
            return FullsizeImage.GetThumbnailImage(NewWidth, NewHeight, null, IntPtr.Zero);
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Exceptions thrown while disposing are swallowed.
            try
            {
                // InitializeComponent does not assign components, so this null check is what
                // protects the call to Dispose.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception ) { }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserControlPreviewWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UserControlPreviewWindow";
            this.Size = new System.Drawing.Size(265, 215);
            this.ResumeLayout(false);

        }

        #endregion

        #region Private data

        private System.ComponentModel.IContainer components;

        #endregion // Private data.
    }
}
