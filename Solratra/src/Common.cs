using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Solratra
{
    /// <summary>
    /// Helpers shared by all parts: streams, checksums and hashes, text and type tests.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The key the scrambled forms are mixed with; it only keeps text from being read at a
        /// glance.
        /// </summary>
        private static readonly byte[] m_scrambleKey = Encoding.ASCII.GetBytes("Solratra");

        private static readonly Random m_random = new Random();

        #region Streams

        public static void Write(this Stream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Reads from the current position to the end of the stream.
        /// </summary>
        public static byte[] ReadAllBytes(this Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        #endregion

        #region Checksums and hashes

        public static byte[] ComputeChecksum(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }

        public static string ToHex(byte[] data)
        {
            var text = new StringBuilder(data.Length * 2);
            foreach (byte b in data) text.Append(b.ToString("x2"));
            return text.ToString();
        }

        /// <summary>
        /// Count random bytes as lowercase hex, so 3 gives six characters.
        /// </summary>
        public static string GenerateRandomHex(int count)
        {
            byte[] data = new byte[count];
            lock (m_random)
            {
                m_random.NextBytes(data);
            }
            return ToHex(data);
        }

        /// <summary>
        /// Hashes the password salted with the username, so two users with one password differ.
        /// </summary>
        public static string GenerateHash(string password, string username)
        {
            using (var sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(username + ":" + password)));
            }
        }

        /// <summary>
        /// Mixes the text with a fixed key and gives it as base64; Unscramble reads it back.
        /// </summary>
        public static string Scramble(string value)
        {
            if (value == null) return null;
            return Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(value)));
        }

        internal static string Unscramble(string value)
        {
            if (value == null) return null;
            return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(value)));
        }

        private static byte[] Mix(byte[] data)
        {
            for (int i = 0; i < data.Length; i++) data[i] ^= m_scrambleKey[i % m_scrambleKey.Length];
            return data;
        }

        #endregion

        #region Text

        /// <summary>
        /// Trims white space and the separator from both ends and joins inner white space with
        /// dashes, so " /My note/ " gives "My-note".
        /// </summary>
        public static string MakeToken(string value, char separator)
        {
            if (value == null) return null;
            var parts = value.Trim().Trim(separator).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return string.Join("-", parts);
        }

        public static string TrimLength(string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength) return value;
            return value.Substring(0, maxLength);
        }

        /// <summary>
        /// Spells a time span out, e.g. "2 days, 3 hours, 5 minutes"; null gives null.
        /// </summary>
        public static string ToLongString(TimeSpan? value)
        {
            if (!value.HasValue) return null;
            var span = value.Value.Duration();
            var parts = new[]
            {
                Unit(span.Days, "day"), Unit(span.Hours, "hour"), Unit(span.Minutes, "minute"), Unit(span.Seconds, "second")
            }.Where(p => p != null).ToArray();
            return parts.Length == 0 ? "0 seconds" : string.Join(", ", parts);
        }

        private static string Unit(int count, string name)
        {
            if (count == 0) return null;
            return count == 1 ? "1 " + name : count + " " + name + "s";
        }

        public static string ReplaceAll(this string value, string oldValue, string newValue)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Replace(oldValue, newValue);
        }

        /// <summary>
        /// The text after the last separator; without one, the whole text, or null when
        /// wholeIfMissing is false.
        /// </summary>
        public static string After(this string value, char separator, bool wholeIfMissing = true)
        {
            int index = value.LastIndexOf(separator);
            if (index < 0) return wholeIfMissing ? value : null;
            return value.Substring(index + 1);
        }

        /// <summary>
        /// The text before the first separator; without one, the whole text.
        /// </summary>
        public static string Before(this string value, char separator)
        {
            int index = value.IndexOf(separator);
            if (index < 0) return value;
            return value.Substring(0, index);
        }

        #endregion

        #region Tests

        public static bool IsValidAbsoluteUri(string value)
        {
            Uri uri;
            return Uri.TryCreate(value, UriKind.Absolute, out uri);
        }

        public static bool IsValidFilePath(string value)
        {
            if (string.IsNullOrEmpty(value) || value.IndexOfAny(Path.GetInvalidPathChars()) >= 0) return false;
            try
            {
                return Path.GetFileName(value).IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryDeleteFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryParseMailAddress(string value, out MailAddress address)
        {
            address = null;
            if (string.IsNullOrEmpty(value)) return false;
            try
            {
                address = new MailAddress(value);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static bool IsFlagSet<T>(this T value, T flag) where T : struct, IConvertible
        {
            long bits = value.ToInt64(null);
            long flagBits = flag.ToInt64(null);
            return (bits & flagBits) == flagBits;
        }

        #endregion

        #region Types

        public static bool EqualsOrSubclassOf<T>(this Type type)
        {
            return type == typeof(T) || type.IsSubclassOf(typeof(T));
        }

        public static T GetAttribute<T>(this Type type, bool inherit) where T : Attribute
        {
            return type.GetCustomAttributes(typeof(T), inherit).OfType<T>().FirstOrDefault();
        }

        public static T GetAttribute<T>(this Assembly assembly) where T : Attribute
        {
            return assembly.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
        }

        #endregion
    }
}
