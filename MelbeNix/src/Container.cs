/*
 * Holds one typed value as a node and converts it to and from text with the StringConverter<T> it
 * is given. Every write to Value first passes through the optional coerce function.
 * SetPropertyValue then decides whether the value changed. Only on a change are ValueChanged and
 * the notifications for ValueString and IsNotNull raised. The text form has two paths: ValueString
 * uses the converter's Try methods, and ValueStringWithExceptions uses the throwing ones. In XML
 * the value is written as plain text, so it can appear as an attribute value or as element
 * content, and ReadXml accepts either.
 */
using Solratra;
using System.Xml;

namespace MelbeNix
{
    public class Container<T> : ContainerBase
    {
        #region Fields

        private System.EventHandler<PropertyChangedEventArgs<T>> m_valueChanged;
        private StringConverter<T> m_converter;
        private T m_value;

        #endregion

        #region Constructors
        public Container(StringConverter<T> converter) : this(converter, default(T)) { }

        /// <summary>
        /// The chained constructor runs first, so the converter is set and the Node check has
        /// passed before UpdateValue assigns the initial value. No coerce function is set on this
        /// path.
        /// </summary>
        public Container(StringConverter<T> converter, T value) : this(converter, null)
        {
            this.UpdateValue(value);
        }

        public Container(StringConverter<T> converter, System.Func<Container<T>, T, T, T> coerceFunction)
        {
            // Node-derived content is rejected, so a container's value is never itself a node.
            if (typeof(T).EqualsOrSubclassOf<Node>())
            {
                throw new System.Exception("Parameter T cannot inherit from Node!");
            }
            m_converter = converter;
            CoerceFunction = coerceFunction;
        }

        public event System.EventHandler<PropertyChangedEventArgs<T>> ValueChanged
        {
            add { m_valueChanged += value; }
            remove { m_valueChanged -= value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Brackets the assignment in BeginUpdate and EndUpdate(true). The direct Value setter,
        /// which SetValue, the string properties and ReadXml use, does not do this.
        /// </summary>
        public void UpdateValue(T value)
        {
            BeginUpdate();
            this.Value = value;
            EndUpdate(true);
        }

        private System.Func<Container<T>, T, T, T> CoerceFunction
        {
            get;
            set;
        }
        public override object GetValue()
        {
            return this.Value;
        }
        /// <summary>
        /// For a non-nullable value type such as int, Value is never null, so def is never
        /// returned; an unset int container gives 0.
        /// </summary>
        public override object GetValue(object def)
        {
            if (this.Value == null) return def;
            return this.Value;
        }


        /// <summary>
        /// A null argument or an object of another type fails the is T test, so it returns false
        /// and leaves the value untouched.
        /// </summary>
        public override bool SetValue(object value)
        {
            if (value is T)
            {
                this.Value = (T)value;
                return true;
            }
            return false;
        }

        public override IStringConverter GetConverter()
        {
            return m_converter;
        }

        #endregion

        #region Properties

        public T Value
        {
            get { return m_value; }
            set
            {
                // oldValue is taken before coercion. If a coerce function clamps to the range 0 to
                // 10, a write of 15 stores 10, and ValueChanged handlers see the previous value
                // paired with 10.
                T oldValue = m_value;
                T valueT = value;

                if (CoerceFunction != null)
                {
                    valueT = CoerceFunction(this, oldValue, valueT);
                }

                if (base.SetPropertyValue(ref m_value, valueT))
                {
                    OnValueChanged(oldValue);
                    OnPropertyChanged("ValueString");
                    OnPropertyChanged("IsNotNull");
                }
            }
        }

        protected virtual void OnValueChanged(T oldValue)
        {
            if (m_valueChanged != null)
            {
                m_valueChanged(this, new PropertyChangedEventArgs<T>(oldValue, m_value));
            }
        }

        /// <summary>
        /// The same as ValueString, except that conversion errors propagate to the caller.
        /// </summary>
        public override string ValueStringWithExceptions
        {
            get { return m_converter.ConvertToString(Value); }
            set { this.Value = m_converter.ConvertFromString(value); }
        }

        public override string ValueString
        {
            get { return m_converter.TryConvertToString(Value); }
            set { this.Value = m_converter.TryConvertFromString(value); }
        }

        public override System.Type TypeOfContent
        {
            get { return typeof(T); }
        }

        public bool IsNotNull
        {
            get { return Value != null; }
        }
        #endregion

        #region Methods

        public override string ToString()
        {
            return ValueString;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Allows NodeTree to write this container as an attribute, which works because WriteXml
        /// emits only text.
        /// </summary>
        public override bool CanSerializeAsAttribute
        {
            get { return true; }
        }

        public override bool HasAnythingToSerialize
        {
            // Judged by the text form, so a value whose TryConvertToString gives null is left out
            // by NodeTree.WriteXml.
            get
            {
                return this.ValueString != null;
            }
        }

        protected sealed override void ReadXml(System.Xml.XmlReader reader)
        {
            string value = null;

            // When positioned on an attribute, its value is read directly. A non-empty element
            // contributes its text content. An empty element leaves value null, so the stored
            // value is not changed.
            if (reader.NodeType == XmlNodeType.Attribute)
            {
                value = reader.Value;
            }
            else if (!reader.IsEmptyElement)
            {
                value = reader.ReadString();
            }

            // A conversion that throws is swallowed, and the previous value stays in place.
            try
            {
                if (value != null)
                {
                    this.Value = m_converter.ConvertFromString(value);
                }
            }
            catch
            {
            }
        }

        protected sealed override void WriteXml(System.Xml.XmlWriter writer)
        {
            if (m_value != null)
            {
                string data = ValueString;

                if (data != null)
                {
                    // NUL characters go through ReplaceAll before writing, because XmlWriter
                    // rejects them under default settings.
                    data = data.ReplaceAll("\0", "?");
                    writer.WriteString(data);
                }
            }
        }

        #endregion
    }
}
