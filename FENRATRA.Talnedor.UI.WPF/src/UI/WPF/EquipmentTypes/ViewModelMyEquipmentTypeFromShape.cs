/*
 * Holds the values edited by the shape-based equipment type panel as dependency properties. Most
 * of them report changes through the base class's OnPropertyValueChanged. When the selection
 * changes, each one is reloaded and HasNoInstance is recomputed from the project's equipment list.
 * Between AttachProject and DetachProject the view model listens for equipment being added or
 * removed, and it recomputes HasNoInstance only when a shape-based equipment instance is among the
 * items.
 */
using System.Windows;
using System.Collections.Generic;
using FENRATRA.Talnedor.Equipment;
using System.Collections;

namespace FENRATRA.Talnedor.UI.WPF.EquipmentTypes
{
    public class ViewModelMyEquipmentTypeFromShape : ViewModelBaseEntity
    {
        /// <summary>
        /// Every property through MacroOnCreate and HasSimulationScript defaults to null and calls
        /// OnPropertyValueChanged on each change.
        /// </summary>
        public static readonly DependencyProperty ShortNameProperty = DependencyProperty.Register("ShortName", typeof(string), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// The offset, angle and scale properties are double?, so they can hold null, their
        /// default.
        /// </summary>
        public static readonly DependencyProperty XOffsetProperty = DependencyProperty.Register("XOffset", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty YOffsetProperty = DependencyProperty.Register("YOffset", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ZOffsetProperty = DependencyProperty.Register("ZOffset", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty TiltProperty = DependencyProperty.Register("Tilt", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty RollProperty = DependencyProperty.Register("Roll", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ScaleZProperty = DependencyProperty.Register("ScaleZ", typeof(double?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty TextureFileProperty = DependencyProperty.Register("TextureFile", typeof(string), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty PreviewImageProperty = DependencyProperty.Register("PreviewImage", typeof(System.Drawing.Image), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Plain bool defaulting to true with no change callback; its value is written only by
        /// CheckHasNoInstance.
        /// </summary>
        public static readonly DependencyProperty HasNoInstanceProperty = DependencyProperty.Register("HasNoInstance", typeof(bool), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(true));

        public static readonly DependencyProperty MacroOnCreateProperty = DependencyProperty.Register("MacroOnCreate", typeof(string), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HasMacroOnCreateProperty = DependencyProperty.Register("HasMacroOnCreate", typeof(bool?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty SimulationScriptProperty = DependencyProperty.Register("SimulationScript", typeof(string), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HasSimulationScriptProperty = DependencyProperty.Register("HasSimulationScript", typeof(bool?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// IsChild and IsMaster default to true and register no change callback, unlike the
        /// editable properties above.
        /// </summary>
        public static readonly DependencyProperty IsChildProperty = DependencyProperty.Register("IsChild", typeof(bool?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(true));
        public static readonly DependencyProperty IsMasterProperty = DependencyProperty.Register("IsMaster", typeof(bool?), typeof(ViewModelMyEquipmentTypeFromShape), new UIPropertyMetadata(true));

        public ViewModelMyEquipmentTypeFromShape(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // Each property is reloaded through the base class's one-argument SetValue;
            // HasNoInstance is left out of this list because it is derived afterward by
            // CheckHasNoInstance.
            SetValue(ShortNameProperty);
            SetValue(HasMacroOnCreateProperty);
            SetValue(MacroOnCreateProperty);
            SetValue(HasSimulationScriptProperty);
            SetValue(SimulationScriptProperty);

            SetValue(XOffsetProperty);
            SetValue(YOffsetProperty);
            SetValue(ZOffsetProperty);
            SetValue(DirectionProperty);
            SetValue(TiltProperty);
            SetValue(RollProperty);
            SetValue(ScaleXProperty);
            SetValue(ScaleYProperty);
            SetValue(ScaleZProperty);
            SetValue(TextureFileProperty);
            SetValue(PreviewImageProperty);

            SetValue(IsChildProperty);
            SetValue(IsMasterProperty);

            SetValue(DescriptionProperty);

            CheckHasNoInstance();
        }

        /// <summary>
        /// HasNoInstance starts as true and becomes false only when a project with an equipment
        /// collection exists, the first object is ITypeEquipment, and EquipmentByTypeName returns a
        /// non-empty list; for a type with two placed instances, Count is 2 and the result is
        /// false.
        /// </summary>
        private void CheckHasNoInstance()
        {
            bool hasNoInstance = true;

            // 檢查這個類型是否被使用中
            if (Project != null && Project.Equipment != null)
            {
                var ent = FirstObject as ITypeEquipment;
                if (ent != null)
                {
                    var list = Project.Equipment.EquipmentByTypeName(ent.Name);
                    if (list != null && list.Count > 0)
                    {
                        hasNoInstance = false;
                        // Instances are found through the type's name, and the type is marked
                        // non-renamable while any exist; nothing in this method sets IsRenamable
                        // back to true.
                        ent.IsRenamable = false;
                    }
                }
            }

            SetValue(HasNoInstanceProperty, hasNoInstance);
        }

        public override bool AttachProject(IBaseProject project)
        {
            // The base call runs first so that Project is available before the handlers are
            // attached.
            var result = base.AttachProject(project);

            if (Project != null)
            {
                // One handler serves both events, and DetachProject must remove this same handler
                // from both.
                Project.Equipment.OnObjectsAdded += Equipment_OnObjectsAddedRemoved;
                Project.Equipment.OnObjectsRemoved += Equipment_OnObjectsAddedRemoved;
            }

            return result;
        }

        public override bool DetachProject()
        {
            if (Project != null)
            {
                // Unsubscribes before the base call, in the reverse order of AttachProject.
                Project.Equipment.OnObjectsAdded -= Equipment_OnObjectsAddedRemoved;
                Project.Equipment.OnObjectsRemoved -= Equipment_OnObjectsAddedRemoved;
            }

            return base.DetachProject();
        }

        /// <summary>
        /// The whole batch is scanned and a single match is enough: a batch of three items with one
        /// IMyEquipmentInstanceFromShape triggers one recomputation, while a batch with none leaves
        /// HasNoInstance untouched.
        /// </summary>
        private void Equipment_OnObjectsAddedRemoved(ICollection value)
        {
            bool hasInstanceChanged = false;
            foreach (var item in value)
            {
                if (item is IMyEquipmentInstanceFromShape)
                {
                    hasInstanceChanged = true;
                }
            }

            if (hasInstanceChanged)
            {
                CheckHasNoInstance();
            }
        }

    }
}
