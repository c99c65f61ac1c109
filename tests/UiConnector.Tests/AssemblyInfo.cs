using Xunit;

// The plug-in keeps its state in statics and the host stand-in has one active document, so the
// tests of the plug-in run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
