/*
 * Container of control logic objects that raises events when the selection changes, when controls
 * are added or removed, and when a control property changes. Controls are created by type name,
 * optionally from XML, and found by position, name, id or type name. They are added, removed and
 * selected one at a time or in bulk. Attach and detach take a flag that chooses whether the change
 * is logged to undo history.
 */
using FENRATRA.Talnedor.Controls;

using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    public interface IControlContainer : IBaseObject
    {
        event ControlSelectionChangedEventHandler OnControlSelectionChanged;
        event ControlAddedEventHandler OnControlAdded;
        event ControlRemovedEventHandler OnControlRemoved;
        event ControlPropertyChangedEventHandler OnControlChanged;

        // Manage Controls
        ObservableCollection<IControlLogic> Controls { get; set; }
        IControlLogic NewControl(string typeName);
        IControlLogic NewControlFromXml( string typeName, string xml);

        //Control indexer
        IControlLogic this[int i] { get; set; }
        /// <summary>
        /// Unlike the integer indexer above, the name indexer is read-only.
        /// </summary>
        IControlLogic this[string name] { get; }
        IControlLogic GetControlById(Guid id);
        IControlLogic Get(string name);
        ObservableCollection<IControlLogic> GetAllControlsByTypeName(string typeName);

        void AddControl(IControlLogic control);
        void AddControls(ICollection controls);
        void RemoveControl(IControlLogic control);
        void RemoveControls(ICollection controls);

        void SelectControl(IControlLogic control);
        void SelectControls(ICollection controls);

        void AttachControl( IControlLogic controlToAttach, bool logUndoHistory );
        void DetachControl( IControlLogic controlToDetach, bool logUndoHistory);
    }
}
