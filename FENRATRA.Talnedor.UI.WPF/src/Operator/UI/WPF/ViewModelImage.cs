/*
 * View model for the image panel: it declares nullable Width and Height and a PreviewImage
 * dependency property, each reporting changes to OnPropertyValueChanged. On every selection change
 * it refreshes all three through a one-argument SetValue overload from the base class.
 */
using System.Windows;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public class ViewModelImage : FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity
    {
        #region Properties

        #region Width

        /// <summary>
        /// Typed int? with a null default, so the field can show no value when no image gives one.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(int?), typeof(ViewModelImage),
            new UIPropertyMetadata(null, OnPropertyValueChanged));


        #endregion

        #region Height

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(int?), typeof(ViewModelImage),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        
       
        #endregion

        #region PreviewImage

        /// <summary>
        /// Holds a System.Drawing.Image, not a WPF ImageSource, so anything binding to it must
        /// handle that type.
        /// </summary>
        public static readonly DependencyProperty PreviewImageProperty =
            DependencyProperty.Register("PreviewImage", typeof(System.Drawing.Image), typeof(ViewModelImage),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion

        #endregion

        #region Constructors

        public ViewModelImage(ISym3BaseEditor editor) : base(editor) { }

        #endregion

        #region Functions

        protected override void OnSelectedObjectsChanged()
        {
            // The base runs first, so whatever it updates on a selection change is in place before
            // the three values are read.
            base.OnSelectedObjectsChanged();

            // set values from first and only
            SetValue(WidthProperty);
            SetValue(HeightProperty);

            SetValue(PreviewImageProperty);
        }

        #endregion
    }
}
