/*
 * Holds library fields as plain settable properties. Removal is delegated to the global library
 * service by Id.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies
{
    using Mitero.SweptPathUI.Abstracts;
    using Mitero.SweptPathUI.DummyServices;
    using Mitero.UIContext.IModels;

    internal class DummyLibrary : DummyContextBase, ILibrary
    {
        public DummyLibrary()
            : base()
        {
        }

        public string Country { get; set; }

        public string Description { get; set; }

        public bool IsBuiltInLibrary { get; set; }

        public bool IsChecked { get; set; }

        public bool IsMetric { get; set; }

        /// <summary>
        /// Only the library record is removed here; nothing in this method touches its
        /// combinations.
        /// </summary>
        public override void Remove() => SweptPathUIGlobals.LibService.RemoveLibrary(this.Id);
    }
}
