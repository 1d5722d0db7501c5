using System;
using System.Collections.Generic;
using System.Threading;

namespace Solratra
{
    /// <summary>
    /// A unit of work; its outcome is given back through the task's completed handler.
    /// </summary>
    public delegate void TaskDelegate(object argument);

    /// <summary>
    /// Runs queued tasks one after another on a worker thread. The completed and failed handlers
    /// and the Completed event run on the thread that queued the work, when it has a
    /// synchronization context (the UI thread does).
    /// </summary>
    public sealed class Butler
    {
        private static readonly Butler instance = new Butler();
        private readonly Queue<ButlerTask> m_tasks = new Queue<ButlerTask>();
        private SynchronizationContext m_context;
        private bool m_cancelled;

        private Butler() { }

        public static Butler Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Raised once when the queue has run empty.
        /// </summary>
        public event EventHandler<ButlerCompletedArgs> Completed;

        public bool IsBusy { get; private set; }

        public void Enqueue(ButlerTask task)
        {
            lock (m_tasks)
            {
                m_tasks.Enqueue(task);
                if (IsBusy) return;

                IsBusy = true;
                m_cancelled = false;
                m_context = SynchronizationContext.Current;
            }
            new Thread(Work) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Drops the tasks not yet started; the running one finishes.
        /// </summary>
        public void Cancel()
        {
            lock (m_tasks)
            {
                m_cancelled = m_tasks.Count > 0;
                m_tasks.Clear();
            }
        }

        private void Work()
        {
            while (true)
            {
                ButlerTask task;
                lock (m_tasks)
                {
                    if (m_tasks.Count == 0)
                    {
                        IsBusy = false;
                        bool cancelled = m_cancelled;
                        Post(() =>
                        {
                            var handler = Completed;
                            if (handler != null) handler(this, new ButlerCompletedArgs(cancelled));
                        });
                        return;
                    }
                    task = m_tasks.Dequeue();
                }

                try
                {
                    if (task.WorkEventHandler != null) task.WorkEventHandler(task.Argument);
                    if (task.WorkCompletedEventHandler != null)
                        Post(() => task.WorkCompletedEventHandler(new TaskResult(false, null)));
                }
                catch (Exception error)
                {
                    if (task.WorkFailedEventHandler != null)
                        Post(() => task.WorkFailedEventHandler(error));
                }
            }
        }

        private void Post(Action action)
        {
            if (m_context != null)
                m_context.Post(s => action(), null);
            else
                action();
        }
    }
}
