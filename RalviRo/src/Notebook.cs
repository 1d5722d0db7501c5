/*
 * Keeps a collection of notes, shared properties and two format strings, and computes statistics
 * from the notes when they are read. Adding or removing notes clears the cached day span and
 * raises StatisticsHasChanged, and so does a Text change that bubbles up from a note. Listeners
 * then call RefreshStatistics, which raises PropertyChanged for each derived property so bound
 * views read them again. Only TotalDays is cached; every other statistic is computed again on each
 * read.
 */
using System;
using System.Linq;
using MelbeNix;
using Solratra;
using System.Collections.Specialized;

namespace RalviRo
{
    [ElementType(Description="A container for note-entities.")]
    public class Notebook : Entity
    {
        /// <summary>
        /// Starts with an empty delegate so it can be raised without a null check.
        /// </summary>
        public event EventHandler StatisticsHasChanged = delegate { };
        void OnStatisticsHasChanged() { StatisticsHasChanged(this, EventArgs.Empty); }

        PropsHandler m_propsHandler;
        readonly NodeDictionary<ContainerBase> m_commonProps;
        readonly NodeCollection<Note> m_notes;
        readonly StringContainer m_dateFormat;
        readonly StringContainer m_propsFormat;
        /// <summary>
        /// Cache for TotalDays; null means the next read computes it again.
        /// </summary>
        int? m_totalDays;

        public Notebook()
        {
            m_commonProps = new NodeDictionary<ContainerBase>();
            m_notes = new NodeCollection<Note>(1500);
            m_dateFormat = new StringContainer("g");
            m_propsFormat = new StringContainer("({0})");

            m_propsHandler = new PropsHandler(m_commonProps, m_notes);
            m_notes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(m_notes_CollectionChanged);
            // A change to either format string is sent through the tunnel path under its property
            // name, not as a statistics change.
            m_dateFormat.Dirty += (c, d) =>
                {
                    OnTunnelPropertyChanged(this, "DateFormat");
                };
            m_propsFormat.Dirty += (c, d) =>
                {
                    OnTunnelPropertyChanged(this, "PropsFormat");
                };

            Register("DateFormat", m_dateFormat, typeof(Notebook));
            Register("PropsFormat", m_propsFormat, typeof(Notebook));
            Register("CommonProps", m_commonProps, typeof(Notebook));
            Register("Notes", m_notes, typeof(Notebook));
        }

        void m_notes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes made while deserialising are skipped, so loading a notebook does not raise
            // one event per loaded note.
            if (!IsDeserialising)
            {
                m_totalDays = null;
                OnStatisticsHasChanged();
            }
        }

        /// <summary>
        /// Only a note's Text change affects statistics, and the TotalDays cache is kept because
        /// text does not change creation times; the base call still passes every change on.
        /// </summary>
        protected override void OnBubblePropertyChanged(Node node, string propertyName)
        {
            if ((node is Note) && (propertyName == "Text"))
            {
                OnStatisticsHasChanged();
            }
            base.OnBubblePropertyChanged(node, propertyName);
        }

        #region Public
            /// <summary>
            /// Does not clear the TotalDays cache; it only tells listeners to read the computed
            /// values again.
            /// </summary>
            public void RefreshStatistics()
            {
                OnPropertyChanged("TotalDays");
                OnPropertyChanged("NotesPerDay");
                OnPropertyChanged("WordsPerDay");
                OnPropertyChanged("CharsPerDay");
                OnPropertyChanged("LongestNote");
                OnPropertyChanged("NumberOfWords");
                OnPropertyChanged("NumberOfChars");
            }
        #endregion

        #region Properties
            public string DateFormat
            {
                get { return m_dateFormat.Value; }
                set { m_dateFormat.Value = value; }
            }

            public string PropsFormat
            {
                get { return m_propsFormat.Value; }
                set { m_propsFormat.Value = value; }
            }

            public NodeDictionary<ContainerBase> CommonProps
            {
                get { return m_commonProps; }
            }

            public NodeCollection<Note> Notes
            {
                get { return m_notes; }
            }

            public int NumberOfWords
            {
                // Every read enumerates the words of every note.
                get { return Notes.Sum(n => n.Words.Count()); }
            }

            public int NumberOfChars
            {
                get { return Notes.Sum(n => n.TextLength); }
            }

            public int LongestNote
            {
                get
                {
                    // An empty notebook returns 0 here, because Max throws on an empty sequence.
                    if (Notes.Count == 0)
                        return 0;
                    return Notes.Max(n => n.TextLength);
                }
            }

            /// <summary>
            /// Span from the oldest to the newest creation time, rounded up to whole days. Example:
            /// notes created Monday 09:00 and Tuesday 15:00 are 1.25 days apart, which gives 2. A
            /// single note counts as 1 day, but two notes with the same creation time give 0.
            /// </summary>
            public int TotalDays
            {
                get
                {
                    if (!m_totalDays.HasValue)
                    {
                        if (Notes.Count == 0)
                            m_totalDays = 0;
                        else if (Notes.Count == 1)
                            m_totalDays = 1;
                        else
                            m_totalDays = (int)Math.Ceiling((Notes.Max(n => n.Created) - Notes.Min(n => n.Created)).TotalDays);
                    }
                    return m_totalDays.Value;
                }
            }

            public double NotesPerDay
            {
                get
                {
                    // Covers the zero span of an empty notebook and of notes that share one
                    // creation time. Example: 30 notes over 4 days give 7.5.
                    if (TotalDays <= 0)
                        return 0;
                    return (double)Notes.Count / (double)TotalDays;
                }
            }

            public double CharsPerDay
            {
                get
                {
                    // Same zero-span guard as NotesPerDay; every read sums every note's length
                    // again.
                    if (TotalDays <= 0)
                        return 0;
                    return (double)NumberOfChars / (double)TotalDays;
                }
            }

            public double WordsPerDay
            {
                get
                {
                    if (TotalDays <= 0)
                        return 0;
                    return (double)NumberOfWords / (double)TotalDays;
                }
            }
        #endregion
    }
}
