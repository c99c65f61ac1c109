/*
 * Models a vehicle that starts with a randomly chosen title. Its settings are fetched from the
 * global library service by SettingsId, and removing it deletes those settings before the vehicle
 * record.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies
{
    using System.Collections.Generic;
    using Mitero.SweptPathUI.Abstracts;
    using Mitero.SweptPathUI.DummyServices;
    using Mitero.UIContext.IDialogs;
    using Mitero.UIContext.IModels;
    using Mitero.WPF.Utilities;

    internal class DummyVehicle : DummyContextBase, IVehicle
    {
        /// <summary>
        /// Fixed pool of titles shared by all instances; the constructor picks one of them.
        /// </summary>
        private static List<string> Titles = new()
        {
            "Volvo XC60",
            "Volvo XC61",
            "Volvo XC62",
            "WB-28D “Rocky Mountain” Double Semi-trailer/Trailer",
        };

        /// <summary>
        /// EnumEx.GetRandomValue picks the title from Titles, so two instances may share a title.
        /// </summary>
        public DummyVehicle()
            : base() => this.Title = EnumEx.GetRandomValue(Titles);

        public ulong CombinationUnitId { get; set; }

        public string CompoundName { get; set; }

        /// <summary>
        /// Has no setter and is initialised to default, so it stays null; GetSettings is the way to
        /// reach the settings.
        /// </summary>
        public IVehicleSettings Settings { get; } = default;

        public ulong SettingsId { get; set; }

        /// <summary>
        /// Gets the model settings.
        /// </summary>
        /// <returns>Returns <see cref="IVehicleSettings"/>.</returns>
        public IVehicleSettings GetSettings() => SweptPathUIGlobals.LibService.GetVehicleSettings(this.SettingsId);

        /// <summary>
        /// Settings are removed first, using SettingsId, and then the vehicle record is removed by
        /// Id.
        /// </summary>
        public override void Remove()
        {
            this.GetSettings().Remove();
            SweptPathUIGlobals.LibService.RemoveVehicle(this.Id);
        }
    }
}
