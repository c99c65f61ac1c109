/*
 * Models a trailer whose settings and removal both go through the global library service. Settings
 * are looked up by SettingsId rather than held on the trailer.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies
{
    using Mitero.SweptPathUI.Abstracts;
    using Mitero.SweptPathUI.DummyServices;
    using Mitero.UIContext.IDialogs;
    using Mitero.UIContext.IModels;

    internal class DummyTrailer : DummyContextBase, ITrailer
    {
        public DummyTrailer()
            : base()
        {
            // Next(35, 170) excludes its upper bound, so the angle falls between 35 and 169
            // inclusive, from the inherited random generator.
            this.MaximumArticulationAngle = random.Next(35, 170);
        }

        public ulong CombinationUnitId { get; set; }

        public double MaximumArticulationAngle { get; set; }

        public ulong SettingsId { get; set; }

        public ITrailerSettings GetSettings() => SweptPathUIGlobals.LibService.GetTrailerSettings(this.SettingsId);

        public override void Remove() => SweptPathUIGlobals.LibService.RemoveTrailer(this.Id);
    }
}
