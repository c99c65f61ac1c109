/*
 * Keeps two copies of one unit's settings records: the originals read from an ISettings at
 * construction, and working clones that callers edit. RestoreValues rebuilds every working object
 * by cloning the originals, which discards any edits. UpdateValues makes the working objects the
 * new originals, giving each one the id of the record it replaces, and then clones them again.
 * Save writes only the originals to the library service, so edits reach the store only after
 * UpdateValues. Duplicate commits the working objects as a new vehicle or trailer record, and a
 * non-null front axle list is what marks the settings as a vehicle.
 */
using Mitero.Shared;
using Mitero.UIContext;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;

public class SettingsContextModel : ISettingsContextModel
{
    private ICouplingsData? OriginalCouplingData;

    /// <summary>
    /// Null when the settings are not IVehicleSettings, like OriginalSteeringData.
    /// </summary>
    private List<IFrontAxlesData>? OriginalFrontAxleData;

    private IGeneralData OriginalGeneralData;

    private List<IRearAxlesData> OriginalRearAxleData;

    private ISettings OriginalSettings;

    private ISteeringData? OriginalSteeringData;

    private IVehicleBodyData OriginalVehicleBodyData;

    /// <summary>
    /// Reads every part once through its getter and turns the axle sequences into lists that the
    /// other methods index, append to and clone.
    /// </summary>
    public SettingsContextModel(ISettings set)
    {
        OriginalSettings = set;
        OriginalGeneralData = set.GetGeneralData();
        OriginalVehicleBodyData = set.GetVehicleBody();
        OriginalRearAxleData = set.GetRearAxles().ToList();
        // The as-cast gives null for trailer settings, so front axles and steering stay null and
        // later code tells trailers apart by that null.
        OriginalFrontAxleData = (set as IVehicleSettings)?.GetFrontAxles().ToList();
        OriginalSteeringData = (set as IVehicleSettings)?.GetSteering();
        OriginalCouplingData = set.GetCouplings();
        RestoreValues();
    }

    public ICouplingsData? CouplingsData { get; private set; }

    public List<IFrontAxlesData>? FrontAxleData { get; private set; }

    public IGeneralData GeneralData { get; private set; }

    /// <summary>
    /// Stays the id of the committed record while the working Settings clone is edited.
    /// </summary>
    public ulong OriginalId => OriginalSettings.Id;

    public List<IRearAxlesData> RearAxleData { get; private set; }

    public ISettings Settings { get; private set; }

    public ISteeringData? SteeringData { get; private set; }

    public IVehicleBodyData VehicleBodyData { get; private set; }

    public IVehicleUnit? VehicleUnit { get; set; }


    /// <summary>
    /// Turns the working objects into the originals and points each child record at the settings id
    /// through its owner id fields. It then registers the settings with the library service as
    /// vehicle or trailer settings.
    /// </summary>
    public void Duplicate()
    {
        OriginalSettings = Settings;

        OriginalGeneralData = GeneralData;
        // The settings refer to their child records by id, so each reassigned original is followed
        // by setting the matching id field on the settings.
        OriginalSettings.GeneralDataId = OriginalGeneralData.Id;

        OriginalVehicleBodyData = VehicleBodyData;
        OriginalSettings.VehicleBodyDataId = OriginalVehicleBodyData.Id;

        OriginalCouplingData = CouplingsData;
        OriginalSettings.CouplingsDataId = OriginalCouplingData.Id;

        OriginalRearAxleData = RearAxleData;

        // Only vehicle settings have front axles, so this test picks the vehicle branch or the
        // trailer branch.
        if (FrontAxleData != null)
        {
            OriginalSteeringData = SteeringData;
            ((IVehicleSettings)OriginalSettings).SteeringId = OriginalSteeringData.Id;

            OriginalFrontAxleData = FrontAxleData;

            OriginalGeneralData.VehicleSettingsId = OriginalSettings.Id;
            OriginalVehicleBodyData.VehicleSettingsId = OriginalSettings.Id;
            OriginalSteeringData.VehicleSettingsId = OriginalSettings.Id;
            foreach (IRearAxlesData rear in OriginalRearAxleData)
                rear.VehicleSettingsId = OriginalSettings.Id;
            foreach (IFrontAxlesData? front in OriginalFrontAxleData)
                front.VehicleSettingsId = OriginalSettings.Id;
            OriginalCouplingData.VehicleSettingsId = OriginalSettings.Id;

            // Child ids here are set before the settings are added, while the trailer branch adds
            // the settings first and then assigns the ids.
            SweptPathUIGlobals.LibService.AddVehicleSettings(OriginalSettings as IVehicleSettings);
        }
        else
        {
            SweptPathUIGlobals.LibService.AddTrailerSettings(OriginalSettings as ITrailerSettings);
            OriginalGeneralData.TrailerSettingsId = OriginalSettings.Id;
            OriginalVehicleBodyData.TrailerSettingsId = OriginalSettings.Id;
            OriginalCouplingData.TrailerSettingsId = OriginalSettings.Id;
            foreach (IRearAxlesData rear in OriginalRearAxleData)
                rear.TrailerSettingsId = OriginalSettings.Id;
        }

        // Makes fresh clones so that further edits cannot reach the objects that were just
        // committed. The working settings keep the new record's id, which callers link the
        // duplicated unit to.
        RestoreValues();
        Settings.Id = OriginalSettings.Id;
    }

