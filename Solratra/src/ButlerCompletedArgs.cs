using System;

namespace Solratra
{
    /// <summary>
    /// Event args to be passed when Butler completes every work item
    /// </summary>
    public sealed class ButlerCompletedArgs : EventArgs
    {
        /// <summary>
        /// Raised once when all work items are done, noting whether the run ended by cancellation.
        /// </summary>
        public ButlerCompletedArgs(bool cancelled)
        {
            Cancelled = cancelled;
        }

        public bool Cancelled { get; private set; }
    }
}
