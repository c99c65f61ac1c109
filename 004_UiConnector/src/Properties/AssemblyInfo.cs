using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UiConnector.Tests")]
