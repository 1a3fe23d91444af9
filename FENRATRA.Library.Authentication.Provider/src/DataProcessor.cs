/*
 * Replaces a user's roles with the context's Role objects of the same name, so only roles the
 * context defines survive.
 */
using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Library.Authentication.Provider
{
    public class DataProcessor
    {
        public static void NormalizeRoles(User _user, Context _context)
        {
            List<Role> newRoles = new List<Role>();
            foreach(var role in _user.Roles)
            {
                // Names compare case-insensitively, so 'Admin' matches 'ADMIN'.
                Role ctxRole = _context.Roles.Where(r =>  string.Compare(r.Name, role.Name, true) == 0).FirstOrDefault();
                if (ctxRole != null)
                    newRoles.Add(ctxRole);
            }

            _user.Roles.Clear();
            _user.Roles.AddRange(newRoles);

        }
    }
}
