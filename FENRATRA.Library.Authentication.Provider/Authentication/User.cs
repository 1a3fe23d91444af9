using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// A user as a back end returns it: its roles in ContextId, how it was validated and its state.
    /// Role names are matched ignoring letter case.
    /// </summary>
    public class User : Identifier
    {
        public User()
        {
            Roles = new List<Role>();
        }

        public User(string _logonName) : this()
        {
            LogonName = _logonName;
        }

        public string LogonName { get { return Text; } set { Text = value; } }
        public Identifier UserId { get { return new Identifier { Text = Text }; } }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public Identifier UpdatedBy { get; set; }
        public Identifier ContextId { get; set; }
        public List<Role> Roles { get; protected set; }
        public ValidationType Validation { get; set; }
        /// <summary>Idle minutes before automatic logoff; 0 keeps the provider's interval.</summary>
        public int AutoLogoutTime { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsLocked { get; set; }
        public bool IsReadOnly { get; set; }

        public bool IsAuthorized(string _role)
        {
            return Roles.Any(r => string.Compare(r.Name, _role, true) == 0);
        }

        public bool IsAuthorizedForAll(IEnumerable<string> _roles)
        {
            return _roles.All(IsAuthorized);
        }

        public bool IsAuthorizedForAny(IEnumerable<string> _roles)
        {
            return _roles.Any(IsAuthorized);
        }

        public void IsAuthorizedThrow(string _role)
        {
            if (!IsAuthorized(_role))
                throw ExceptionFactory.NotAuthorized(LogonName, _role);
        }

        public void IsAuthorizedForAllThrow(IEnumerable<string> _roles)
        {
            if (!IsAuthorizedForAll(_roles))
                throw ExceptionFactory.NotAuthorized(LogonName, string.Join(", ", _roles));
        }

        public void IsAuthorizedForAnyThrow(IEnumerable<string> _roles)
        {
            if (!IsAuthorizedForAny(_roles))
                throw ExceptionFactory.NotAuthorized(LogonName, string.Join(" | ", _roles));
        }
    }
}
