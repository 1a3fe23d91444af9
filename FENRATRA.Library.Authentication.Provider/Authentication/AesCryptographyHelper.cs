using System;
using System.Security.Cryptography;
using System.Text;

namespace FENRATRA.Library
{
    /// <summary>
    /// Encrypts and decrypts configuration strings with AES under the library's own key. The text
    /// form is Base64 of the 16-byte IV followed by the cipher text.
    /// </summary>
    public sealed class AesCryptographyHelper : IDisposable
    {
        private static readonly byte[] s_Salt = Encoding.UTF8.GetBytes("FENRATRA.Library.Configuration");
        private Aes m_Aes;

        public AesCryptographyHelper()
        {
            m_Aes = Aes.Create();
            using (var kdf = new Rfc2898DeriveBytes("FENRATRA.Library.AesCryptographyHelper", s_Salt, 1000))
            {
                m_Aes.Key = kdf.GetBytes(32);
            }
        }

        public string Encript(string _text)
        {
            m_Aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(_text);
            using (ICryptoTransform t = m_Aes.CreateEncryptor())
            {
                byte[] cipher = t.TransformFinalBlock(plain, 0, plain.Length);
                byte[] all = new byte[16 + cipher.Length];
                Buffer.BlockCopy(m_Aes.IV, 0, all, 0, 16);
                Buffer.BlockCopy(cipher, 0, all, 16, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }

        public string Decript(string _text)
        {
            byte[] all = Convert.FromBase64String(_text);
            byte[] iv = new byte[16];
            Buffer.BlockCopy(all, 0, iv, 0, 16);
            using (ICryptoTransform t = m_Aes.CreateDecryptor(m_Aes.Key, iv))
            {
                return Encoding.UTF8.GetString(t.TransformFinalBlock(all, 16, all.Length - 16));
            }
        }

        public void Dispose()
        {
            m_Aes.Dispose();
        }
    }
}
