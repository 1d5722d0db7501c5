using System.Diagnostics;

namespace Solratra
{
    /// <summary>
    /// Something that can be opened by the shell, such as a link or a file.
    /// </summary>
    public interface IActivatable
    {
        bool CanActivate { get; }

        ProcessStartInfo GetActivatableInfo();
    }

    public static class Activatable
    {
        /// <summary>
        /// Starts what the item points at; returns false when it can't be activated.
        /// </summary>
        public static bool Activate(IActivatable item)
        {
            if (item == null || !item.CanActivate) return false;
            Process.Start(item.GetActivatableInfo());
            return true;
        }
    }
}
