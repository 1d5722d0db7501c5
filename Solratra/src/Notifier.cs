using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Solratra
{
    /// <summary>
    /// Something that reports when its content changes and can batch those reports in an update.
    /// </summary>
    public interface INotifyDirty
    {
        event EventHandler Dirty;

        void BeginUpdate();
        void EndUpdate();
    }

    /// <summary>
    /// Carries the value before and after a change.
    /// </summary>
    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public PropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }

    /// <summary>
    /// Base for objects that raise PropertyChanged and Dirty. Between BeginUpdate and the
    /// outermost EndUpdate dirt is held and raised once, unless the update ends suppressing it.
    /// </summary>
    public abstract class Notifier : INotifyPropertyChanged, INotifyDirty
    {
        private int m_updateDepth;
        private bool m_dirtyHeld;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler Dirty;

        public bool IsUpdating
        {
            get { return m_updateDepth > 0; }
        }

        public void BeginUpdate()
        {
            m_updateDepth++;
        }

        public void EndUpdate()
        {
            EndUpdate(false);
        }

        /// <summary>
        /// Only the outermost call raises the held dirt; suppressing drops it.
        /// </summary>
        public virtual void EndUpdate(bool suppressDirty)
        {
            if (m_updateDepth == 0) return;
            if (--m_updateDepth > 0) return;

            bool held = m_dirtyHeld;
            m_dirtyHeld = false;
            if (held && !suppressDirty)
                OnDirty();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises Dirty, or holds it while an update is running.
        /// </summary>
        protected virtual void OnDirty()
        {
            if (IsUpdating)
            {
                m_dirtyHeld = true;
                return;
            }

            var handler = Dirty;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stores the value and reports the change; returns false when the value is the same.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T field, T value, [CallerMemberName] string name = null, bool suppressDirty = false)
        {
            if (Equals(field, value)) return false;

            field = value;
            OnPropertyChanged(name);
            if (!suppressDirty) OnDirty();
            return true;
        }
    }
}
