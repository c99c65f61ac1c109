using Mitero.WPF.Services;
using Mitero.WPF.Utilities;
using System;
using System.Reflection;
using System.Windows;

namespace Mitero.WPF
{
    /// <summary>
    /// Represents global settings or configurations for the WPF style application, such as theme resources.
    /// Implements <see cref="IDisposable"/> to allow for proper cleanup of resources.
    /// </summary>
    public class MiteroStyleGlobals : IDisposable
    {
        /// <summary>
        /// Gets or sets the shared resource dictionary for style resources in the application.
        /// this a multi-shared resource dictionary.
        /// </summary>
        public static SharedResourceDictionary StyleResources;

        /// <summary>
        /// A static instance of the <see cref="MiteroStyleGlobals"/> class that provides globally accessible application-level style settings.
        /// This instance is intended to be used across the entire application to ensure consistent styling.
        /// </summary>
        internal static MiteroStyleGlobals AppGlobals;

        /// <summary>
        /// The main application instance used throughout the WPF application.
        /// Serves as a reference to the application-level settings and resources.
        /// </summary>
        private static Application mainApp;

        /// <summary>
        /// Initializes the shared style resources, the global instance and the message service.
        /// </summary>
        static MiteroStyleGlobals()
        {
            // The pack scheme must be registered before any pack URI below is built, or the Uri
            // constructor rejects it.
            VerifyPack();

            // The source is built from the assembly's full name, so resources resolve to this
            // library even when loaded into another host.
            StyleResources = new SharedResourceDictionary
            {
                Source = new Uri("pack://application:,,,/" + typeof(ResourceEx).Assembly.GetName().FullName + ";component/Styles/BaseStyles.xaml", UriKind.Absolute)
            };
            // AllControls is merged under BaseStyles, so it is added after the base source has
            // been set.
            StyleResources.MergedDictionaries.Add(new SharedResourceDictionary { Source = new Uri("pack://application:,,,/" + typeof(ResourceEx).Assembly.GetName().FullName + ";component/AllControls.xaml", UriKind.Absolute) });
            AppGlobals = new MiteroStyleGlobals();
            // Created last, once the style dictionaries exist, since its dialogs rely on those
            // styles.
            Msgservice = new MessageService();
        }

        /// <summary>
        /// Determines if the application is currently running on a specific debugging machine by comparing the machine name with a known debugging machine.
        /// </summary>
        public static bool IsDebuggingMachine
        {
            get
            {
                // Compares the lower-cased machine name, so casing of the machine name does not
                // matter.
                return Environment.MachineName.ToLower() == "dev-laptop";
            }
        }

        /// <summary>
        /// A static instance of the custom message service <see cref="MessageService"/>.
        /// </summary>
        public static MessageService Msgservice { get; set; }

        /// <summary>
        /// Ensures that the 'pack' URI scheme is registered.
        /// If the 'pack' scheme is not recognized as a known scheme, this method initializes the main Application instance
        /// and sets its shutdown mode to OnExplicitShutdown. This is necessary for resources that utilize the 'pack' URI scheme
        /// to be loaded correctly within the application.
        /// </summary>
        public static void VerifyPack()
        {
            // Creating an Application registers the pack scheme as a side effect; only one is
            // made, and only when none has done so yet.
            if (!UriParser.IsKnownScheme("pack"))
            {
                mainApp = new Application();
                // Explicit shutdown keeps this host Application alive when dialogs close, since
                // closing the last window would otherwise end it.
                mainApp.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }
        }

        /// <summary>
        /// perform the clean up process.
        /// </summary>
        public virtual void Dispose()
        {
            // Cleanup the static resources.
            mainApp = null;
            // Clears the static references only; the static constructor does not run again, so
            // these stay null after disposal.
            StyleResources = null;
            AppGlobals = null;
        }
    }
}
