using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing Int32 values.
    /// </summary>
    [ElementType(Name = "Integer", ElementName = "Int32")]
    public sealed class Int32Container : Container<int?>
    {
        #region Fields
        private int m_minValue;
        private int m_maxValue;
        private bool m_allowNull;

        #endregion

        #region Construction

        /// <summary>
        /// Constructs a new instance, nullable, without range informaton.
        /// </summary>
        public Int32Container()
            : this(null)
        {
        }

        /// <summary>
        /// Constructs a new instance, with specified value, without range information.
        /// </summary>
        public Int32Container(int? value)
            : this(Int32.MinValue, Int32.MaxValue, true, value)
        {
        }

        /// <summary>
        /// Constructs a new instance, nullable or not, with or without range information.
        /// If maximum is not greater than minimum, minimum is used as maximum.
        /// </summary>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public Int32Container(int minValue, int maxValue, bool allowNull, int? value)
            : base(StaticConverters.NullableInt32, Coerce)
        {
            m_minValue = minValue;
            // A maximum that is not above the minimum collapses the range to the minimum: (10, 5)
            // keeps only 10.
            m_maxValue = maxValue > minValue ? maxValue : minValue;
            m_allowNull = allowNull;

            // coerce
            UpdateValue(value);
        }

        static int? Coerce(Container<int?> container, int? oldValue, int? newValue)
        {
            var self = container as Int32Container;

            // When null is not allowed, null becomes the minimum, so with the default range it
            // would become Int32.MinValue.
            if (!newValue.HasValue) {

                if (!self.m_allowNull) {

                    return self.m_minValue;
                }
                else {
                    return null;
                }
            }

            // Values outside the range are clamped to the nearest bound, not rejected: with range
            // 0–100, 150 becomes 100.
            if (newValue < self.m_minValue && newValue.HasValue) {

                return self.m_minValue;
            }

            if (newValue > self.m_maxValue && newValue.HasValue) {

                return self.m_maxValue;
            }

            return newValue;
        }
        #endregion

        /// <summary>
        /// Implicit conversion from nullable integer.
        /// </summary>
        public static implicit operator Int32Container(int? value)
        {
            return new Int32Container(value);
        }

        public static explicit operator int?(Int32Container node)
        {
            return node.Value;
        }
    }
}
