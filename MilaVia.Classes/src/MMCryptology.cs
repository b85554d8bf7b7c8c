/*
 * Encrypts text for the settings file and back. The data protection of the current user does the
 * work, and the result is Base64 text, so XML can hold it and it does not show the plain value.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MilaVia.Classes
{
  public class MMCryptology
  {
    public static string Encrypt(string value)
    {
      byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
      return Convert.ToBase64String(data);
    }

    public static string Decrypt(string value)
    {
      byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser);
      return Encoding.UTF8.GetString(data);
    }
  }
}
