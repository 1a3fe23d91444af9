/*
 * Logs in asynchronously, with or without an explicit authority, and exposes the current user.
 */
using System.Threading.Tasks;

namespace FENRATRA.Talnedor
{
    public interface IOAuthClient
    {
        string Authority { get; }
        AuthUser CurrentUser { get; }

        Task<LoginResult> Login(string authority);
        Task<LoginResult> Login();
        void Logout();
    }
}
