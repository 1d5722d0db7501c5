using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing Double values.
    /// </summary>
    [ElementType(Name = "Double", ElementName = "Double")]
    public sealed class DoubleContainer : Container<double?>
    {
        private double m_minValue = double.MinValue;
        private double m_maxValue = double.MaxValue;
        private bool m_allowNull = true;


        #region Construction

        /// <summary>
        /// Constructs a new instance, nullable, without range informaton.
        /// </summary>
        public DoubleContainer()
            : this(null)
        {
        }

        /// <summary>
        /// Constructs a new instance, with specified value, without range information.
        /// </summary>
        public DoubleContainer(double? value)
            : this(double.MinValue, double.MaxValue, true, value)
        {
        }

        /// <summary>
        /// Constructs a new instance, nullable or not, with or without range information.
        /// </summary>
        /// <param name="minimum">The minimum value.</param>
        /// <param name="maximum">The maximum value.</param>
        public DoubleContainer(double minimum, double maximum, bool allowNull, double? value)
            : base(StaticConverters.NullableDouble, Coerce)
        {
            // Unlike Int32Container, the bounds are not reordered, so with minimum above maximum
            // every non-null value ends up at one of the two bounds.
            m_minValue = minimum;
            m_maxValue = maximum;
            m_allowNull = allowNull;

            // coerce
            UpdateValue(value);
        }

        static double? Coerce(Container<double?> c, double? oldValue, double? newValue)
        {
            var self = c as DoubleContainer;

            // When null is not allowed, null becomes the minimum, which with the default range is
            // double.MinValue.
            if (!newValue.HasValue) {

                if (!self.m_allowNull) {

                    return self.m_minValue;
                }
                else {
                    return null;
                }
            }

            // NaN fails both comparisons and is stored unchanged. Other values are clamped: with
            // range 0–1, 2.5 becomes 1.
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
        /// Implicit conversion from nullable double.
        /// </summary>
        public static implicit operator DoubleContainer(double? value)
        {
            return new DoubleContainer(value);
        }

        public static explicit operator double?(DoubleContainer node)
        {
            return node.Value;
        }
    }
}
