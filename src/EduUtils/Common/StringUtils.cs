using System;
using System.Text;

namespace EduUtils.Common
{
    /// <summary>
    /// Base64 of UTF-8 text.
    /// </summary>
    public static class StringUtils
    {
        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>Decodes Base64 into UTF-8 text; throws FormatException when it is not Base64.</summary>
        public static string Base64Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
