using System;

namespace Solratra
{
    /// <summary>
    /// Holds one unit of work together with its argument and the callbacks for success and failure;
    /// every member is set once in the constructor.
    /// </summary>
    public class ButlerTask
    {
        public ButlerTask(TaskDelegate workEventHandler, object arg, Action<TaskResult> workCompletedEventHandler, Action<Exception> workFailedEventHandler)
        {
            // No argument is checked here, so any of the handlers or the argument may be null.
            Argument = arg;
            WorkEventHandler = workEventHandler;
            WorkCompletedEventHandler = workCompletedEventHandler;
            WorkFailedEventHandler = workFailedEventHandler;
        }

        public object Argument { get; private set; }

        public TaskDelegate WorkEventHandler { get; private set; }

        /// <summary>
        /// Called for firing back result and to "complete" a task since tasks are void methods.
        /// 
        /// The method corresponding to this event handler will be called on the main thread, so it's possible for controls to be accessed.
        /// </summary>
        public Action<TaskResult> WorkCompletedEventHandler { get; private set; }

        /// <summary>
        /// Delegate invoked on failed work
        /// </summary>
        public Action<Exception> WorkFailedEventHandler { get; private set; }

        /// <summary>
        /// Shows the argument's text so a task can be listed by what it works on; a null argument
        /// prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            if (Argument == null) return string.Empty;
            return Argument.ToString();
        }
    }


    /// <summary>
    /// Carries the outcome of one task; Result may be null, which prints as an empty string.
    /// </summary>
    public sealed class TaskResult
    {
        public TaskResult(bool cancelled, object result)
        {
            Cancelled = cancelled;
            Result = result;
        }

        /// <summary>
        /// Did the task work get cancelled
        /// </summary>
        public bool Cancelled { get; private set; }

        /// <summary>
        /// Result of the work
        /// </summary>
        public object Result { get; private set; }

        public override string ToString()
        {
            if (Result == null) return string.Empty;
            return Result.ToString();
        }


    }
}
