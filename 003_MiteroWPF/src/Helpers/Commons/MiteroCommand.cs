using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Mitero.WPF.Helpers.Abstracts;
using Mitero.WPF.Assets.Fonts;

namespace Mitero.WPF.Helpers.Commons;

[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
public class MiteroCommand : BindableBase, ICommand, IDisposable
{
    public string Id { get; set; } = Guid.NewGuid().ToString("n");

    #region Constructors

    public MiteroCommand(Action<object> action, string name, Glyphs iconPath, Predicate<object>? _canExecute,
        ButtonType appearance)
    {
        Title = name;
        Hint = name;
        Icon = iconPath;
        _asyncCommand = null;
        command = action;
        canExecute = _canExecute;
        Appearance = appearance;
        IsVisible = true;
    }

    public MiteroCommand(Action<object> action, string ToolTip, Glyphs Glyph, Predicate<object>? Validate)
        : this(action, ToolTip, Glyph, Validate, ButtonType.DontChangeTheme)
    {
    }

    public MiteroCommand(Action<object> action, string ToolTip, Predicate<object>? Validate, ButtonType buttonType)
        : this(action, ToolTip, Glyphs.empty, Validate, buttonType)
    {
    }

    public MiteroCommand(Action<object> action, string name, DrawingBrush iconPath, Predicate<object>? _canExecute)
        : this(action, name, Glyphs.empty, _canExecute, ButtonType.DontChangeTheme)
    {
        ImageBrush = iconPath;
    }

    public MiteroCommand(Action<object> action, string name, BitmapImage iconPath, Predicate<object>? _canExecute = null)
        : this(action, name, Glyphs.empty, _canExecute, ButtonType.DontChangeTheme)
    {
        var img = new BitmapImage(iconPath.UriSource);
        var gd = new ImageDrawing()
        {
            ImageSource = img,
            Rect = new Rect(0, 0, img.PixelWidth, img.PixelHeight)
        };

        ImageBrush = new DrawingBrush(gd);
    }


    public MiteroCommand(Action action, Func<bool> _canExecute)
        : this(x => action(), "name", new DrawingBrush(), x => _canExecute())
    {
    }

    public MiteroCommand(Action action, string name)
        : this(x => action(), name, Glyphs.empty, null, ButtonType.DontChangeTheme)
    {
    }

    public MiteroCommand(Action<object> action, Func<bool> _canExecute)
        : this(action, "name", new DrawingBrush(), x => _canExecute())
    {
    } // send in object and condition


    public MiteroCommand(Action<object> action, string name = null, Predicate<object>? canExecute = null)
        : this(action, name, Glyphs.empty, canExecute ?? (x => true), ButtonType.DontChangeTheme)
    {
    } // send in action only


    public MiteroCommand(Action<object> action, string name, Glyphs symbolResourceName)
        : this(action, name, symbolResourceName, null) // send in action and symbol only
    {
    }

    protected MiteroCommand(Func<object, Task> async, string name, Glyphs iconPath,
        Predicate<object>? _canExecute, ButtonType appearance)
    {
        Title = name;
        Hint = name;
        Icon = iconPath;
        _asyncCommand = async;
        canExecute = _canExecute;
        Appearance = appearance;
        IsVisible = true;
        IsBusy = false;
    }

    #endregion

    #region Event Handlers

    public event EventHandler PostExecuteEvent;
    public event EventHandler PreExecuteEvent;

    #endregion

    #region Delegates

    protected Func<object, Task> _asyncCommand;
    protected Predicate<object> canExecute;

    #endregion

    public ButtonType Appearance
    {
        get => GetValue<ButtonType>(nameof(Appearance));
        set => SetValue(value, nameof(Appearance));
    }


    public bool CloseOnClick
    {
        get => GetValue<bool>(nameof(CloseOnClick));
        set => SetValue(value, nameof(CloseOnClick));
    }

    public string Hint
    {
        get => GetValue<string>(nameof(Hint));
        set => SetValue(value, nameof(Hint));
    }

    public object Icon
    {
        get => GetValue<object>(nameof(Icon));
        set => SetValue(value, nameof(Icon));
    }

    public DrawingBrush ImageBrush
    {
        get => GetValue<DrawingBrush>(nameof(ImageBrush));
        set => SetValue(value, nameof(ImageBrush));
    }

    public bool IsBusy
    {
        get => GetValue<bool>(nameof(IsBusy));
        set => SetValue(value, nameof(IsBusy));
    }


    public bool IsCancel
    {
        get => GetValue<bool>(nameof(IsCancel));
        set => SetValue(value, nameof(IsCancel));
    }

    public bool IsDefault
    {
        get => GetValue<bool>(nameof(IsDefault));
        set
        {
            SetValue(value, nameof(IsDefault));
            DebuggingMethods.QC.Log($"Command {Title} {Id} IsDefault is: {IsDefault}");
        }
    }

    public bool IsVisible
    {
        get => GetValue<bool>(nameof(IsVisible));
        set => SetValue(value, nameof(IsVisible));
    }

    public string Title
    {
        get => GetValue<string>(nameof(Title));
        set => SetValue(value, nameof(Title));
    }

    #region ICommand Implementation

    public event EventHandler? CanExecuteChanged
    {
        add
        {
            CommandManager.RequerySuggested += value;
            canExecuteChanged += value;
        }
        remove
        {
            CommandManager.RequerySuggested -= value;
            canExecuteChanged -= value;
        }
    }

    #endregion

    #region Helper Utilities

    private readonly Action<object> command;

    private event EventHandler canExecuteChanged;

    #endregion Helper Utilities

    #region Public Methods

    public bool CanExecute(object? parameter)
    {
        return !IsBusy && canExecute?.Invoke(parameter) != false;
    }

    public void Dispose()
    {
        Icon = null;
    }

    public void Execute(object parameter)
    {
        if (!CanExecute(parameter))
        {
            return;
        }

        IsBusy = true;
        var asyncStarted = false;

        try
        {
            PreExecuteEvent?.Invoke(this, null);

            if (_asyncCommand != null)
            {
                asyncStarted = true;
                _ = ExecuteAsync(parameter);
                return;
            }

            if (command == null)
            {
                return;
            }

            command(parameter);
            PostExecuteEvent?.Invoke(this, null);
        }
        catch (Exception e)
        {
#if DEBUG
            _ = DebuggingMethods.QC.ProcessMessage(e);
#else
            DebuggingMethods.QC.Log($"Command {Title} {Id} failed: {e}");
#endif
        }
        finally
        {
            if (!asyncStarted)
            {
                IsBusy = false;
            }
        }
    }

    public MiteroCommand SetDefault(bool isDefault)
    {
        IsDefault = isDefault;
        return this;
    }

    public MiteroCommand SetIsCancel(bool isCancel)
    {
        IsCancel = isCancel;
        return this;
    }

    private async Task ExecuteAsync(object parameter)
    {
        try
        {
            await _asyncCommand(parameter);
            PostExecuteEvent?.Invoke(this, null);
        }
        catch (Exception e)
        {
#if DEBUG
            _ = DebuggingMethods.QC.ProcessMessage(e);
#else
            DebuggingMethods.QC.Log($"Command {Title} {Id} failed: {e}");
#endif
        }
        finally
        {
            IsBusy = false;
        }
    }

    #endregion Public Methods
}
