/*
 * Keeps an in-memory map from a dialog content's type name to its last saved position and size,
 * and raises SettingsChanged whenever an entry is stored. Closing dialogs feed it through
 * AddValue(WindowDialog), and the message service reads it back through
 * GetValue(MiteroUserControl) before showing a dialog of the same type.
 */
using Mitero.WPF.Controls.Dialogs;
using Mitero.WPF.Controls.UserControls;

namespace Mitero.WPF.Services;

public class MiteroUISettings : IDisposable
{
    #region Public Properties

    public bool CloseWindowOnEscape { get; set; }
    public double UIScaleValue { get; set; } = 1;

    #endregion Public Properties

    #region Private Properties

    /// <summary>
    /// Keyed by the content type's short Name, so two control types with the same name in different
    /// namespaces share one entry.
    /// </summary>
    private Dictionary<string, DialogSet> dialogs { get; set; } = [];

    #endregion Private Properties

    #region Public Constructors

    public MiteroUISettings()
    {
    }

    #endregion Public Constructors

    #region Public Events

    public event EventHandler SettingsChanged;

    #endregion Public Events

    #region Public Methods

    public virtual DialogSet GetValue(string key)
    {
        // A null key, for example from a null control, returns null here instead of reaching the
        // dictionary, which throws on a null key.
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }

        dialogs.TryGetValue(key, out var value);
        return value;
    }

    public virtual DialogSet GetValue(MiteroUserControl ctrl)
    {
        var key = ctrl?.GetType().Name;
        return GetValue(key);
    }

    public virtual bool HasProperty(string key)
    {
        return dialogs.TryGetValue(key, out var value);
    }

    public virtual void SetValue(string key, DialogSet value)
    {
        dialogs.TryGetValue(key, out var oldValue);
        // Only replaces an existing entry. New keys go through AddValue, which inserts them first
        // so that this step then stores the value and raises the event.
        if (oldValue == null) return;
        dialogs[key] = value;
        SettingsChanged?.Invoke(this, null);
    }

    public virtual void AddValue(WindowDialog win)
    {
        // Message boxes and input prompts are never stored, so their placement is never restored.
        if (win.Content is CustomMessageView) return;
        var dSet = new DialogSet();
        dSet.Initialize(win);
        AddValue(win.Content.GetType().Name, dSet);
    }

    public virtual void AddValue(string key, DialogSet value)
    {
        dialogs.TryGetValue(key, out var oldValue);
        if (oldValue == null)
        {
            dialogs.Add(key, value);
        }

        SetValue(key, value);
    }

    public void InvokEvent()
    {
        SettingsChanged?.Invoke(this, null);
    }

    public virtual void Dispose()
    {
        SettingsChanged = null;
        dialogs = null;
    }

    #endregion Public Methods
}
