/*
 * Keeps a list of entities drawn as transient graphics in the main drawing mode, and erases and
 * disposes all of them together on request.
 */
using Teigha.DatabaseServices;
using Teigha.GraphicsInterface;
using Teigha.Geometry;

namespace UiConnector
{
    public class TransientGraphics
    {
        /// <summary>
        /// Captured once, when the instance is constructed.
        /// </summary>
        private readonly TransientManager _acTm = TransientManager.CurrentTransientManager;
        /// <summary>
        /// Holds only entities that AddTransient accepted, because ClearTransientObjects erases and
        /// disposes every entry.
        /// </summary>
        private readonly DBObjectCollection _transientMarkers = new DBObjectCollection();

        public TransientGraphics()
        {
        }

        /// <summary>
        /// Entities are tracked only when AddTransient succeeds; on failure the entity is disposed
        /// here, as no caller keeps it.
        /// </summary>
        public void AddTransientObject(Entity obj)
        {
            try
            {
                // The empty IntegerCollection passes no viewport numbers.
                _acTm.AddTransient(obj, TransientDrawingMode.Main, 0, new IntegerCollection());
                _transientMarkers.Add(obj);
            }
            catch { obj.Dispose(); }
        }

        public void ClearTransientObjects()
        {
            // Nothing to erase when the list is empty.
            if (_transientMarkers.Count == 0)
                return;
            foreach (var transient in _transientMarkers)
            {
                try
                {
                    // A failed erase is ignored so that the remaining markers are still erased and
                    // disposed.
                    _acTm.EraseTransient(transient as Drawable, new IntegerCollection());
                }
                catch { }
            }
            // Disposal happens after every erase, and Clear then drops the disposed references.
            for (int i = 0; i < _transientMarkers.Count; i++)
                _transientMarkers[i].Dispose();
            _transientMarkers.Clear();
        }

    }
}
