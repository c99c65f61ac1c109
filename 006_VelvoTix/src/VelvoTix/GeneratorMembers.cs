using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace VelvoTix
{
    public partial class MiteroDynamicVehicleMgd
    {
        /// <summary>
        /// Centre of the front axle group (the hitch point of a trailer), in library units.
        /// </summary>
        public unsafe Point3d frontWheelbasePosition()
        {
            var value = UnmanagedObject->frontWheelbasePosition();

            GC.KeepAlive(this);
            return MiteroUtils.ToAcPoint3d(value);
        }

        /// <summary>
        /// Centre of the rear axle group, one wheelbase behind the front wheelbase position.
        /// </summary>
        public unsafe Point3d rearWheelbasePosition()
        {
            var value = UnmanagedObject->rearWheelbasePosition();

            GC.KeepAlive(this);
            return MiteroUtils.ToAcPoint3d(value);
        }

        /// <summary>
        /// Adds the outline curves of the vehicle in this pose (of the whole composition when
        /// composition is true) to curves. Returns false when nothing was drawn.
        /// </summary>
        public unsafe bool draw(List<Curve> curves, EDrawFlags flags = EDrawFlags.eAll, bool composition = true)
        {
            var outlines = UnmanagedObject->draw((ZenvaNex.EDrawFlags)flags, composition);

            GC.KeepAlive(this);
            return MiteroUtils.ToCurves(outlines, curves);
        }

        /// <summary>
        /// Poses the composition: the front wheelbase position (positionType 0) or the rear one (1)
        /// of the first unit at position with the given heading, and each following unit at its
        /// heading in trailerAngles.
        /// </summary>
        public static unsafe bool placeVehicle(MiteroDynamicVehicleMgd dynamicVehicle, Point3d position, double angle, int positionType,
            List<double> trailerAngles)
        {
            bool value = dynamicVehicle.UnmanagedObject->place(MiteroUtils.ToAcGePoint3d(position), angle, positionType, trailerAngles);

            GC.KeepAlive(dynamicVehicle);
            return value;
        }
    }

    public partial class ZenvaNexGeneratorMgd
    {
        /// <summary>
        /// Adds the outline curves of the composition at a step to curves.
        /// </summary>
        public unsafe bool drawDynamicVehicleAt(uint position, List<Curve> curves)
        {
            var outlines = UnmanagedObject->drawDynamicVehicleAt(position);

            GC.KeepAlive(this);
            return outlines != null && MiteroUtils.ToCurves(outlines, curves);
        }

        /// <summary>
        /// The route the generator drove, as points with bulges.
        /// </summary>
        public unsafe List<MiteroPointBulge> segments()
        {
            var value = UnmanagedObject->segments();

            GC.KeepAlive(this);
            return MiteroUtils.ToPointBulges(value);
        }

        /// <summary>
        /// Analysis outlines of the steps: for eEnvelopeAnalysis one closed outline for each unit of
        /// the composition, for eWheelsAnalysis the trace of each wheel centre, for eAxisAnalysis
        /// the traces of the front and rear wheelbase positions. dragFactor (0-255) simplifies the
        /// envelopes.
        /// </summary>
        public unsafe List<List<Point3d>> generateAnalysis(EAnalysisType type, uint dragFactor, WorldDraw draw)
        {
            var value = UnmanagedObject->generateAnalysis((ZenvaNex.EAnalysisType)type, dragFactor);

            GC.KeepAlive(this);
            return MiteroUtils.ToAcPoint3d(value);
        }

        /// <summary>
        /// A route curve (polyline, line or arc) as points with bulges, as drawn
        /// (ERoutePoints.eOriginal) or parsed into short straight pieces (eParsed).
        /// </summary>
        public static unsafe List<MiteroPointBulge> CurveToSegmentPoints(Entity curve, int routePoints)
        {
            var value = ZenvaNex.ZenvaNexGenerator.curveToSegmentPoints((AcDbEntity*)((Autodesk.AutoCAD.Runtime.DisposableWrapper)curve).UnmanagedObject.ToPointer(),
                routePoints == (int)ERoutePoints.eParsed);

            GC.KeepAlive(curve);
            return MiteroUtils.ToPointBulges(value);
        }
    }

    public partial class ZenvaNexMultipleGeneratorMgd
    {
        /// <summary>
        /// Grows each closed envelope outline by offset (round corners) into result, for the
        /// safety buffer; doubleSide adds the inner offset as well.
        /// </summary>
        public static bool offsetEnvelope(List<List<Point3d>> envelopes, double offset, ref List<List<Point3d>> result, bool doubleSide)
        {
            var source = new List<List<AcGePoint3d>>();
            foreach (var envelope in envelopes)
            {
                source.Add(MiteroUtils.ToAcGePoint3d(envelope));
            }

            var offsetEnvelopes = new List<List<AcGePoint3d>>();
            if (!ZenvaNex.ZenvaNexMultipleGenerator.offsetEnvelope(source, offset, offsetEnvelopes, doubleSide))
            {
                return false;
            }

            if (result == null)
            {
                result = new List<List<Point3d>>();
            }
            result.AddRange(MiteroUtils.ToAcPoint3d(offsetEnvelopes));
            return true;
        }
    }

    public partial class ZenvaNexRouteGeneratorMgd
    {
        /// <summary>
        /// Drives forward from the start pose towards target with the steering turning no faster
        /// than the lock-to-lock time allows at speed, so the path gets transition spirals.
        /// </summary>
        public static unsafe ZenvaNexGeneratorMgd SimulateSpiralCurve(double speed, double step, Point3d target, MiteroDynamicVehicleMgd start)
        {
            var generator = ZenvaNex.ZenvaNexGenerator.simulateSpiralCurve(speed, step, MiteroUtils.ToAcGePoint3d(target), start.UnmanagedObject,
                ZenvaNex.EDriveDirection.eDriveForward);

            GC.KeepAlive(start);
            return new ZenvaNexGeneratorMgd(generator, true);
        }

        /// <summary>
        /// Drives from the start pose towards target, forward or in reverse, steering at once (on
        /// arcs within the maximum steering angle).
        /// </summary>
        public static unsafe ZenvaNexGeneratorMgd SimulateNoSpiral(double step, Point3d target, MiteroDynamicVehicleMgd start, EDriveDirection direction)
        {
            var generator = ZenvaNex.ZenvaNexGenerator.simulateNoSpiral(step, MiteroUtils.ToAcGePoint3d(target), start.UnmanagedObject,
                (ZenvaNex.EDriveDirection)direction);

            GC.KeepAlive(start);
            return new ZenvaNexGeneratorMgd(generator, true);
        }

        /// <summary>
        /// Three quarter-turn drives from the start pose: at full left lock, full right lock and
        /// straight on.
        /// </summary>
        public static unsafe bool SimulateTurnPredictions(MiteroDynamicVehicleMgd start, double speed, double step, bool hasSpirals,
            EDriveDirection direction, ref ZenvaNexGeneratorMgd left, ref ZenvaNexGeneratorMgd right, ref ZenvaNexGeneratorMgd straight)
        {
            ZenvaNex.ZenvaNexGenerator* pLeft = null, pRight = null, pStraight = null;
            if (!ZenvaNex.ZenvaNexGenerator.simulateTurnPredictions(start.UnmanagedObject, speed, step, hasSpirals, (ZenvaNex.EDriveDirection)direction,
                &pLeft, &pRight, &pStraight))
            {
                return false;
            }

            left = new ZenvaNexGeneratorMgd(pLeft, true);
            right = new ZenvaNexGeneratorMgd(pRight, true);
            straight = new ZenvaNexGeneratorMgd(pStraight, true);

            GC.KeepAlive(start);
            return true;
        }
    }
}
