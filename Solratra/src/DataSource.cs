using System;
using System.IO;
using System.Threading;

namespace Solratra
{
    /// <summary>
    /// Turns a value into bytes and back.
    /// </summary>
    public interface IDataSerializer<T>
    {
        byte[] ToByteArray(T item);
        T FromByteArray(byte[] data);
    }

    /// <summary>
    /// Keeps one content object in a stream: Load reads it, Save writes it over the stream, and
    /// with AutoSave a dirty content is saved once AutoSaveInterval milliseconds have passed.
    /// </summary>
    public abstract class DataSource<T> : Notifier where T : class
    {
        private readonly object m_lock = new object();
        private SynchronizationContext m_context;
        private Stream m_stream;
        private T m_content;
        private Timer m_timer;

        protected DataSource(Stream stream)
        {
            m_stream = stream;
        }

        public event EventHandler ContentDirty;

        public abstract bool AutoSave { get; set; }
        public abstract int AutoSaveInterval { get; set; }
        public abstract byte[] EncryptionKey { get; set; }

        protected abstract IDataSerializer<T> Serializer { get; }

        /// <summary>
        /// The bytes last read from or written to the stream.
        /// </summary>
        public byte[] Cache { get; private set; }

        public bool IsContentDirty { get; private set; }

        /// <summary>
        /// Setting new content marks the source dirty.
        /// </summary>
        public T Content
        {
            get { return m_content; }
            set
            {
                SetContent(value);
                OnContentDirty();
            }
        }

        private void SetContent(T value)
        {
            var old = m_content as INotifyDirty;
            if (old != null) old.Dirty -= Content_Dirty;

            SetPropertyValue(ref m_content, value, "Content", true);

            var notifying = m_content as INotifyDirty;
            if (notifying != null) notifying.Dirty += Content_Dirty;
        }

        private void Content_Dirty(object sender, EventArgs e)
        {
            OnContentDirty();
        }

        protected virtual void OnContentDirty()
        {
            IsContentDirty = true;

            var handler = ContentDirty;
            if (handler != null) handler(this, EventArgs.Empty);

            if (AutoSave)
            {
                lock (m_lock)
                {
                    if (m_timer == null)
                    {
                        // The save goes back to the thread that dirtied the content, when it has
                        // a context (the UI thread does).
                        m_context = SynchronizationContext.Current;
                        m_timer = new Timer(OnAutoSave, null, AutoSaveInterval, Timeout.Infinite);
                    }
                }
            }
        }

        private void OnAutoSave(object state)
        {
            SynchronizationContext context;
            lock (m_lock)
            {
                m_timer.Dispose();
                m_timer = null;
                context = m_context;
            }

            if (context != null)
                context.Post(s => SaveIfDirty(), null);
            else
                SaveIfDirty();
        }

        /// <summary>
        /// Reads the stream; content that can't be read is null.
        /// </summary>
        public void Load()
        {
            lock (m_lock)
            {
                m_stream.Seek(0, SeekOrigin.Begin);
                Cache = Common.ReadAllBytes(m_stream);

                T content;
                try
                {
                    content = Serializer.FromByteArray(Cache);
                }
                catch
                {
                    content = null;
                }
                SetContent(content);
                IsContentDirty = false;
            }
        }

        /// <summary>
        /// Writes the content over whatever the stream held.
        /// </summary>
        public void Save()
        {
            lock (m_lock)
            {
                byte[] data = Serializer.ToByteArray(m_content) ?? new byte[0];
                m_stream.Seek(0, SeekOrigin.Begin);
                m_stream.SetLength(0);
                Common.Write(m_stream, data);
                m_stream.Flush();
                Cache = data;
                IsContentDirty = false;
            }
        }

        public void SaveIfDirty()
        {
            if (IsContentDirty) Save();
        }

        /// <summary>
        /// Saves a dirty content and closes the stream.
        /// </summary>
        public void Close()
        {
            SaveIfDirty();
            lock (m_lock)
            {
                if (m_timer != null) m_timer.Dispose();
                m_timer = null;
                m_stream.Close();
            }
        }
    }
}
