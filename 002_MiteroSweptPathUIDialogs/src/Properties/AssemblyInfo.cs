using System.Runtime.CompilerServices;

// The view models are internal; the tests reach them directly.
[assembly: InternalsVisibleTo("Mitero.SweptPathUI.Tests")]
