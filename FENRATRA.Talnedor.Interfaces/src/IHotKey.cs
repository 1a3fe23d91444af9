using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Hotkey binding. ActionDown runs on key press and ActionUp on key release. Permissions is the
    /// editable list of required privileges, and PermissionSet is the read-only form of them. The
    /// event log text is used only when OnKeyPressedEventLogEnabled is true.
    /// </summary>
    public interface IHotKey : IBaseObject
    {
        /// <summary> Gets or sets the hotkey.</summary>
        HotKeyType Key { get; set; }
        /// <summary> Gets or sets the down action (executed when the key is pressed).</summary>
        IBaseAction ActionDown { get; set; }
        /// <summary> Gets or sets the up action (executed when the key is released).</summary>
        IBaseAction ActionUp { get; set; }
        /// <summary> Gets or sets the user privileges required to execute the hotkey.</summary>
        ObservableCollection<IPermission> Permissions { get; set; }
        /// <summary> Gets the user privileges required to execute the hotkey.</summary>
        IPermissionSet PermissionSet { get; }
        /// <summary> Gets or sets a value indicating whether [hotkey event log enabled].</summary>
        bool OnKeyPressedEventLogEnabled { get; set; }
        /// <summary> Gets or sets the text that will generate an FullKeyIdentifier event when the hotkey is pressed.</summary>
        string OnKeyPressedEventLogText { get; set; }
    }
}
