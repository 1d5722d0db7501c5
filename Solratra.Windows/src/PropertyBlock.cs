using System.Windows.Controls;

namespace Solratra
{
    /// <summary>
    /// A block of a property form: an optional header over the control that edits the property.
    /// </summary>
    public class PropertyBlock : HeaderedContentControl
    {
    }
}
