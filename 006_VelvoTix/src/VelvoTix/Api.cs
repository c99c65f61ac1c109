/*
 * Declares the enumerations that the namespace's API uses to pass options: calculated radius
 * kinds, coupling and axle positions, steering types and limits, units, swept path types, clash
 * operations and their sources, drive direction, and selections for drawing, labels and analysis.
 * Most are single choices numbered from zero, while EVehicleError, ELabelsFlags, EDrawFlags and
 * EAnalysisType give each member its own bit so several can be combined with | and tested with &.
 * No methods or state are declared here.
 */
using Newtonsoft.Json;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Stream = System.IO.Stream;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace VelvoTix
{    
	/// ECalculatedRadiusOrAngle enumeration
    ///                             
    /// eMinimum
    /// eCentral
    /// eWallToWall
    /// eCurbToCurb
    public enum ECalculatedRadiusOrAngle
    {
    /// <summary>
    /// Explicit values fix each member's underlying integer, so reordering the members does not
    /// change the number a caller stores or compares.
    /// </summary>
    eMinimum = 0,
    eCentral = 1,
    eWallToWall = 2,
    eCurbToCurb = 3,
    };

    /// ECouplingPosition enumeration
    ///                             
    /// eFrontCoupling
    /// eRearCoupling
    public enum ECouplingPosition
    {
    eFrontCoupling = 0,
    eRearCoupling = 1,
    };

    /// ELibraryUnits enumeration
    ///                             
    /// eMetric
    /// eImperial
    public enum ELibraryUnits
    {
    eMetric = 0,
    eImperial = 1,
    };

    /// ERoutePoints enumeration
    ///                             
    /// eOriginal
    /// eParsed
    public enum ERoutePoints
    {
    eOriginal = 0,
    eParsed = 1,
    };

    /// ESteeringType enumeration
    ///                             
    /// eFrontSteering
    /// eRearSteering
    public enum ESteeringType
    {
    eFrontSteering = 0,
    eRearSteering = 1,
    };

    /// ESweptPathType enumeration
    ///                             
    /// eHorizontalSweptPath
    /// eVerticalSweptPath
    /// e3DSweptPath
    public enum ESweptPathType
    {
    eHorizontalSweptPath = 0,
    eVerticalSweptPath = 1,
    e3DSweptPath = 2,
    };

    /// EVehicleError enumeration
    ///                             
    /// eErrorNone
    /// eInvalidName
    /// eInvalidCompositionName
    /// eInvalidWheelbase
    /// eInvalidWidth
    /// eInvalidSteeringValue
    /// eInvalidBodyHeight
    /// eInvalidGroundOffset
    /// eInvalidLockToLockTime
    public enum EVehicleError
    {
    /// <summary>
    /// Each error is a distinct power of two, so one value can report several problems at once; for
    /// example, a bad wheelbase and a bad width give 4 | 8 = 12, and eErrorNone (0) means no bit is
    /// set.
    /// </summary>
    eErrorNone = 0,
    eInvalidName = 1,
    eInvalidCompositionName = 2,
    eInvalidWheelbase = 4,
    eInvalidWidth = 8,
    eInvalidSteeringValue = 16,
    eInvalidBodyHeight = 32,
    eInvalidGroundOffset = 64,
    eInvalidLockToLockTime = 128,
    };

    /// <summary>
    /// Members without explicit values take 0, 1, 2 and 3 in declaration order, so inserting a
    /// member shifts the numbers of those after it.
    /// </summary>
    public enum EClashOp
    {
        eClashEnvelope,
        eClashEnvelopeBuffer,
        eClashWheeltrace,
        eClashVehicleLoad
    };

    public enum ELabelsFlags
    {
        eLabelNone = 0,
        eLabelDistances = 1,
        eLabelLegend = 2,
        eLabelMaxRotations = 4,
        eLabelForwardReverseDrive = 8,
        eLabelSpeed = 16,
        eLagend = 32,
        /// <summary>
        /// Works out to 1 + 32 + 4 + 8 + 16 = 61, made from exactly the five members listed.
        /// </summary>
        eAllLabels = eLabelDistances | eLagend
                   | eLabelMaxRotations | eLabelForwardReverseDrive
                   | eLabelSpeed
    };

    public enum EDrawFlags
    {
        eNone = 0,
        eWheelbase = 1,
        eFrontAxles = 2,
        eRearAxles = 4,
        eFrontWheels = 8,
        eRearWheels = 16,
        eFrontCoupling = 32,
        eRearCoupling = 64,
        eBody = 128,
        eVerticalWheelbase = 256,
        eCuplings = eFrontCoupling | eRearCoupling,
        eWheels = eFrontWheels | eRearWheels,
        /// <summary>
        /// Combines the wheelbase, both axle sets and the vertical wheelbase: 1 | 2 | 4 | 256 =
        /// 263.
        /// </summary>
        eChassis = eWheelbase | eFrontAxles | eRearAxles | eVerticalWheelbase,
        /// <summary>
        /// Covers all nine single bits from 1 to 256, giving 511.
        /// </summary>
        eAll = eVerticalWheelbase | eChassis | eWheels | eCuplings | eBody
    }

    public enum EAnalysisType
    {
        eNoAnalysis = 0,
        eEnvelopeAnalysis = 1,
        eWheelsAnalysis = 2,
        eAxisAnalysis = 4,
        eHatchAnalysis = 8,
        eEnvelopeBufferAnalysis = 16,
        ePathVehicleTracesVBeginAnalysis = 32,
        ePathVehicleTracesVEndAnalysis = 64,
        ePathVehicleTracesHBeginAnalysis = 128,
        ePathVehicleTracesHEndAnalysis = 256,
        ePathVehicleTracesDirchangeAnalysis = 512,
        /// <summary>
        /// Equals 1 | 2 | 4 | 8 | 16 = 31, so the path trace bits from 32 to 512 are not part of it
        /// and must be added separately.
        /// </summary>
        eAllAnalysis = eEnvelopeAnalysis | eWheelsAnalysis | eAxisAnalysis | eHatchAnalysis | eEnvelopeBufferAnalysis
    }

    public enum EDrawingUnits
    {
        /// <summary>
        /// With eUnitless set to -1, the following members count on from it, so eMilimeters is 0,
        /// eMeters is 3 and eFeet is 5.
        /// </summary>
        eUnitless = -1,
        eMilimeters,
        eCentimeters,
        eDecimeters,
        eMeters,
        eInches,
        eFeet
    };

    public enum ESpeedUnits
    {
        eMetersPerSecond,
        eKilometersPerHour,
        eMilesPerHour
    };

    public enum ESteeringLimit
    {
        eSteeringAngle,
        eMaximumWheelAngle,
        eCurbToCurbRadius,
        eWallToWallRadius
    };

    public enum EAxlePosition
    {
        eFrontAxle,
        eRearAxle
    };

    public enum EClashOpSource
    {
        eClashSourceLayer,
        eClashSourceObjectId
    };

    public enum EDriveDirection
    {
        eDriveForward,
        eDriveBackward
    };
}
