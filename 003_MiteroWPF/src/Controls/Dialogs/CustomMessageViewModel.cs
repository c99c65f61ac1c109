/*
 * Holds the state of a message dialog: the text, an optional sub view, the icon and its colour,
 * and one command per button. The caller fills Buttons through AddButtons. Clicking any button
 * runs Button, which records the choice in ClickResult and closes the window found through
 * WindowHandle. Once the dialog has closed, the caller reads ClickResult to learn what was chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Helpers;
using Mitero.WPF.Utilities;

namespace Mitero.WPF.Controls.Dialogs
{
    /// <summary>
    /// View model of the custom message dialog.
    /// </summary>
    /// <seealso cref="Mitero.WPF.Helpers.Commons.ModelViewBase" />
    public class CustomMessageViewModel : ModelViewBase
    {
        /// <summary>
        /// Gets the click result.
        /// </summary>
        /// <value>
        /// The click result.
        /// </value>
        public object ClickResult { get; private set; }

        /// <summary>
        /// Gets or sets the color of the glyph.
        /// </summary>
        /// <value>
        /// The color of the glyph.
        /// </value>
        public SolidColorBrush GlyphColor
        {
            // Stored through the base class's keyed GetValue and SetValue, with the property name
            // as key, as are the other bound properties here.
            get { return GetValue<SolidColorBrush>("GlyphColor"); }
            set { SetValue(value, "GlyphColor"); }
        }

        /// <summary>
        /// Gets or sets the icon message.
        /// </summary>
        /// <value>
        /// The icon message.
        /// </value>
        public Glyphs IconMessage
        {
            get { return GetValue<Glyphs>("IconMessage"); }
            set { SetValue(value, "IconMessage"); }
        }

        /// <summary>
        /// Buttons collection
        /// </summary>
        public ObservableCollection<MiteroCommand> Buttons { get; private set; } = new ObservableCollection<MiteroCommand>();

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get { return GetValue<string>("Message"); }
            set { SetValue(value, "Message"); }
        }

        /// <summary>
        /// Gets or sets the sub view.
        /// </summary>
        /// <value>
        /// The sub view.
        /// </value>
        public FrameworkElement MessageSubView
        {
            get { return GetValue<FrameworkElement>("MessageSubView"); }
            set { SetValue(value, "MessageSubView"); }
        }

        /// <summary>
        /// Add buttons to dialog
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="buttonNames"></param>
        public void AddButtons<T>(IEnumerable<T> buttonNames)
        {
            // Count and ElementAt enumerate the sequence again on each pass, so it must yield the
            // same items every time. It must also not be empty, because Last below throws on an
            // empty sequence.
            for (int i = 0; i < buttonNames.Count(); i++)
            {
                // Declared inside the loop, so each command's lambda captures its own item and not
                // a shared variable.
                var buttonName = buttonNames.ElementAt(i);
                var miteroCommand = new MiteroCommand(x => Button(buttonName),
                    buttonName.ToString(),
                    Glyphs.None,
                    x => true,
                    i == 0 ? ButtonType.Accept : ButtonType.Cancel);
                Buttons.Add(miteroCommand);
                miteroCommand.IsDefault = i == 0;
            }
            // Presets the result to the last item, so a dialog closed without a click reports it:
            // Abort in the example above.
            ClickResult = buttonNames.Last();
        }

        /// <summary>
        /// Handle close button click
        /// </summary>
        /// <param name="x"></param>
        public void Button(object x)
        {
            try
            {
                // Recorded before tracing and closing, so the choice stands even if a later step
                // fails.
                ClickResult = x;
                
                Trace.TraceInformation(ClickResult.ToString());

                // WindowHandle comes from the base class; closing the window it resolves to ends
                // the dialog.
                var window = WindowsEx.GetWindow(WindowHandle);
                window.Close();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        // Required by the base class; not used here.
        public override void Save()
        {
            throw new NotImplementedException();
        }
    }
}
