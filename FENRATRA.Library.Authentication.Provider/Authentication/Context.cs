using System.Collections.Generic;

namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// Describes a context: an application area that holds its own users and roles.
    /// </summary>
    public class ContextInfo : Identifier
    {
        public string Name { get { return Text; } set { Text = value; } }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public Identifier UpdatedBy { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsNoDelete { get; set; }
    }

    /// <summary>
    /// A context with its roles and users.
    /// </summary>
    public class Context : ContextInfo
    {
        public List<Role> Roles { get; protected set; }
        public List<User> Users { get; protected set; }

        public Context()
        {
            Roles = new List<Role>();
            Users = new List<User>();
        }

        /// <summary>
        /// Copies the description and the lists; the users and roles themselves are shared.
        /// </summary>
        public Context(Context _source)
        {
            Update(_source);
            UpdatedBy = _source.UpdatedBy;
            IsReadOnly = _source.IsReadOnly;
            IsNoDelete = _source.IsNoDelete;
            Roles = new List<Role>(_source.Roles);
            Users = new List<User>(_source.Users);
        }

        public void Update(ContextInfo _info)
        {
            Name = _info.Name;
            DisplayName = _info.DisplayName;
            Description = _info.Description;
        }
    }
}
