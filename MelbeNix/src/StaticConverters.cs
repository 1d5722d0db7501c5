using System;
using System.Globalization;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// One shared converter per value type the containers hold. Values are written in the
    /// invariant culture, so a file reads back the same on any machine.
    /// </summary>
    public static class StaticConverters
    {
        private static readonly IFormatProvider Invariant = System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>
        /// Identity in both directions, so null passes through unchanged.
        /// </summary>
        public static readonly StringConverter<string> String = new Converter<string>(v => v, s => s);
        public static readonly StringConverter<DateTime> DateTime = new Converter<DateTime>(
            v => v.ToString("o", Invariant),
            s => System.DateTime.Parse(s, Invariant, DateTimeStyles.RoundtripKind));
        public static readonly StringConverter<int> Int32 = new Converter<int>(
            v => v.ToString(Invariant), s => int.Parse(s, Invariant));
        /// <summary>
        /// Written in the default hyphenated form; Guid.Parse accepts it along with the other
        /// standard forms.
        /// </summary>
        public static readonly StringConverter<Guid> Guid = new Converter<Guid>(v => v.ToString(), s => System.Guid.Parse(s));
        public static readonly StringConverter<Uri> Uri = new Converter<Uri>(
            v => v == null ? null : v.OriginalString, s => s == null ? null : new Uri(s, UriKind.RelativeOrAbsolute));
        public static readonly StringConverter<Type> Type = new Converter<Type>(
            v => v == null ? null : v.AssemblyQualifiedName, s => s == null ? null : System.Type.GetType(s, true));
        public static readonly StringConverter<CultureInfo> CultureInfo = new Converter<CultureInfo>(
            v => v == null ? null : v.Name, s => s == null ? null : new CultureInfo(s));
        public static readonly StringConverter<RegionInfo> RegionInfo = new Converter<RegionInfo>(
            v => v == null ? null : v.Name, s => s == null ? null : new RegionInfo(s));
        /// <summary>
        /// Items are joined by line breaks, which the XML writer keeps as character references.
        /// </summary>
        public static readonly StringConverter<string[]> StringArray = new Converter<string[]>(
            v => v == null ? null : string.Join("\n", v), s => s == null ? null : s.Split('\n'));
        public static readonly StringConverter<DataWeight> DataWeight = new Converter<DataWeight>(
            v => v == null ? null : v.Bytes.ToString(Invariant),
            s => string.IsNullOrEmpty(s) ? null : new DataWeight(long.Parse(s, Invariant)));
        public static readonly StringConverter<Date> Date = new Converter<Date>(
            v => v == null ? null : v.ToString(), s => string.IsNullOrEmpty(s) ? null : Solratra.Date.Parse(s));

        public static readonly StringConverter<DateTime?> NullableDateTime = new NullableConverter<DateTime>(DateTime);
        public static readonly StringConverter<int?> NullableInt32 = new NullableConverter<int>(Int32);
        /// <summary>
        /// The Func signature selects the Parse(string, IFormatProvider) overload of each numeric
        /// type.
        /// </summary>
        public static readonly StringConverter<long?> NullableInt64 = Nullable(long.Parse);
        public static readonly StringConverter<uint?> NullableUInt32 = Nullable(uint.Parse);
        public static readonly StringConverter<ulong?> NullableUInt64 = Nullable(ulong.Parse);
        /// <summary>
        /// The "R" round-trip format makes a double read back as the identical value.
        /// </summary>
        public static readonly StringConverter<double?> NullableDouble = Nullable(double.Parse, "R");
        public static readonly StringConverter<decimal?> NullableDecimal = Nullable(decimal.Parse);
        public static readonly StringConverter<bool?> NullableBoolean = new NullableConverter<bool>(
            new Converter<bool>(v => v.ToString(), s => bool.Parse(s)));
        public static readonly StringConverter<Guid?> NullableGuid = new NullableConverter<Guid>(Guid);
        public static readonly StringConverter<TimeSpan?> NullableTimeSpan = new NullableConverter<TimeSpan>(
            new Converter<TimeSpan>(v => v.ToString("c"), s => TimeSpan.Parse(s, Invariant)));

        /// <summary>
        /// A null format gives the general "G" format for these types.
        /// </summary>
        private static NullableConverter<T> Nullable<T>(Func<string, IFormatProvider, T> parse, string format = null)
            where T : struct, IFormattable
        {
            return new NullableConverter<T>(new Converter<T>(
                v => v.ToString(format, Invariant),
                s => parse(s, Invariant)));
        }

        /// <summary>
        /// A converter made of two functions.
        /// </summary>
        private sealed class Converter<T> : StringConverter<T>
        {
            private readonly Func<T, string> m_toString;
            private readonly Func<string, T> m_fromString;

            public Converter(Func<T, string> toString, Func<string, T> fromString)
            {
                m_toString = toString;
                m_fromString = fromString;
            }

            public override string ConvertToString(T value) { return m_toString(value); }
            public override T ConvertFromString(string value) { return m_fromString(value); }
        }
    }
}
