/*
 * Editors that differ only in where their objects come from. Each class overrides Manager to
 * return one collection of Project, such as windows, cameras, roles or users. The null-conditional
 * access makes Manager null while Project is unset.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Comparers;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Editors
{
    public class WindowEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Windows;
    }

    public class FrameEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Frames;
    }

    public class CameraEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Cameras;
    }

    public class DatasourceEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.DataSources;
    }

    public class EquipmentEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Equipment;
    }

    public class AlarmPriorityEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.AlarmPriorities;
    }

    public class AudioEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Audios;
    }

    public class RoleEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Roles;
    }

    /// <summary>
    /// Uses the same Roles source as RoleEditor but derives from ObjectEditorNoStyle. Its
    /// InitDataBinding therefore lists Project.Roles sorted by name, with the "(None)" entry.
    /// </summary>
    public class RoleEditorNoStyle : ObjectEditorNoStyle
    {
        public override IBaseManager Manager => Project?.Roles;
    }

    public class UserEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Users;
    }

    public class LanguageEditor : ObjectEditor
    {
        public override IBaseManager Manager => Project?.Languages;
    }
}
