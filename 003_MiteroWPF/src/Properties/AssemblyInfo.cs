using System.Windows;

// The default styles of UIButton, UITabControl and UITabItem are in this assembly's Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
