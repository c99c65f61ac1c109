/*
 * Drives an AutoCAD drag preview for placing a vehicle. Sampler reads either a cursor point or, in
 * rotation mode, an angle measured from the stored position, then places the dynamic vehicle with
 * that point and heading. WorldDraw then renders the vehicle's curves, scaled about its front
 * wheelbase position. A rotation run uses the position passed to the constructor as its base
 * point. Samples within JigEpsilon of the last accepted one return NoChange, which skips needless
 * redraws.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using VelvoTix;

namespace UiConnector;

public class JigVehicleStartPosition : DrawJig
{
    /// <summary>
    /// Chosen in the constructor: the vertical subclass when isVertical is set, otherwise the plain
    /// dynamic vehicle.
    /// </summary>
    public MiteroDynamicVehicleMgd DynamicVehicle;

    /// <summary>
    /// Converts library units to drawing units. It is computed once in the constructor and applied
    /// to every curve at draw time.
    /// </summary>
    private double ScaleFactor { get; set; }

    private double Angle { get; set; }

    private bool IsRotation { get; set; }

    private Point3d Position
    {
        get;
        set;
    } = Point3d.Origin;

    private bool IsComposition
    {
        get;
        set;
    } = true;

    private bool IsVertical
    {
        get;
        set;
    } = true;

    public Color VehicleColor
    {
        get;
        set;
    } = Color.FromColorIndex(ColorMethod.ByLayer, 256);

    public string PredefinedMessage
    {
        get;
        set;
    } = string.Empty;

    /// <summary>
    /// Last accepted sample for each mode. Each stays null until its first sample, so the first
    /// point or angle is always applied.
    /// </summary>
    private Point3d? _previousPosition;
    private double? _previousAngle;

    public JigVehicleStartPosition(MiteroVehicleMgd miteroVehicle, Point3d sPosition, bool isRotation, bool isComposition, bool isVertical, ELibraryUnits eLibraryUnits)
    {
        if (!isVertical)
            DynamicVehicle = new MiteroDynamicVehicleMgd(miteroVehicle);
        else
            DynamicVehicle = new MiteroDynamicVerticalVehicleMgd(miteroVehicle);

        Position = sPosition;
        IsRotation = isRotation;
        IsComposition = isComposition;
        IsVertical = isVertical;
        VehicleColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        PredefinedMessage = string.Empty;

        _previousPosition = null;
        _previousAngle = null;

        // Reads the drawing units from the current global template, so a template change after
        // construction is not picked up by this jig.
        EDrawingUnits eDrawingUnits = (EDrawingUnits)MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate().Settings.DrawingUnits;
        ScaleFactor = VelvoTix.MiteroUtils.ScaleFactor(eLibraryUnits == ELibraryUnits.eMetric, eDrawingUnits);
    }

    protected override bool WorldDraw(WorldDraw draw)
    {
        var vehicles = new List<Curve>();
        // The vehicle fills the list with new curves on each redraw, and each curve is disposed
        // right after rendering.
        if (DynamicVehicle.draw(vehicles, EDrawFlags.eAll, IsComposition))
        {
            foreach (var curve in vehicles)
            {
                using (curve)
                {
                    draw.SubEntityTraits.TrueColor = VehicleColor.EntityColor;
                    curve.Color = VehicleColor;
                    // Scaling about the front wheelbase position keeps that point fixed while the
                    // outline grows or shrinks around it.
                    curve.TransformBy(Matrix3d.Scaling(ScaleFactor, DynamicVehicle.frontWheelbasePosition()));
                    curve.WorldDraw(draw);
                }
            }
        }

        vehicles.Clear();

        return true;
    }

    protected override SamplerStatus Sampler(JigPrompts prompts)
    {
        string message = PredefinedMessage;

        PromptResult result;

        if (!IsRotation)
        {
            if (message.Length == 0)
                message = Environment.NewLine + MiteroUiStrings.Instance().PickVehiclePositionPrompt;

            var jpo = new JigPromptPointOptions(message);
            // The continue keyword is offered only when the caller set no message of its own.
            if (PredefinedMessage.Length == 0)
                jpo.SetMessageAndKeywords(Environment.NewLine + MiteroUiStrings.Instance().PickVehiclePositionPrompt + "[" + MiteroUiStrings.Instance().ContinueSimulationKeyword + "]:", MiteroUiStrings.Instance().ContinueSimulationKeyword);

            result = prompts.AcquirePoint(jpo);
        }
        else
        {
            if (message.Length == 0)
                message = Environment.NewLine + MiteroUiStrings.Instance().SelectVehicleDirectionPrompt;
            JigPromptAngleOptions jpao = new JigPromptAngleOptions(message);
            jpao.DefaultValue = 0;
            // Enter without input is accepted, and the rubber band is drawn from Position as the
            // base point.
            jpao.UserInputControls = UserInputControls.NullResponseAccepted;
            jpao.BasePoint = Position;
            jpao.Cursor = CursorType.RubberBand;
            jpao.UseBasePoint = true;

            result = prompts.AcquireAngle(jpao);
        }

        if (result.Status == PromptStatus.Cancel)
            return SamplerStatus.Cancel;

        // A keyword reply returns OK without moving the vehicle or updating the stored samples.
        if (result.Status == PromptStatus.Keyword)
            return SamplerStatus.OK;

        if (!IsRotation)
        {
            Position = ((PromptPointResult)result).Value;
            if (_previousPosition != null && (_previousPosition.Value.DistanceTo(Position) < MiteroStaticWindowsAndVaribles.JigEpsilon))
                return SamplerStatus.NoChange;

            _previousPosition = Position;
        }
        else
        {
            Angle = ((PromptDoubleResult)result).Value;
            // An angle within JigEpsilon of the last accepted one returns NoChange.
            if (_previousAngle != null && Math.Abs(Math.Abs(_previousAngle.Value) - Math.Abs(Angle)) < MiteroStaticWindowsAndVaribles.JigEpsilon)
                return SamplerStatus.NoChange;

            _previousAngle = Angle;
        }

        var vehicleComposition = DynamicVehicle.vehicle().vehicleComposition();
        // Builds one angle for each unit after the first. For example, a composition of 3 units
        // gets 2 entries, each equal to Angle.
        var vehicleAngles = new List<double>(vehicleComposition.Count);
        for (int i = 1; i < vehicleComposition.Count; ++i)
            vehicleAngles.Add(Angle);

        MiteroDynamicVehicleMgd.placeVehicle(DynamicVehicle, Position, Angle, 0, vehicleAngles);

        return SamplerStatus.OK;
    }
}
