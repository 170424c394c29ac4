/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the digest as lowercase hex, two
 * characters per byte, so any input yields 64 characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace ObvoMex.Utils
{
    public static class CreateChecksum
    {
        public static string Create(string data)
        {
            // This stays empty if hashing throws, for example on null input, because the catch
            // discards the exception.
            string hash = "";
            using (var sha = SHA256.Create())
            {
                try
                {
                    var hashed = sha.ComputeHash(Encoding.UTF8.GetBytes(data));
                    var builder = new StringBuilder();
                    foreach (var item in hashed)
                    {
                        builder.Append(item.ToString("x2"));
                    }
                    hash = builder.ToString();
                }
                catch (Exception)
                {
                }
            }
            return hash;
        }
    }
}
