// Replacement of the missing native swept-path engine (ZenvaNex) that 006_VelvoTix wraps,
// written from its callers: the swept-path entity and graph objects, which keep their
// settings, generators and clash operations.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvaNex
{
    internal sealed class ClashOperationData : EngineObject
    {
        public ulong Id = Module1.bgn();
        public EClashOp Operation;
        public EClashOpSource Source;
        public List<string> Layers = new List<string>();
        /// <summary>Host object ids (AcDbObjectId) of the watched objects.</summary>
        public List<IntPtr> Objects = new List<IntPtr>();
        public IntPtr MarkerBlockId;
        public bool IsEnabled = true;
    }

    internal sealed class ClashSettingsData : EngineObject
    {
        public bool Enabled;
        public readonly List<ClashOperationData> Operations = new List<ClashOperationData>();

        public override IEnumerable<EngineObject> Children() { return Operations; }

        public bool HasEnabledOperation { get { return Operations.Any(o => o.IsEnabled); } }
    }

    /// <summary>Colours, linetypes and the rest of an entity's look, by slot.</summary>
    internal enum EEntityStyle { Envelope, AxlesTrails, Vehicle, Route, Hatch, EnvelopeBuffer }

    internal sealed class EntityData : EngineObject
    {
        public readonly MultipleGeneratorData Generators = new MultipleGeneratorData();
        public readonly ClashSettingsData Clash = new ClashSettingsData();
        public string Name = "", Description = "", HatchPattern = "SOLID";
        public readonly Dictionary<EEntityStyle, object> Colors = new Dictionary<EEntityStyle, object>();
        public readonly Dictionary<EEntityStyle, IntPtr> Linetypes = new Dictionary<EEntityStyle, IntPtr>();
        public double HatchTransparency, EnvelopeBufferOffset, GuidedPathOffset;
        public bool IsGuidedPathReversed;
        public IntPtr GuidedPathId;
        public EAnalysisType AnalysisType = EAnalysisType.eEnvelopeAnalysis, ExtractType;
        public EDrawFlags VehicleGraphics = EDrawFlags.eAll;
        public byte DragFactor;
        /// <summary>Global step indexes at which the entity shows the vehicle.</summary>
        public readonly SortedSet<uint> DrawnVehicles = new SortedSet<uint>();

        public EntityData()
        {
            Generators.Owner = this;
            Clash.Owner = this;
        }

        public override IEnumerable<EngineObject> Children() { return new EngineObject[] { Generators, Clash }; }

        public int StepsCount { get { return Generators.Generators.Sum(g => g.Steps.Count); } }

        /// <summary>The step at a global index, counting through the generators in order.</summary>
        public DynamicVehicleData StepAt(uint index)
        {
            foreach (var g in Generators.Generators)
            {
                if (index < g.Steps.Count)
                {
                    return g.Steps[(int)index];
                }
                index -= (uint)g.Steps.Count;
            }
            return null;
        }

        /// <summary>
        /// Builds the swept path: one generator that drives the vehicle along the route as given (the
        /// caller hands a reversed guided path over already reversed).
        /// </summary>
        public bool Initialize(List<MiteroPointBulgeData> route, double step, double speed, VehicleData vehicle, ESweptPathType type,
            ELibraryUnits libraryUnits, EDrawingUnits drawingUnits)
        {
            if (route == null || route.Count < 2 || vehicle == null || step <= 0)
            {
                return false;
            }
            var g = GeneratorData.AlongRoute(vehicle, route, step, speed, type == ESweptPathType.eVerticalSweptPath);
            g.LibraryUnits = libraryUnits;
            g.DrawingUnits = drawingUnits;
            foreach (var old in Generators.Generators)
            {
                old.Release();
            }
            Generators.Generators.Clear();
            Generators.Take(g);
            Generators.Generators.Add(g);
            return true;
        }

        /// <summary>
        /// What the entity shows, in drawing units: the route (the path bit, eAxisAnalysis), the analyses of its analysis type
        /// and the vehicles at the drawn steps (and at the start, end and direction changes when asked), scaled from
        /// library units about the route start.
        /// </summary>
        public List<MiteroOutline> Display()
        {
            var list = new List<MiteroOutline>();
            if (Generators.Generators.Count == 0)
            {
                return list;
            }
            var first = Generators.Generators[0];
            var origin = first.Segments.Count > 0 ? first.Segments[0].Position : new AcGePoint3d();
            double scale = Module1.bgm(first.LibraryUnits == ELibraryUnits.eMetric, first.DrawingUnits);
            foreach (var g in Generators.Generators)
            {
                if (g.Segments.Count > 1 && (AnalysisType & EAnalysisType.eAxisAnalysis) != 0)
                {
                    list.Add(new MiteroOutline { Points = g.Segments.Select(v => v.Position).ToList(), Bulges = g.Segments.Select(v => v.Bulge).ToList(), Style = (int)EEntityStyle.Route });
                }
                foreach (var pair in new[]
                {
                    Tuple.Create(EAnalysisType.eEnvelopeAnalysis, EEntityStyle.Envelope),
                    Tuple.Create(EAnalysisType.eWheelsAnalysis, EEntityStyle.AxlesTrails),
                })
                {
                    if ((AnalysisType & pair.Item1) == 0)
                    {
                        continue;
                    }
                    foreach (var points in g.Analysis(pair.Item1, DragFactor))
                    {
                        list.Add(new MiteroOutline { Points = points, Bulges = points.Select(p => 0.0).ToList(), Style = (int)pair.Item2 });
                    }
                }
                if ((AnalysisType & EAnalysisType.eEnvelopeBufferAnalysis) != 0 && EnvelopeBufferOffset > 0)
                {
                    var buffer = new List<List<AcGePoint3d>>();
                    GeneratorData.OffsetEnvelope(g.Analysis(EAnalysisType.eEnvelopeAnalysis, DragFactor), EnvelopeBufferOffset, buffer, false);
                    list.AddRange(buffer.Select(points => new MiteroOutline { Points = points, Bulges = points.Select(p => 0.0).ToList(), Style = (int)EEntityStyle.EnvelopeBuffer }));
                }
            }
            // The vehicle at the start, at the end and where the drive direction changes, as the analysis type asks.
            var shown = new SortedSet<uint>(DrawnVehicles);
            var gens = Generators.Generators;
            uint at = 0;
            for (int i = 0; i < gens.Count; at += (uint)gens[i].Steps.Count, i++)
            {
                if (i > 0 && gens[i].Direction != gens[i - 1].Direction && (AnalysisType & EAnalysisType.ePathVehicleTracesDirchangeAnalysis) != 0)
                {
                    shown.Add(at);
                }
            }
            if ((AnalysisType & (EAnalysisType.ePathVehicleTracesHBeginAnalysis | EAnalysisType.ePathVehicleTracesVBeginAnalysis)) != 0)
            {
                shown.Add(0);
            }
            if (at > 0 && (AnalysisType & (EAnalysisType.ePathVehicleTracesHEndAnalysis | EAnalysisType.ePathVehicleTracesVEndAnalysis)) != 0)
            {
                shown.Add(at - 1);
            }
            foreach (var step in shown)
            {
                var d = StepAt(step);
                if (d != null)
                {
                    list.AddRange(d.Draw(VehicleGraphics, true).Select(o => { o.Style = (int)EEntityStyle.Vehicle; return o; }));
                }
            }
            foreach (var o in list)
            {
                o.Points = o.Points.Select(p => new AcGePoint3d(origin.x + (p.x - origin.x) * scale, origin.y + (p.y - origin.y) * scale, 0)).ToList();
            }
            return list;
        }
    }

    internal sealed class GraphData : EngineObject
    {
        public IntPtr SweptPathId;
        public AcGePoint3d Position;
        public double XScale = 1, YScale = 1, LabelsHeight = 1;
        public int LabelFlags;
        public ESpeedUnits SpeedUnits;
        public object ViewColor;
        public readonly Dictionary<uint, object> Colors = new Dictionary<uint, object>();
        public int Updates;

        // Label flags (VelvoTix.ELabelsFlags); the legend is either legend bit, 004 passes eLagend (32).
        private const int LabelDistances = 1, LabelLegend = 2 | 32, LabelMaxRotations = 4, LabelDirection = 8, LabelSpeed = 16;

        /// <summary>
        /// The graph of the analysis, in drawing units, placed at the position: the steering angle of the first unit (none
        /// in a vertical analysis) and the articulation angle of each further unit to the one ahead of it, in degrees times
        /// the Y scale, against the distance travelled (by the front wheelbase position, in reverse by the rear one), in
        /// library units times the X scale, both then scaled to drawing units as the analysis is; the label height is in
        /// library units too. Axes and labels take the view colour, a curve its unit's colour when one is set; message
        /// translates the label texts.
        /// </summary>
        public unsafe List<MiteroGraphPrimitive> Draw(EntityData analysis, Func<string, string> message)
        {
            var list = new List<MiteroGraphPrimitive>();
            if (analysis == null || analysis.StepsCount == 0)
            {
                return list;
            }
            var gens = analysis.Generators.Generators;
            var composition = analysis.StepAt(0).Composition();
            double s = Module1.bgm(gens[0].LibraryUnits == ELibraryUnits.eMetric, gens[0].DrawingUnits), h = LabelsHeight * s;
            var view = (IntPtr)HostBridge.Pointer(ViewColor);
            Func<double, double, AcGePoint3d> at = (distance, degrees) =>
                new AcGePoint3d(Position.x + distance * XScale * s, Position.y + degrees * YScale * s, Position.z);
            Action<AcGePoint3d, double, double, string> label = (p, dx, dy, text) => list.Add(new MiteroGraphPrimitive
            {
                Points = { new AcGePoint3d(p.x + dx, p.y + dy, p.z) }, Text = text, Height = h, Color = view
            });

            // (distance, degrees) of each unit's curve, and the distance at each generator's start.
            var curves = composition.Select(u => new List<Tuple<double, double>>()).ToList();
            var starts = new List<double>();
            double travelled = 0;
            foreach (var g in gens)
            {
                starts.Add(travelled);
                bool reverse = g.Direction == EDriveDirection.eDriveBackward;
                for (int i = 0; i < g.Steps.Count; i++)
                {
                    DynamicVehicleData d = g.Steps[i], p = i > 0 ? g.Steps[i - 1] : d;
                    travelled += reverse ? Math.Sqrt(Math.Pow(d.RearX - p.RearX, 2) + Math.Pow(d.RearY - p.RearY, 2))
                        : Math.Sqrt(Math.Pow(d.X - p.X, 2) + Math.Pow(d.Y - p.Y, 2));
                    var units = d.Composition();
                    for (int k = gens[0].IsVertical ? 1 : 0; k < units.Count && k < curves.Count; k++)
                    {
                        curves[k].Add(Tuple.Create(travelled, (k == 0 ? units[0].Delta : units[k].Articulation) * 180 / Math.PI));
                    }
                }
            }
            var values = curves.SelectMany(c => c.Select(v => v.Item2)).DefaultIfEmpty().ToList();
            double low = Math.Min(0, values.Min()), high = Math.Max(0, values.Max());
            list.Add(new MiteroGraphPrimitive { Points = { at(0, 0), at(travelled, 0) }, Color = view });
            list.Add(new MiteroGraphPrimitive { Points = { at(0, low), at(0, high) }, Color = view });
            for (int k = 0; k < curves.Count; k++)
            {
                if (curves[k].Count == 0)
                {
                    continue;
                }
                object color;
                var points = curves[k].Select(v => at(v.Item1, v.Item2)).ToList();
                list.Add(new MiteroGraphPrimitive { Points = points, Color = Colors.TryGetValue((uint)k, out color) ? (IntPtr)HostBridge.Pointer(color) : view });
                if ((LabelFlags & LabelMaxRotations) != 0)
                {
                    var max = curves[k].OrderByDescending(v => Math.Abs(v.Item2)).First();
                    label(at(max.Item1, max.Item2), 0, h / 2, max.Item2.ToString("0.0") + "\u00B0");
                }
                if ((LabelFlags & LabelLegend) != 0)
                {
                    label(points.Last(), h, 0, composition[k].Vehicle.Name);
                }
            }
            if ((LabelFlags & LabelLegend) != 0)
            {
                label(at(0, high), 0, h, string.IsNullOrEmpty(analysis.Name) ? message("Analysis") : analysis.Name);
            }
            for (int i = 0; i <= gens.Count; i++)
            {
                // The generators' starts, then the end of the analysis.
                double distance = i < gens.Count ? starts[i] : travelled;
                if ((LabelFlags & LabelDistances) != 0)
                {
                    label(at(distance, low), 0, -2 * h, message("Station:") + " " + distance.ToString("0.00"));
                }
                if (i == gens.Count)
                {
                    break;
                }
                if ((LabelFlags & LabelDirection) != 0)
                {
                    label(at(distance, low), 0, -4 * h, message("Direction:") + " " + message(gens[i].Direction == EDriveDirection.eDriveBackward ? "Reverse" : "Forward"));
                }
                if ((LabelFlags & LabelSpeed) != 0)
                {
                    // A generator's speed is in library units a second.
                    double metresPerSecond = gens[i].Speed * (gens[i].LibraryUnits == ELibraryUnits.eMetric ? 1 : 0.3048);
                    double speed = SpeedUnits == ESpeedUnits.eKilometersPerHour ? metresPerSecond * 3.6 : SpeedUnits == ESpeedUnits.eMilesPerHour ? metresPerSecond / 0.44704 : metresPerSecond;
                    label(at(distance, low), 0, -6 * h, message("Speed:") + " " + speed.ToString("0.0") + " " + new[] { "m/s", "km/h", "mph" }[(int)SpeedUnits]);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// One piece of a graph's drawing: a polyline through Points or, with Text, a label of that height at Points[0];
    /// in the colour behind Color (a native colour pointer, zero for none).
    /// </summary>
    public sealed class MiteroGraphPrimitive
    {
        public List<AcGePoint3d> Points = new List<AcGePoint3d>();
        public string Text;
        public double Height;
        public IntPtr Color;
    }

    /// <summary>Native swept-path entity (opaque; reached through Module1).</summary>
    public struct ZenvaNexEntity { }

    /// <summary>Native graph entity (opaque; reached through Module1).</summary>
    public struct ZenvaNexGraph { }

    /// <summary>Clash settings of an entity (opaque; reached through Module1).</summary>
    public struct ZenvaNexClashSettings { }

    /// <summary>Native clash operation (opaque; reached through Module1).</summary>
    public struct ZenvaNexClashOperation { }
}
