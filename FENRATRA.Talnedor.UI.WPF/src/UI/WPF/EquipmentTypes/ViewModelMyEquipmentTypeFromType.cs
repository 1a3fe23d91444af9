/*
 * View model behind the derived-equipment-type panel, exposing the selected object's fields as
 * dependency properties. After a selection change it passes each registered property to the base
 * SetValue overload. Changes to most properties go to the shared OnPropertyValueChanged callback.
 * IsChild and IsMaster have no callback and default to true. Attaching a project subscribes one
 * handler to the project's equipment add and remove events, and detaching removes that handler
 * again.
 */
using Infragistics.Windows.DataPresenter;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Drawing;

namespace FENRATRA.Talnedor.UI.WPF.EquipmentTypes
{
    public class ViewModelMyEquipmentTypeFromType : ViewModelBaseEntity
    {

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty BasedOnEquipmentTypeProperty =
            DependencyProperty.Register("BasedOnEquipmentType", typeof(ITypeBase), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty MacroOnCreateProperty =
            DependencyProperty.Register("MacroOnCreate", typeof(string), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// The nullable bool type lets this property hold null as well as true or false; its
        /// default is null.
        /// </summary>
        public static readonly DependencyProperty HasMacroOnCreateProperty =
            DependencyProperty.Register("HasMacroOnCreate", typeof(bool?), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty SimulationScriptProperty =
            DependencyProperty.Register("SimulationScript", typeof(string), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty HasSimulationScriptProperty =
            DependencyProperty.Register("HasSimulationScript", typeof(bool?), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// This property has no change callback, so edits to it bypass OnPropertyValueChanged; it
        /// defaults to true, as IsMaster does.
        /// </summary>
        public static readonly DependencyProperty IsChildProperty =
            DependencyProperty.Register("IsChild", typeof(bool), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsMasterProperty =
            DependencyProperty.Register("IsMaster", typeof(bool), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(true));

        public static readonly DependencyProperty PreviewImageProperty =
            DependencyProperty.Register("PreviewImage", typeof(System.Drawing.Image), typeof(ViewModelMyEquipmentTypeFromType),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public ViewModelMyEquipmentTypeFromType(ISym3BaseEditor editor) : base(editor)
        {

        }



        /// <summary>
        /// The base method runs first so that the selection is current before each property is
        /// reloaded, one call per registered property.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(BasedOnEquipmentTypeProperty);
            SetValue(HasMacroOnCreateProperty);
            SetValue(MacroOnCreateProperty);
            SetValue(HasSimulationScriptProperty);
            SetValue(SimulationScriptProperty);
            SetValue(PreviewImageProperty);
            SetValue(IsChildProperty);
            SetValue(IsMasterProperty);
            SetValue(DescriptionProperty);
        }

        /// <summary>
        /// The subscription comes after the base call because Project is read afterwards; if it is
        /// still null, no handler is attached.
        /// </summary>
        public override bool AttachProject(FENRATRA.IBaseProject project)
        {
            bool ret = base.AttachProject(project);

            if (Project != null)
            {
                Project.Equipment.OnObjectsAdded += new FENRATRA.BaseObjectsEventHandler(Equipment_OnObjectsAddedRemoved);
                Project.Equipment.OnObjectsRemoved += new FENRATRA.BaseObjectsEventHandler(Equipment_OnObjectsAddedRemoved);
            }

            return ret;
        }

        /// <summary>
        /// The handlers are removed before the base call while Project is still reachable. A new
        /// delegate instance can remove the earlier one because delegates compare equal by target
        /// and method.
        /// </summary>
        public override bool DetachProject()
        {
            if (Project != null)
            {
                Project.Equipment.OnObjectsAdded -= new FENRATRA.BaseObjectsEventHandler(Equipment_OnObjectsAddedRemoved);
                Project.Equipment.OnObjectsRemoved -= new FENRATRA.BaseObjectsEventHandler(Equipment_OnObjectsAddedRemoved);
            }
            return base.DetachProject();
        }

        /// <summary>
        /// The same handler is registered for both the add and the remove event and receives the
        /// affected objects as a collection.
        /// </summary>
        private void Equipment_OnObjectsAddedRemoved(ICollection value)
        {
        }
    }
}
