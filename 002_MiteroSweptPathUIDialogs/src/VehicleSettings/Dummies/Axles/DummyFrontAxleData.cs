/*
 * Front axle placeholder that starts as a turning axle and is removed by its Id through the
 * front-axle call.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies.Axles;

internal class DummyFrontAxleData : DummyAxleData, IFrontAxlesData
{
    #region C'tor

    public DummyFrontAxleData()
    {
        // This runs after the base constructor, so it replaces the randomly picked axle kind.
        AxleType = AxleKind.Turning;
    }

    #endregion

    public override void Remove()
    {
        SweptPathUIGlobals.LibService.RemoveFrontAxle(Id);
    }
}
