/*
 * Holds a list of permission references and moves it to and from XML. Reading resolves each stored
 * id against the project's permission collection, so it adds only permissions the project already
 * knows. Writing emits a Permissions wrapper with one Permission element per entry.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using FENRATRA;

namespace FENRATRA.Talnedor
{
    public class PermissionSet : IPermissionSet
    {
        public ObservableCollection<IPermission> Permissions { get; set; }

        public PermissionSet()
        {
            Permissions = new ObservableCollection<IPermission>();
        }

        /// <summary>
        /// Copies the given entries into a fresh collection instead of keeping the caller's one;
        /// null leaves the set empty.
        /// </summary>
        public PermissionSet(ObservableCollection<IPermission> _permissions) : this()
        {
            if (_permissions != null)
            {
                foreach (IPermission permission in _permissions)
                {
                    Permissions.Add(permission);
                }
            }
        }

        /// <summary>
        /// Appends to the current list without clearing it. Each child's text must be a Guid,
        /// because Guid.Parse throws on anything else. Ids with no matching permission are skipped,
        /// and so is every id when the project has no permission collection.
        /// </summary>
        public void FromXmlString(IToolXmlToObjectHelper _helper, ISym3Project _project)
        {
            XElement permissionsNode = _helper.GetXElement("Permissions");
            if (permissionsNode != null)
            {
                foreach (XElement node in permissionsNode.Elements().Select(c => c))
                {
                    System.Guid permissionId = System.Guid.Parse(node.Value);
                    if (_project.Permissions != null)
                    {
                        IPermission foundPermission = _project.Permissions.GetById(permissionId) as IPermission;
                        if (foundPermission != null)
                        {
                            Permissions.Add(foundPermission);
                        }
                    }
                }
            }
        }

        public void ToXmlString(ToolXmlFormatterHelper _helper)
        {
            _helper.AddString("<Permissions>");
            foreach (IPermission permission in Permissions)
            {
                _helper.AddElement("Permission", permission);
            }
            _helper.AddString("</Permissions>");
        }
    }
}
