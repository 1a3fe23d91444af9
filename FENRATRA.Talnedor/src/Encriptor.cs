/*
 * Hashes a password with SHA-512 into hex text and checks attempts against a stored hash; both
 * methods are static and share no state.
 */
using System.Security.Cryptography;
using System.Text;

namespace FENRATRA.Talnedor
{
    public class Encriptor
    {
        public static string Encrypt(string actualPassword)
        {
            string encryptedPassword = string.Empty;

            if (!string.IsNullOrEmpty(actualPassword))
            {
                SHA512 shaw = new SHA512Managed();
                byte[] data = Encoding.Default.GetBytes(actualPassword);
                
                foreach (byte b in shaw.ComputeHash(data))
                {
                    // Each of the 64 hash bytes becomes two lowercase hex digits, so byte 10 gives
                    // "0a" and the result has 128 characters.
                    encryptedPassword += string.Format("{0:x2}", b);
                }
            }

            return encryptedPassword;
        }

        public static bool IsMatch(string passwordAttempt, string encryptedPassword)
        {
            // A null or empty stored value is compared with the attempt unhashed.
            string actualInput = string.IsNullOrEmpty(encryptedPassword) ? passwordAttempt : Encrypt(passwordAttempt);
            return actualInput == encryptedPassword;
        }
    }
}
