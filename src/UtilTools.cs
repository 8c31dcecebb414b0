using System;
using System.Security.Cryptography;
using System.Text;

public static class UtilTools
{
    /// <summary>
    /// The lower-case hex MD5 of the text.
    /// </summary>
    public static string EncryptString(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
