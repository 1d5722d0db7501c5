/*
 * Wraps a WPF StrokeCollection as a node container that gives each stroke passing through its
 * change handler an id and a UTC timestamp, both stored as property data, and indexes the strokes
 * by id. When the whole collection is replaced, the handlers move to the new collection and its
 * strokes. After that, adding or removing strokes updates the index, and editing a stroke's points
 * or drawing attributes renews its timestamp. Each such change marks the container dirty, and
 * collection changes are also passed on through StrokesChanged. Coerce scales down incoming
 * collections that exceed the size limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using Solratra;
using MelbeNix;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace RalviRo
{
    [ElementType(Name = "StrokeCollection", ElementName = "StrokeCollection")]
    public class StrokeCollectionContainer : Container<StrokeCollection>
    {
        /// <summary>
        /// Property-data keys: the id is stored as a char array and the timestamp as a DateTime.
        /// </summary>
        public static Guid StrokeId = new Guid("618cb4ea-55ac-444a-bbe7-aa24f929787c");
        public static Guid StrokeTimestamp = new Guid("86d602ce-3c3a-402c-8478-7675f6e237e1");

        /// <summary>
        /// Maps id to stroke; Value_StrokesChanged keeps it in step with the current collection.
        /// </summary>
        private Dictionary<string, Stroke> m_strokes = new Dictionary<string, Stroke>();

        public event StrokeCollectionChangedEventHandler StrokesChanged = delegate { };

        /// <summary>
        /// Coerce is passed to the base container as the callback for incoming values.
        /// </summary>
        public StrokeCollectionContainer() : 
            base(new StrokeCollectionConverter(), Coerce)
        {
            ValueChanged += new EventHandler<PropertyChangedEventArgs<StrokeCollection>>(StrokeCollectionContainer_ValueChanged);
        }

        // Shrink to 10k if larger than 10k x 10k
        private static StrokeCollection Coerce(Container<StrokeCollection> c, StrokeCollection oldValue, StrokeCollection newValue)
        {
            // An empty collection is returned unchanged, because it has no bounds to scale.
            if (newValue == null)
                return null;
            else if (newValue.Count <= 0)
                return newValue;

            Rect Bounds = newValue.GetBounds();
            Size TargetSize = CommonWpf.Limit(Bounds.Size, new Size(10000, 10000));
            // The scale comes from the width alone and is applied to both axes. Example: if Limit
            // turns 20000x10000 into 10000x5000, dScale is 0.5.
            double dScale = TargetSize.Width / Bounds.Width;
            if (dScale != 1.0)
            {
                Matrix m = Matrix.Identity;
                m.Scale(dScale, dScale);
                // Transforms the incoming collection in place, so the caller's strokes change too;
                // the true flag also applies the matrix to the stylus tip.
                newValue.Transform(m, true);
            }

            return newValue;
        }

        

        /// <summary>
        /// Moves the change handlers from the old collection and its strokes to the new ones, so a
        /// replaced collection no longer marks this container dirty. The strokes go through
        /// Value_StrokesChanged as removed and added, so the cache follows the new collection and
        /// its strokes get ids and timestamps.
        /// </summary>
        void StrokeCollectionContainer_ValueChanged(object sender, PropertyChangedEventArgs<StrokeCollection> e)
        {
            if (e.OldValue != null)
            {
                e.OldValue.StrokesChanged -= new StrokeCollectionChangedEventHandler(Value_StrokesChanged);
                // Old strokes leave the index before new strokes are added, so ids that both
                // collections share are not treated as duplicates.
                Value_StrokesChanged(e.OldValue, new StrokeCollectionChangedEventArgs(new StrokeCollection(), e.OldValue));
            }
            if (e.NewValue != null)
            {
                e.NewValue.StrokesChanged += new StrokeCollectionChangedEventHandler(Value_StrokesChanged);
                Value_StrokesChanged(e.NewValue, new StrokeCollectionChangedEventArgs(e.NewValue, new StrokeCollection()));
            }
        }

        public bool ContainsStroke(string strokeId)
        {
            return (GetStroke(strokeId) != null);
        }

        public Stroke GetStroke(string strokeId)
        {
            // Null or empty ids return null before the lookup, because Dictionary throws on a null
            // key.
            if (String.IsNullOrEmpty(strokeId) || !m_strokes.ContainsKey(strokeId))
                return null;
            return m_strokes[strokeId];
        }

        /// <summary>
        /// Returns null when there is no id or when the stored data is not a char array.
        /// </summary>
        public static string GetStrokeId(Stroke stroke)
        {
            if (!stroke.ContainsPropertyData(StrokeId))
                return null;
            try
            {
                return new string((char[])stroke.GetPropertyData(StrokeId));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when there is no timestamp or when the stored data cannot be cast to a
        /// nullable DateTime.
        /// </summary>
        public static DateTime? GetStrokeTimestamp(Stroke stroke)
        {
            if (!stroke.ContainsPropertyData(StrokeTimestamp))
                return null;
            try
            {
                return (DateTime?)stroke.GetPropertyData(StrokeTimestamp);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing if there is no collection, no replacement, or oldStroke is not in the
        /// collection. Removing and then inserting raises two change events, so the old stroke is
        /// unhooked and the new one gets an id and timestamp in the old stroke's position.
        /// </summary>
        public void Replace(Stroke oldStroke, Stroke newStroke)
        {
            if (Value == null || newStroke == null)
                return;

            int index = Value.IndexOf(oldStroke);
            if (index >= 0)
            {
                Value.RemoveAt(index);
                Value.Insert(index, newStroke);
            }
        }


        #region Event handlers
        /// <summary>
        /// Additions run before removals, so an added stroke whose id belongs to a stroke removed
        /// in the same event counts as a duplicate and gets a new id.
        /// </summary>
        void Value_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            foreach (Stroke s in e.Added)
            {
                s.DrawingAttributesChanged += new PropertyDataChangedEventHandler(Stroke_DrawingAttributesChanged);
                s.StylusPointsChanged += new EventHandler(Stroke_StylusPointsChanged);

                // Take care of unique id
                string id = GetStrokeId(s);
                // A missing or duplicate id gets a fresh random one that is not cached yet, so the
                // Add to the cache below does not meet an existing key.
                if (String.IsNullOrEmpty(id) || ContainsStroke(id))
                {
                    if (s.ContainsPropertyData(StrokeId))
                        s.RemovePropertyData(StrokeId);
                    do
                    {
                        id = Common.GenerateRandomHex(3);
                    }
                    while (ContainsStroke(id));
                    s.AddPropertyData(StrokeId, id.ToCharArray());
                }

                // Take care of timestamp
                DateTime? ts = GetStrokeTimestamp(s);
                // An existing timestamp is kept, so a stroke that is added again keeps its
                // original time.
                if (!ts.HasValue)
                {
                    ts = DateTime.Now.ToUniversalTime();
                    s.AddPropertyData(StrokeTimestamp, ts);
                }

                // Cache it
                m_strokes.Add(id, s);
            }
            foreach (Stroke s in e.Removed)
            {
                s.DrawingAttributesChanged -= new PropertyDataChangedEventHandler(Stroke_DrawingAttributesChanged);
                s.StylusPointsChanged -= new EventHandler(Stroke_StylusPointsChanged);

                string id = GetStrokeId(s);
                // A removed stroke whose id cannot be read, or is not indexed, leaves the index
                // unchanged.
                if (!String.IsNullOrEmpty(id) && m_strokes.ContainsKey(id))
                    m_strokes.Remove(id);
            }

            // Listeners get the change before the container is marked dirty.
            StrokesChanged(sender, e);
            OnDirty();
        }

        void Stroke_StylusPointsChanged(object sender, EventArgs e)
        {
            Stroke s = sender as Stroke;
            // Any edit to the points replaces the timestamp with the current UTC time.
            s.RemovePropertyData(StrokeTimestamp);
            s.AddPropertyData(StrokeTimestamp, DateTime.Now.ToUniversalTime());
            OnDirty();
        }

        /// <summary>
        /// Renews the timestamp the same way as a point edit, here for pen changes such as colour
        /// or width.
        /// </summary>
        void Stroke_DrawingAttributesChanged(object sender, PropertyDataChangedEventArgs e)
        {
            Stroke s = sender as Stroke;
            s.RemovePropertyData(StrokeTimestamp);
            s.AddPropertyData(StrokeTimestamp, DateTime.Now.ToUniversalTime());
            OnDirty();
        }
        #endregion
    }
}
