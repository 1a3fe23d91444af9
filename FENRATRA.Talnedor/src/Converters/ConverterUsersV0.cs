/*
 * Converts user entries that list permissions on the user itself into users that each own a new
 * role. Each .usr entry is read twice. XmlSerializer first maps it to UserV_0 to get the user's
 * name and permission names, then the manager's collection factory builds the IUser from the same
 * XML. A failing entry is logged to errorList with its base name, and every entry visited is
 * counted.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor.Converters
{
    /// <summary>
    /// The shape of a user entry as XmlSerializer reads it: a User root with Id, Name, Password and
    /// a Permissions list whose items are Name elements.
    /// </summary>
    [XmlRoot(ElementName = "User")]
    public class UserV_0
    {
        public UserV_0()
        {
            // The list starts empty, so a user entry with no permissions still yields a non-null
            // collection to iterate.
            this.Permissions = new StringCollection();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        [XmlArrayItem(ElementName = "Name")]
        public StringCollection Permissions { get; set; }
    }

    public class ConverterUsersV0 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            // Created once and reused for every entry.
            var serializer = new XmlSerializer(typeof(UserV_0));

            ISym3Project project = manager.BaseProject as ISym3Project;

            int rc = 0;
            string[] projectFileNames = compoundFile.GetItemsByExtension(".usr");
            foreach (string projectFileName in projectFileNames)
            {
                string name = Path.GetFileNameWithoutExtension(projectFileName);

                try
                {
                    string xmlContent = compoundFile.GetFileContent(projectFileName);

                    if (xmlContent == null) continue;

                    StringReader reader = new StringReader(xmlContent);
                    UserV_0 userV_0 = serializer.Deserialize(reader) as UserV_0;

                    // Each user gets a fresh role, so two users with the same permissions produce
                    // two separate roles. The role exists even if the IUser below comes back null.
                    Role role = project.Roles.New() as Role;
                    foreach (string permissionName in userV_0.Permissions)
                    {
                        // Permissions are looked up by name first and created only when missing. A
                        // name listed by several users therefore maps to a single Permission,
                        // whose Name and Text are both that name.
                        Permission permission = project.Permissions.Get(permissionName) as Permission;
                        if (permission == null)
                        {
                            permission = project.Permissions.New() as Permission;
                            permission.Name = permissionName;
                            permission.Text = permissionName;
                        }

                        if (permission != null)
                        {
                            role.Permissions.Add(permission);
                        }
                    }

                    // The role takes the user's name, so user "operator" owns a role named
                    // "operator".
                    role.Name = userV_0.Name;

                    IUser user = c.NewFromXml(xmlContent) as IUser;

                    if (user == null) continue;

                    user.Role = role;

                    user.EndSerialization();
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load object '{0}'. Error: {1}", name, ex.Message);
                    errorList.Add(err);
                }

                // Callback
                if (callBack != null)
                    callBack.Invoke();

                rc++;
            }

            return rc;
        }

        public void EndSerialization()
        {

        }
    }
}
