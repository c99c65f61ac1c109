/*
 * Loads the library's shared WPF styles once per process and holds the single globals instance and
 * the message service. The static constructor runs in a fixed order. It first makes sure pack URIs
 * resolve, then loads the base styles, then creates the instance, which merges the control
 * templates. Only then does it create the message service, because that service's constructor
 * writes settings into the instance and needs it to exist.
 */
using Mitero.WPF.Services;
using Mitero.WPF.Utilities;
using System.Windows;
using Application = System.Windows.Application;

namespace Mitero.WPF;

public class MiteroStyleGlobals : IDisposable
{
    public static SharedResourceDictionary StyleResources;
    internal static MiteroStyleGlobals AppGlobals;
    static Application mainApp;

    public static MiteroStyleGlobals WPFGlobals => AppGlobals;
    public MiteroUISettings AppUISettings { get; internal set; }

    static MiteroStyleGlobals()
    {
        VerifyPack();
        StyleResources = new SharedResourceDictionary
        {
            Source = new Uri("pack://application:,,,/" + typeof(ResourceEx).Assembly.GetName().FullName + ";component/Styles/BaseStyles.xaml", UriKind.Absolute)
        };
        AppGlobals = new MiteroStyleGlobals();
        Msgservice = new MessageService();
    }

    public MiteroStyleGlobals()
    {
        var allControls = new Uri("pack://application:,,,/" + typeof(ResourceEx).Assembly.GetName().FullName + ";component/AllControls.xaml", UriKind.Absolute);
        StyleResources.AddResource(allControls);

    }

    public static bool IsDebuggingMachine => Environment.MachineName.ToLower() == "devstation-lp";

    public static MessageService Msgservice { get; set; }

    /// <summary>
    /// Creating a WPF Application registers the pack URI scheme, and explicit shutdown keeps this
    /// hidden host from ending when the last window closes.
    /// </summary>
    public static void VerifyPack()
    {
        if (!UriParser.IsKnownScheme("pack"))
        {
            mainApp = new Application();
            mainApp.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }
    }
    public virtual void Dispose()
    {
        mainApp = null;
        StyleResources = null;
        AppGlobals = null;
    }
}
