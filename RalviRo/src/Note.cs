using MelbeNix;
using System.Xml;
using System;

namespace RalviRo
{
    /// <summary>
    /// A composite entity holding properties and media.
    /// </summary>
    [ElementType]
    public class Note : Entity
    {
        public Note()
        {
            // Notebook, and both formatted strings, derive from the parent chain, so a new parent
            // must re-raise them.
            ParentChanged += (c, d) =>
            {
                // NOTE: We must dispatch changed events on defined Properties
                // since none of these have a value set!
                OnPropertyChanged("Notebook");
                OnPropertyChanged("CreatedToString");
                OnPropertyChanged("PropsToString");
            };

            // Any change inside Props alters the formatted output.
            m_props.Dirty += m_props_Dirty;
        }

        private void m_props_Dirty(object sender, EventArgs e)
        {
            OnPropertyChanged("PropsToString");
        }

        /// <summary>
        /// Write custom attributes (Props)
        /// </summary>
        /// <param name="writer"></param>
        protected override void WriteCustomXmlAttributes(XmlWriter writer)
        {
            base.WriteCustomXmlAttributes(writer);

            // NOTE: Directly writing to a writer can be circumvented by other serializers such as JSON (Props is a Dictionary not a single value)
            if (!string.IsNullOrEmpty(PropsToString))
                writer.WriteAttributeString("Props", Element.Namespace, PropsToString);
        }

        /// <summary>
        /// Format changes on the owning notebook are consumed here and not passed to the base
        /// handler; all other changes fall through.
        /// </summary>
        protected override void OnTunnelPropertyChanged(Node node, string propertyName)
        {
            bool handled = false;
            // DateFormat or PropsFormat in notebook has changed
            if(node == Notebook)
            {
                if(propertyName == "DateFormat")
                {
                    OnPropertyChanged("CreatedToString");
                    handled = true;
                }
                else if(propertyName == "PropsFormat")
                {
                    OnPropertyChanged("PropsToString");
                    handled = true;
                }
            }

            if (!handled)
                base.OnTunnelPropertyChanged(node, propertyName);
        }
        
        /// <summary>
        /// Gets the formatted Created, by using the DateFormat in the notebook
        /// </summary>
        /// <returns>the formatted Created string</returns>
        public string CreatedToString
        {
            get
            {
                // NOTE: We depend on an underlaying  notebook and a formatting
                if (Notebook == null || string.IsNullOrEmpty(Notebook.DateFormat))
                    return string.Empty;

                // Trim removes padding a custom format may leave at either end.
                return Created.ToString(Notebook.DateFormat).Trim();
            }
        }

        /// <summary>
        /// Gets the formatted Props, by using the PropsFormat in the notebook
        /// </summary>
        /// <returns>The formatted Props. Empty if there is no Notebook or no format provided</returns>
        public string PropsToString
        {
            get
            {
                // NOTE: We depend on an underlaying  notebook and a formatting
                if (Notebook == null || string.IsNullOrEmpty(Notebook.PropsFormat))
                    return string.Empty;

                return PropsHandler.FormatProps(this, Notebook.PropsFormat);
            }
        }

        /// <summary>
        /// Gets the parent as a notebook.
        /// </summary>
        public Notebook Notebook
        {
            // Null when the nearest ancestor entity is not a Notebook, even if a Notebook sits
            // further up.
            get { return ParentEntity as Notebook; }
        }


    }
}
