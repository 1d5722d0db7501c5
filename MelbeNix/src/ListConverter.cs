/*
 * Converts an ObservableCollection<T> to and from comma-separated text, using a converter for each
 * item.
 */
using Solratra;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelbeNix
{
    public class ListConverter<T> : StringConverter<ObservableCollection<T>>{
        private StringConverter<T> m_converter;

        public ListConverter(StringConverter<T> converter)
        {
            m_converter = converter;
        }

        public override string ConvertToString(ObservableCollection<T> value)
        {
            // Null gives null. Each item's text is trimmed and then joined with ", ", so ints 1, 2
            // and 3 become "1, 2, 3".
            if (value == null) { return null; }

            //Fix blanksapces
            return String.Join(", " , value.Select(v => m_converter.ConvertToString(v).Trim()).ToArray()); 
        }

        public override ObservableCollection<T> ConvertFromString(string value)
        {
            // Null or empty text gives null, not an empty collection.
            if (String.IsNullOrEmpty(value)) { return null; }

            //Fix blanksapces
            string[] items = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            ObservableCollection<T> result = new ObservableCollection<T>();

            foreach (string s in items) 
            {
                if (!String.IsNullOrEmpty(s.Trim()))
                {
                    // Items whose conversion throws are dropped, so "1, x, 3" with an int
                    // converter gives 1 and 3.
                    try { result.Add(m_converter.ConvertFromString(s.Trim())); }
                    catch { }
                }
            }

            return result;

        }
    }
}
