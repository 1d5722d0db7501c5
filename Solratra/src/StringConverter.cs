using System;
using System.ComponentModel;
using System.Globalization;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Security;

namespace Solratra
{
    /// <summary>
    /// Untyped access to a string converter.
    /// </summary>
    public interface IStringConverter
    {
        string ConvertToString(object value);
        object ConvertFromString(string value);
    }

    /// <summary>
    /// Converts values of type T to and from text. The Try forms give null or default instead of
    /// throwing.
    /// </summary>
    public abstract class StringConverter<T> : IStringConverter
    {
        public abstract string ConvertToString(T value);
        public abstract T ConvertFromString(string value);

        public string TryConvertToString(T value)
        {
            try
            {
                return ConvertToString(value);
            }
            catch
            {
                return null;
            }
        }

        public T TryConvertFromString(string value)
        {
            try
            {
                return ConvertFromString(value);
            }
            catch
            {
                return default(T);
            }
        }

        string IStringConverter.ConvertToString(object value)
        {
            return ConvertToString((T)value);
        }

        object IStringConverter.ConvertFromString(string value)
        {
            return ConvertFromString(value);
        }
    }

    /// <summary>
    /// Uses a TypeConverter for the text form, always in the invariant culture.
    /// </summary>
    public class StringTypeConverter<T> : StringConverter<T>
    {
        private TypeConverter m_converter;

        public StringTypeConverter(TypeConverter converter)
        {
            m_converter = converter;
        }

        public override string ConvertToString(T value)
        {
            return m_converter.ConvertToString(null, CultureInfo.InvariantCulture, value);
        }

        public override T ConvertFromString(string value)
        {
            return (T)m_converter.ConvertFromString(null, CultureInfo.InvariantCulture, value);
        }
    }

    /// <summary>
    /// Writes null as null and reads null or empty text as null; other values go through the
    /// inner converter.
    /// </summary>
    public class NullableConverter<T> : StringConverter<T?> where T : struct
    {
        private StringConverter<T> m_converter;

        public NullableConverter(StringConverter<T> converter)
        {
            m_converter = converter;
        }

        public override string ConvertToString(T? value)
        {
            if (!value.HasValue) return null;
            return m_converter.ConvertToString(value.Value);
        }

        public override T? ConvertFromString(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            return m_converter.ConvertFromString(value);
        }
    }

    /// <summary>
    /// Converts enum values by name; flags combine as "A, B".
    /// </summary>
    public class EnumConverter<T> : StringConverter<T> where T : struct, IConvertible
    {
        public override string ConvertToString(T value)
        {
            return value.ToString();
        }

        public override T ConvertFromString(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }

    /// <summary>
    /// Converts byte arrays to text in the given format (lowercase hex).
    /// </summary>
    public class ByteArrayConverter : StringConverter<byte[]>
    {
        public enum Format
        {
            Hex
        }

        public ByteArrayConverter(Format format)
        {
        }

        public override string ConvertToString(byte[] value)
        {
            if (value == null) return null;
            return Common.ToHex(value);
        }

        public override byte[] ConvertFromString(string value)
        {
            if (value == null) return null;
            if (value.Length % 2 != 0) throw new FormatException("Hex text must have an even length.");

            byte[] data = new byte[value.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = byte.Parse(value.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return data;
        }
    }

    /// <summary>
    /// Keeps a string scrambled in its text form.
    /// </summary>
    public class ScrambledStringConverter : StringConverter<string>
    {
        public override string ConvertToString(string value)
        {
            return Common.Scramble(value);
        }

        public override string ConvertFromString(string value)
        {
            return Common.Unscramble(value);
        }
    }

    /// <summary>
    /// Converts mail addresses, optionally scrambled in their text form.
    /// </summary>
    public class MailAddressConverter : StringConverter<MailAddress>
    {
        private bool m_scrambled;

        public MailAddressConverter(bool scrambled)
        {
            m_scrambled = scrambled;
        }

        public override string ConvertToString(MailAddress value)
        {
            if (value == null) return null;
            return m_scrambled ? Common.Scramble(value.ToString()) : value.ToString();
        }

        public override MailAddress ConvertFromString(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            return new MailAddress(m_scrambled ? Common.Unscramble(value) : value);
        }
    }

    /// <summary>
    /// Keeps a secure string scrambled in its text form.
    /// </summary>
    public class SecureStringConverter : StringConverter<SecureString>
    {
        public override string ConvertToString(SecureString value)
        {
            if (value == null) return null;

            IntPtr ptr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Common.Scramble(Marshal.PtrToStringBSTR(ptr));
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        public override SecureString ConvertFromString(string value)
        {
            if (value == null) return null;

            var secure = new SecureString();
            foreach (char c in Common.Unscramble(value)) secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }
}
