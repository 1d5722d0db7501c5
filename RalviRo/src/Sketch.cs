/*
 * Keeps a single drawing in the inherited media collection. Reading DrawingMedia creates and adds
 * a white DrawingMedia if none is present, and setting it replaces all media.
 */
using MelbeNix;
using System.Linq;
using System.Windows.Media;

namespace RalviRo
{
    /// <summary>
    /// An entity holding a drawing media.
    /// </summary>
    [ElementType]
    public sealed class Sketch : Entity
    {
        public Sketch()
        {

        }

        #region Properties
        public DrawingMedia DrawingMedia
        {
            get
            {
                var dm = m_media.OfType<DrawingMedia>().FirstOrDefault();
                if (dm == null)
                {
                    dm = new DrawingMedia(Colors.White);
                    m_media.Add(dm);
                }

                return dm;
            }
            set
            {
                // Clears every media item, not only drawings, so after setting the collection
                // holds at most the new value.
                m_media.Clear();
                if (value != null)
                    m_media.Add(value);
            }
        } 
        #endregion
    }
}
