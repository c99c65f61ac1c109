/*
 * Builds a message dialog and the view model behind it. The view creates a fresh
 * CustomMessageViewModel as its DataContext before InitializeComponent, so XAML bindings resolve
 * against it, and ViewModel returns it typed. AddButtons turns each name into a MiteroCommand
 * whose action calls Button with that name; Button stores the name in ClickResult and closes the
 * window returned by WindowHandle.GetWindow(). The caller then reads ClickResult to learn the
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;

namespace Mitero.WPF.Controls.Dialogs
{
    public partial class CustomMessageView : MiteroUserControl
    {
        public CustomMessageView()
        {
            DataContext = new CustomMessageViewModel();
            InitializeComponent();
        }

        public new CustomMessageViewModel ViewModel => DataContext as CustomMessageViewModel;
    }

    public class CustomMessageViewModel : ModelViewBase
    {
        public CustomMessageViewModel()
        {
        }

        public object ClickResult { get; private set; }

        public SolidColorBrush GlyphColor { get => GetValue<SolidColorBrush>(); set => SetValue(value); }

        public Assets.Fonts.Glyphs IconMessage { get => GetValue<Assets.Fonts.Glyphs>(); set => SetValue(value); }

        public string Message { get => GetValue<string>(); set => SetValue(value); }

        public FrameworkElement MessageSubView { get => GetValue<FrameworkElement>(); set => SetValue(value); }

        public ObservableCollection<MiteroCommand> Buttons { get; private set; } = [];

        public void AddButtons<T>(IEnumerable<T> buttonNames)
        {
            // The first name gets ButtonType.Default and IsDefault true, and every later name gets
            // ButtonType.Regular.
            for (var i = 0; i < buttonNames.Count(); i++)
            {
                var buttonName = buttonNames.ElementAt(i);
                // buttonName is a new local on each pass, so each lambda captures its own name
                // rather than the final one.
                var btn = new MiteroCommand((x) => Button(buttonName), buttonName.ToString(), Assets.Fonts.Glyphs.None,
                    (x) => true, i == 0 ? Helpers.ButtonType.Default : Helpers.ButtonType.Regular);
                Buttons.Add(btn);
                btn.IsDefault = i == 0;
            }
            // Until a button is clicked, ClickResult holds the last name; for ["OK", "Cancel"] a
            // dialog closed without a click reports "Cancel". An empty sequence makes Last() throw
            // InvalidOperationException.
            ClickResult = buttonNames.Last();
        }

        /// <summary>
        /// Any exception raised while recording the result or closing the window is caught and
        /// traced as an error.
        /// </summary>
        public void Button(object x)
        {
            try
            {
                // The result is stored before Close so it is already set when code waiting on the
                // window resumes.
                ClickResult = x;
                Trace.TraceInformation(ClickResult.ToString());
                WindowHandle.GetWindow().Close();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        public override void Save() => throw new System.NotImplementedException();
    }
}
