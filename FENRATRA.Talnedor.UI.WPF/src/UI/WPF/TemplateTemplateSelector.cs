/*
 * Picks the editor template for one property row by comparing the row's declared property type, by
 * exact equality, against a fixed list of types. Rows that are not ITemplateSetter items, and
 * types not on the list, get DefaultDataTemplate. Each template comes from a settable property, so
 * they are filled in before the selector is used. An unset property stays null and is returned as
 * null.
 */
namespace FENRATRA.Talnedor.UI.WPF {

    using System;
    using System.Windows;
    using System.Windows.Controls;

    using FENRATRA.Talnedor.Controls;

    using InterfaceEquipment = FENRATRA.Talnedor.Equipment;
    using DrawingFontStyle = System.Drawing.FontStyle;

    using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

    /// <summary>
    /// The template/style selector for the properties.
    /// </summary>
    internal class TemplateTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {

            // Any item that does not carry a property type, including null, falls back to the
            // default template rather than to null.
            ITemplateSetter setter = item as ITemplateSetter;
            if (setter == null) return DefaultDataTemplate;

            // A setter with no property type is the one case that returns null rather than a
            // template.
            if (setter.PropertyType == null) {
                return null;
            }

            if (setter.PropertyType == typeof(Boolean)) {
                return BooleanDataTemplate;
            }
            // All eight signed and unsigned floating and integer types listed here share one
            // numeric template. The checks use exact type equality, so Byte, SByte, Decimal or a
            // Nullable<Int32> property matches none of them and falls through to
            // DefaultDataTemplate.
            if (setter.PropertyType == typeof(Double)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(Single)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(Int64)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(Int32)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(Int16)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(UInt64)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(UInt32)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(UInt16)) {
                return NumericDataTemplate;
            }
            if (setter.PropertyType == typeof(IResourceColor)) {
                return ColorDataTemplate;
            }
            if (setter.PropertyType == typeof(IResourceImage)) {
                return ImageDataTemplate;
            }
            if (setter.PropertyType == typeof(ButtonType)) {
                return ControlButtonTypeDataTemplate;
            }
            if (setter.PropertyType == typeof(ControlBorderStyle)) {
                return ControlBorderStyleDataTemplate;
            }
            if (setter.PropertyType == typeof(ControlGradientStyle)) {
                return ControlGradientStyleDataTemplate;
            }
            if (setter.PropertyType == typeof(ControlImageWrapMode)) {
                return ControlImageModeDataTemplate;
            }
            // DrawingFontStyle is the System.Drawing enum, aliased above, so only properties
            // declared with that type reach the font style template.
            if (setter.PropertyType == typeof(DrawingFontStyle)) {
                return ControlFontStyleDataTemplate;
            }
            // HorizontalAlignment is aliased to the Windows Forms enum, so a property typed with
            // the WPF System.Windows.HorizontalAlignment does not match here and gets the default
            // template.
            if (setter.PropertyType == typeof(HorizontalAlignment)) {
                return ControlFontAlignmentDataTemplate;
            }
            if (setter.PropertyType == typeof(InterfaceEquipment.BasicShapeType)) {
                return EquipmentBasicShapeTypeDataTemplate;
            }
            if (setter.PropertyType == typeof(InterfaceEquipment.ChuteType)) {
                return EquipmentChuteTypeDataTemplate;
            }
            if (setter.PropertyType == typeof(InterfaceEquipment.ConveyorType)) {
                return EquipmentConveyorTypeDataTemplate;
            }
            // LineMode properties are given the template exposed as
            // EquipmentPolylineTypeDataTemplate.
            if (setter.PropertyType == typeof(InterfaceEquipment.LineMode)) {
                return EquipmentPolylineTypeDataTemplate;
            }

            // Reached by any type not checked above, such as String or an enum with no entry of
            // its own.
            return DefaultDataTemplate;
        }

        /// <summary>
        /// Returned for non-setter items and for unmatched types, so leaving it unset makes those
        /// rows return null.
        /// </summary>
        public DataTemplate DefaultDataTemplate { get; set; }
        public DataTemplate ColorDataTemplate { get; set; }
        public DataTemplate ImageDataTemplate { get; set; }

        public DataTemplate BooleanDataTemplate { get; set; }
        public DataTemplate NumericDataTemplate { get; set; }

        public DataTemplate ControlButtonTypeDataTemplate { get; set; }
        public DataTemplate ControlFontStyleDataTemplate { get; set; }
        public DataTemplate ControlFontAlignmentDataTemplate { get; set; }

        public DataTemplate ControlBorderStyleDataTemplate { get; set; }
        public DataTemplate ControlGradientStyleDataTemplate { get; set; }
        public DataTemplate ControlImageModeDataTemplate { get; set; }

        public DataTemplate EquipmentBasicShapeTypeDataTemplate { get; set; }
        public DataTemplate EquipmentChuteTypeDataTemplate { get; set; }
        public DataTemplate EquipmentConveyorTypeDataTemplate { get; set; }
        public DataTemplate EquipmentPolylineTypeDataTemplate { get; set; }
    }
}
