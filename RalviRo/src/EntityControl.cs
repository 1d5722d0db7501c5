/*
 * Base user control for entity editors; FirstOpen is an overridable no-op hook.
 */
using System.Windows.Controls;

namespace RalviRo
{
    public class EntityControl : UserControl
    {
        public virtual void FirstOpen() { }
    }
}
