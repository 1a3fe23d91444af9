using System;
using System.Collections.Generic;

namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// A sign-in back end, loaded by name and driven by FENRATRA.Library.Authentication.Provider.
    /// </summary>
    public interface IAuthenticationProvider : IDisposable
    {
        /// <summary>_providerType is the upper-cased PROVIDER value; _settings holds every key upper-cased.</summary>
        void InitializeFromConfiguration(string _providerType, Dictionary<string, string> _settings);

        /// <summary>Checks the secret and returns the user with its roles in _context; throws when refused.</summary>
        User Logon(string _userName, string _password, Identifier _context, Identifier _terminal, ValidationType _vt);

        void Logoff(User _user, Identifier _terminal);

        /// <summary>The user's roles in _context, without a secret.</summary>
        User GetAuthorizedUser(Identifier _user, Identifier _context);

        Identifier GetContextId(string _name);
    }
}
