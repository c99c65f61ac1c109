/*
 * Draws entities as temporary graphics in the main drawing mode and remembers each one. A later
 * ClearTransientObjects then erases them all from the display and disposes them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace UiConnector;

//
// TransientGraphics
//
// ///////////////////////////////////////////////////////////////////////////////////////////
//
public class TransientGraphics
{
    #region Fields
    //
    // Fields
    //
    // ///////////////////////////////////////////////////////////////////////////////////////
    //

    private readonly TransientManager _acTm = TransientManager.CurrentTransientManager;
    private readonly DBObjectCollection _transientMarkers = new();

    #endregion

    //
    // Public methods
    //
    // ///////////////////////////////////////////////////////////////////////////////////////
    //

    #region Public methods

    public void AddTransientObject(Entity obj)
    {
        try
        {
            _acTm.AddTransient(obj, TransientDrawingMode.Main, 0, new IntegerCollection());
            // The entity is recorded only if AddTransient did not throw, so clearing never erases
            // something that was not added. From here on the collection owns it, and it is
            // disposed on clear.
            _transientMarkers.Add(obj);
        }
        catch
        {
            obj.Dispose();
        }
    }

    public void ClearTransientObjects()
    {
        // nothing to clean-up
        if (_transientMarkers.Count == 0)
            return;

        // iterate through each shape and erase from transient graphics
        foreach (DBObject dbObj in _transientMarkers)
        {
            try
            {
                // Erase errors are swallowed so one failed entity does not stop the rest from
                // being erased and disposed.
                _acTm.EraseTransient(dbObj, new IntegerCollection());
            }
            catch
            {
            }
        }

        // destroy database-resident object as well
        for (var i = 0; i < _transientMarkers.Count; i++)
            _transientMarkers[i].Dispose();

        // Emptying the list after disposal makes a second call return at once and lets the
        // instance take new entities.
        _transientMarkers.Clear();
    }

    #endregion
}
