/*
 * Cloneable template bundling drawing units and a metric flag, vehicle speed and step,
 * mid-ordinate distance, a duplicate-combination prefix, a built-in flag, and one settings object
 * each for graph, horizontal and vertical analysis, turn prediction and reports.
 * ISweptGeneralSettings lists, adds, removes and fetches templates by id.
 */
using Mitero.Shared;
using Mitero.UIContext.IServices;

namespace Mitero.UIContext.IModels
{
    public interface ISweptTemplateSetttings:
        IamCloned,
        IModel
    {
        string DrawingUnits { get; set; }

        string DuplicateCombinationPrefix { get; set; }

        IGraphSettings GraphSettings { get; set; }

        IHorizontalanalysisSettings HorizontalAnalysisSettings { get; set; }

        bool IsBuiltIn { get; set; }

        bool IsMetric { get; set; }

        double MidOrdinateDistance { get; set; }

        ITurnPredictionSettings TurnPredictSettings { get; set; }

        IVehicleReportsSettings VehicleReportsSettings { get; set; }

        double VehicleSpeed { get; set; }

        double VehicleStep { get; set; }

        IVerticalanalysisSettings VerticalAnalysisSettings { get; set; }
    }
}
