/*
 * Wraps a signed byte count so that a size can be shown in kilobytes, megabytes or gigabytes using
 * 1024-based units, printed in the largest unit it reaches, combined with arithmetic and sorted.
 * Implicit conversions to and from long let it stand in for raw byte counts. The conversion to
 * long and the arithmetic operators treat a null weight as zero.
 */
using System;

namespace Solratra
{
    public class DataWeight : IComparable<DataWeight>, IComparable
    {
        public DataWeight(long bytes)
        {
            m_bytes = bytes;
        }

        public const long KILOBYTE_SIZE = 1024;
        public const long MEGABYTE_SIZE = 1024 * 1024;
        public const long GIGABYTE_SIZE = 1024 * 1024 * 1024;

        public static readonly DataWeight Kilobyte = new DataWeight(KILOBYTE_SIZE);
        public static readonly DataWeight Megabyte = new DataWeight(MEGABYTE_SIZE);
        public static readonly DataWeight Gigabyte = new DataWeight(GIGABYTE_SIZE);

        private long m_bytes;
        public long Bytes
        {
            get { return m_bytes; }
        }

        public double Kilobytes
        {
            get { return Bytes / (double)KILOBYTE_SIZE; }
        }

        public double Megabytes
        {
            get { return Bytes / (double)MEGABYTE_SIZE; }
        }

        public double Gigabytes
        {
            get { return Bytes / (double)GIGABYTE_SIZE; }
        }

        public string ToStringProperty
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Checks units from largest to smallest. For example, 1536 bytes is at least KILOBYTE_SIZE
        /// but below MEGABYTE_SIZE, so it prints 1536/1024 as "1.50 KBytes". Zero and negative
        /// counts fall through to plain "Bytes".
        /// </summary>
        public override string ToString()
        {
            if (Bytes >= GIGABYTE_SIZE)
            {
                return string.Format("{0:f2} GBytes", Gigabytes);
            }
            if (Bytes >= MEGABYTE_SIZE)
            {
                return string.Format("{0:f2} MBytes", Megabytes);
            }
            if (Bytes >= KILOBYTE_SIZE)
            {
                return string.Format("{0:f2} KBytes", Kilobytes);
            }
            return string.Format("{0} Bytes", Bytes);
        }

        public static implicit operator long(DataWeight weight)
        {
            // A null weight converts to 0 instead of throwing.
            if (weight == null) return 0;
            return weight.Bytes;
        }

        public static implicit operator DataWeight(long bytes)
        {
            return new DataWeight(bytes);
        }

        public static DataWeight operator +(DataWeight a, DataWeight b)
        {
            return new DataWeight((a != null ? a.Bytes : 0) + (b != null ? b.Bytes : 0));
        }

        public static DataWeight operator -(DataWeight a, DataWeight b)
        {
            return new DataWeight((a != null ? a.Bytes : 0) - (b != null ? b.Bytes : 0));
        }

        public static DataWeight operator *(int a, DataWeight b)
        {
            return new DataWeight(a * (b != null ? b.Bytes : 0));
        }

        /// <summary>
        /// The cast truncates toward zero, so 0.5 times a 3-byte weight gives 1 byte.
        /// </summary>
        public static DataWeight operator *(double a, DataWeight b)
        {
            return new DataWeight((long)(a * (b != null ? b.Bytes : 0)));
        }

        #region IComparable<DataWeight> Members

        /// <summary>
        /// Orders weights only by their raw byte counts.
        /// </summary>
        public int CompareTo(DataWeight other)
        {
            return Bytes.CompareTo(other.Bytes);
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Any argument that is not a DataWeight, including null, is reported as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is DataWeight)
            {
                return CompareTo((DataWeight)obj);
            }
            return 0;
        }

        #endregion
    }
}