    /// <summary>
    /// Each list is rebuilt item by item, so neither the working list nor its items are shared with
    /// the originals. Null front axles and steering stay null.
    /// </summary>
    public void RestoreValues()
    {
        Settings = OriginalSettings.Clone<ISettings>();
        GeneralData = OriginalGeneralData.Clone<IGeneralData>();
        VehicleBodyData = OriginalVehicleBodyData.Clone<IVehicleBodyData>();
        RearAxleData = OriginalRearAxleData.Select(o => o.Clone<IRearAxlesData>()).ToList();
        FrontAxleData = OriginalFrontAxleData?.Select(o => o.Clone<IFrontAxlesData>()).ToList();
        SteeringData = OriginalSteeringData?.Clone<ISteeringData>();
        CouplingsData = OriginalCouplingData.Clone<ICouplingsData>();
    }

    /// <summary>
    /// Each record is removed by id and then added again, so the stored copy is replaced by the
    /// original in memory.
    /// </summary>
    public void Save()
    {
        SweptPathUIGlobals.LibService.RemoveGeneralData(OriginalGeneralData.Id);
        SweptPathUIGlobals.LibService.AddGeneralData(OriginalGeneralData);

        SweptPathUIGlobals.LibService.RemoveVehicleBody(OriginalVehicleBodyData.Id);
        SweptPathUIGlobals.LibService.AddVehicleBodyData(OriginalVehicleBodyData);

        if (SteeringData != null)
        {
            SweptPathUIGlobals.LibService.RemoveSteering(OriginalSteeringData.Id);
            SweptPathUIGlobals.LibService.AddSteeringData(OriginalSteeringData);

            // Removes every front axle stored under the vehicle id of the first original axle, so
            // axles dropped while editing leave the store. First throws if the list is empty.
            IEnumerable<IFrontAxlesData>? axles =
                SweptPathUIGlobals.LibService.GetFrontAxlesData(OriginalFrontAxleData.First().VehicleSettingsId);
            foreach (IFrontAxlesData? item in axles)
                SweptPathUIGlobals.LibService.RemoveFrontAxle(item.Id);
            foreach (IFrontAxlesData? item in OriginalFrontAxleData)
            {
                SweptPathUIGlobals.LibService.RemoveFrontAxle(item.Id);
                SweptPathUIGlobals.LibService.AddFrontAxle(item, item.VehicleSettingsId);
            }
        }

        // The owner id comes from the first rear axle, as a trailer id when there is no steering.
        // If there are no rear axles, vehId is null and nothing stored is removed.
        ulong? vehId = OriginalSteeringData == null
            ? OriginalRearAxleData.FirstOrDefault()?.TrailerSettingsId
            : OriginalRearAxleData.FirstOrDefault()?.VehicleSettingsId;
        IEnumerable<IRearAxlesData>? ar = vehId != null
            ? SweptPathUIGlobals.LibService.GetRearAxleData(vehId.Value)
            : new List<IRearAxlesData>();

        // For a trailer whose two rear axles have TrailerSettingsId 7, every axle stored under 7
        // is removed, and then both axles are added back.
        foreach (IRearAxlesData? item in ar) SweptPathUIGlobals.LibService.RemoveRearAxle(item.Id);
        foreach (IRearAxlesData? item in OriginalRearAxleData)
        {
            SweptPathUIGlobals.LibService.RemoveRearAxle(item.Id);
            SweptPathUIGlobals.LibService.AddRearAxle(item, item.VehicleSettingsId, item.TrailerSettingsId);
        }

        SweptPathUIGlobals.LibService.RemoveCoupling(OriginalCouplingData.Id);
        SweptPathUIGlobals.LibService.AddCouplingData(OriginalCouplingData);
    }

    /// <summary>
    /// After this, Save overwrites the existing records instead of creating new ones, because each
    /// promoted object takes the id of the original it replaces.
    /// </summary>
    public void UpdateValues()
    {
        Settings.Id = OriginalSettings.Id;
        OriginalSettings = Settings;

        GeneralData.Id = OriginalGeneralData.Id;
        OriginalGeneralData = GeneralData;

        VehicleBodyData.Id = OriginalVehicleBodyData.Id;
        OriginalVehicleBodyData = VehicleBodyData;

        CouplingsData.Id = OriginalCouplingData.Id;
        OriginalCouplingData = CouplingsData;

        if (FrontAxleData != null)
        {
            SteeringData.Id = OriginalSteeringData.Id;
            OriginalSteeringData = SteeringData;
            for (int i = 0; i < FrontAxleData.Count(); i++)
            {
                IFrontAxlesData? value = FrontAxleData.ElementAt(i);
                if (OriginalFrontAxleData.Count() - 1 >= i) value.Id = OriginalFrontAxleData.ElementAt(i).Id;
                else OriginalFrontAxleData.Add(value);
            }

            OriginalFrontAxleData = FrontAxleData;
        }

        // If there are fewer working axles than originals, the extra originals simply drop out of
        // the list. Save later clears them from the store through the owner-wide removal.
        for (int i = 0; i < RearAxleData.Count(); i++)
        {
            IRearAxlesData? value = RearAxleData.ElementAt(i);
            if (OriginalRearAxleData.Count() - 1 >= i) value.Id = OriginalRearAxleData.ElementAt(i).Id;
            else OriginalRearAxleData.Add(value);
        }

        OriginalRearAxleData = RearAxleData;

        // Clones again so that further edits cannot reach the objects that were just promoted.
        RestoreValues();
    }
}
