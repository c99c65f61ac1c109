/*
 * Serves as the base for dialog view models. It keeps bindable state through BindableBase and
 * tracks validation messages per property for INotifyDataErrorInfo. It also provides Close and
 * Confirm commands that act on the WindowDialog resolved from WindowHandle. View models form a
 * parent chain through ParentModelView, which GetParentViewModel and GetWindowHandle walk upward.
 * Clean and Dispose empty ContextCommands and cancel Token, so work tied to that token sees
 * cancellation.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using Mitero.Shared;
using Mitero.WPF.Controls.Dialogs;
using Mitero.WPF.Helpers.Abstracts;
using Mitero.WPF.Services;
using Mitero.WPF.Utilities;
using Mitero.WPF.Assets.Fonts;
using IModelView = Mitero.WPF.Helpers.Abstracts.Interfaces.IModelView;

namespace Mitero.WPF.Helpers.Commons;

[SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
public abstract class ModelViewBase : BindableBase, IModelView, INotifyDataErrorInfo
{
    /// <summary>
    /// Maps each property name to its distinct messages. A key exists only while it holds at least
    /// one message added through AddError, so HasErrors just checks whether any key exists.
    /// </summary>
    private readonly Dictionary<string, List<string>> _errors = new();
    private nint _windowHandle;
    /// <summary>
    /// Holds this instance only during its own GetWindowHandle walk, so a cycle in the parent chain
    /// returns zero instead of recursing without end.
    /// </summary>
    private HashSet<object> _visited = new();

    protected ModelViewBase()
    {
        // Captures the dispatcher of the thread that constructs the instance; the derived
        // AddItemsAsync posts collection changes to it.
        Dispatcher = Dispatcher.CurrentDispatcher;
        Token = new CancellationTokenSource();

        CloseDialogCommand = new MiteroCommand(CloseDialog, Statics.CLOSE, Glyphs.close, _ => true, ButtonType.Secondary)
        {
            IsCancel = false
        };

        ConfirmDialogCommand =
            new MiteroCommand(ConfirmDialog, Statics.OK, Glyphs.empty, _ => true, ButtonType.Primary)
            {
                IsDefault = true,
            };
    }


    public virtual ObservableCollection<MiteroCommand> ContextCommands { get; set; } = new();

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;


    public virtual MiteroCommand CloseDialogCommand { get; set; }
    public virtual MiteroCommand ConfirmDialogCommand { get; set; }

    public Dispatcher Dispatcher { get; set; }

    [Browsable(false)] public bool HasErrors => _errors.Any();

    public virtual string Hint { get; set; }

    public ulong Id { get; set; }

    public virtual bool IsBusy { get; set; }

    public virtual bool IsVisible
    {
        get => GetValue<bool>(nameof(IsVisible));
        set => SetValue(value, nameof(IsVisible));
    }

    public virtual IModelView? ParentModelView { get; set; }

    public virtual bool ReleaseResources { get; set; }

    public virtual string Title
    {
        get => GetValue<string>(nameof(Title));
        set => SetValue(value, nameof(Title));
    }

    public CancellationTokenSource Token { get; set; }

    public nint WindowHandle
    {
        get => _windowHandle;
        set => _windowHandle = value;
    }

    public void CancelToken() => Token.Cancel();

    public void Clean()
    {
        ContextCommands.Clear();
        CancelToken();
    }

    public void ClearAllErrors()
    {
        // Copies the keys with ToList because removing from the dictionary while enumerating it
        // would throw; one ErrorsChanged is raised per removed property.
        foreach (var propertyName in _errors.Keys.ToList())
        {
            _errors.Remove(propertyName);
            OnErrorsChanged(propertyName);
        }
    }

    public virtual void Dispose()
    {
        Clean();

        DebuggingMethods.QC.Log($"{GetType().Name} is disposed");
        ParentModelView = null;
    }

    /// <summary>
    /// Returns null, not an empty sequence, for a property that has no messages.
    /// </summary>
    public IEnumerable GetErrors(string propertyName)
    {
        return _errors.ContainsKey(propertyName ?? "")
            ? _errors[propertyName]
            : null;
    }

    /// <summary>
    /// Produces one line per property, such as "  - Name: required", with several messages joined
    /// by newlines. The label is the property's DisplayNameAttribute (DisplayNameEx included) when
    /// the runtime type has that property, else the raw key.
    /// </summary>
    public IEnumerable<string> GetErrors()
    {
        var errors = new List<string>();

        foreach (var propertyKv in _errors)
        {
            var errorMessage = string.Join(Environment.NewLine, propertyKv.Value);

            var propertyName = GetType()
                .GetProperty(propertyKv.Key)?
                .GetCustomAttributes(typeof(DisplayNameAttribute), true)
                .FirstOrDefault() as DisplayNameAttribute;

            var displayName = propertyName?.DisplayName ?? propertyKv.Key;
            errors.Add($"  - {displayName}: {errorMessage}");
        }

        return errors;
    }

    /// <summary>
    /// The instance itself is never tested. With A whose parent is B whose parent is C, and only C
    /// matching T, A asks B, B finds C and returns it. A chain that ends without a match yields
    /// default.
    /// </summary>
    public virtual T? GetParentViewModel<T>() where T : IModelView
    {
        if (ParentModelView == null)
        {
            return default;
        }

        return ParentModelView is T view ? view : ParentModelView.GetParentViewModel<T>();
    }

    /// <summary>
    /// A non-zero handle is kept in _windowHandle, so later calls return at once; a zero result is
    /// stored too but is looked up again on the next call. A parent that is not a ModelViewBase
    /// contributes only its own WindowHandle.
    /// </summary>
    public nint GetWindowHandle()
    {
        if (_windowHandle != IntPtr.Zero)
            return _windowHandle;

        if (_visited.Contains(this))
            return IntPtr.Zero;

        _visited.Add(this);

        _windowHandle = ParentModelView is ModelViewBase parentBase
            ? parentBase.GetWindowHandle()
            : ParentModelView?.WindowHandle ?? IntPtr.Zero;

        _visited.Remove(this);
        return _windowHandle;
    }

    public virtual void SetParentViewModel(IModelView parentView) { this.ParentModelView = parentView; }
    public override string ToString() => Title;

    public virtual void Save() { }


    public virtual bool Validate() => true;

    internal void ClearErrors(string propertyName)
    {
        if (_errors.Remove(propertyName))
        {
            OnErrorsChanged(propertyName);
        }
    }

    /// <summary>
    /// Adding a message that is already listed for that property does nothing and raises no
    /// ErrorsChanged.
    /// </summary>
    protected void AddError(string propertyName, string error)
    {
        if (!_errors.ContainsKey(propertyName))
        {
            _errors[propertyName] = new List<string>();
        }

        if (!_errors[propertyName].Contains(error))
        {
            _errors[propertyName].Add(error);
            OnErrorsChanged(propertyName);
        }
    }





    /// <summary>
    /// Does nothing unless the handle resolves to a WindowDialog that is neither closed nor
    /// closing. ReleaseResources is set before Close, so it is already true while the window's
    /// closing handlers run.
    /// </summary>
    protected virtual void CloseDialog(object? x)
    {
        if (WindowsEx.GetWindow(WindowHandle) is not WindowDialog window) return;

        if (window.IsClosed || window.IsClosing) return;

        ReleaseResources = true;

        if (!window.IsClosing)
        {
            window.Close();
        }
    }

    /// <summary>
    /// Sets DialogResult to true before closing; unlike CloseDialog it leaves ReleaseResources
    /// unchanged.
    /// </summary>
    protected virtual void ConfirmDialog(object? x)
    {
        if (WindowsEx.GetWindow(WindowHandle) is not WindowDialog window) return;

        if (window.IsClosed || window.IsClosing) return;

        window.DialogResult = true;
        window.Close();
    }

    protected void OnErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Shows any ErrorMessage as an info alert even when the report succeeded. The return value
    /// depends only on IsFailed.
    /// </summary>
    protected bool ValidateReport(IServiceReport report)
    {
        if (!string.IsNullOrEmpty(report.ErrorMessage))
        {
            MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.INFORMATION, report.ErrorMessage,
                MessageType.Info);
        }

        return !report.IsFailed;
    }
}
