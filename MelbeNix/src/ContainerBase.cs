/*
 * Non-generic face of Container<T>, so trees can read, write and copy values as object or text
 * without knowing T.
 */
using Solratra;
using System;

namespace MelbeNix
{
    public abstract class ContainerBase : Node
    {
        public abstract string ValueString { get; set; }
        public abstract string ValueStringWithExceptions { get; set; }
        public abstract Type TypeOfContent { get; }

        public abstract object GetValue();
        public abstract object GetValue(Object def);

        public abstract bool SetValue(object value);

        public abstract IStringConverter GetConverter();

        #region Methods
        /// <summary>
        /// Value types are copied directly; other types and null go through their text form, which
        /// yields a separate instance.
        /// </summary>
        public override void Import(Node node)
        {
            var container = node as ContainerBase;
            if (container != null)
            {
                // An int source is copied as a boxed value through SetValue, which returns false
                // if this container holds another type. A null value, or a reference type such as
                // string, goes through the ValueString setter, which parses the source's text.
                if (container.TypeOfContent.EqualsOrSubclassOf<ValueType>() && container.GetValue() != null)
                {
                    SetValue(container.GetValue());
                }
                else
                {
                    ValueString = container.ValueString;
                }
            }
        }
        #endregion
    }
}
