using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TellaVan;
using Xunit;

namespace VelvoTix.Tests
{
    /// <summary>
    /// The swept-path engine through the VelvoTix wrappers, used the way the plug-in uses them.
    /// </summary>
    public class SweptPathTests
    {
        private static readonly Point3d BendCentre = new Point3d(30, 10, 0);

        private static MiteroVehicleMgd Rigid()
        {
            return MiteroVehicleMgd.CreateBasicVehicle("Truck", EVehicleType.eTruckMedium, 6, 2.0, 2.5, 12, 0.3, 1.0, 1.2, 2.0);
        }

        private static MiteroVehicleMgd TractorWithSemiTrailer()
        {
            var tractor = MiteroVehicleMgd.CreateBasicVehicle("Tractor", EVehicleType.eTractor, 3.8, 2.0, 2.5, 12, 0.3, 1.0, 1.4, 0.8);
            tractor.rearCoupling().setIsEnabled(true);
            tractor.rearCoupling().setOffset(-0.5);
            var trailer = MiteroVehicleMgd.CreateBasicVehicle("Trailer", EVehicleType.eSemiTrailer, 8, 2.0, 2.5, 12, 0.3, 1.0, 1.5, 2.5);
            trailer.frontCoupling().setIsEnabled(true);
            Assert.True(tractor.setChildVehicle(trailer));
            tractor.setCompositionName("Semi");
            trailer.setCompositionName("Semi");
            return tractor;
        }

        /// <summary>Straight, a 90 degree left bend of radius 10 about (30, 10), straight.</summary>
        private static ZenvaNexEntityMgd DriveAlongBend(MiteroVehicleMgd vehicle)
        {
            var route = new Polyline();
            route.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
            route.AddVertexAt(1, new Point2d(30, 0), Math.Tan(Math.PI / 8), 0, 0);
            route.AddVertexAt(2, new Point2d(40, 10), 0, 0, 0);
            route.AddVertexAt(3, new Point2d(40, 40), 0, 0, 0);
            var entity = new ZenvaNexEntityMgd();
            Assert.True(entity.initialize(route, 0.5, 10, vehicle, ESweptPathType.eHorizontalSweptPath, ELibraryUnits.eMetric, EDrawingUnits.eMeters));
            return entity;
        }

        /// <summary>Smallest distance from the bend centre of each unit's front and rear wheelbase positions.</summary>
        private static double[] SmallestRadii(ZenvaNexEntityMgd entity)
        {
            double[] radii = null;
            for (uint i = 0; i < entity.dynamicStepsCount(0); i++)
            {
                var distances = entity.dynamicVehicleAt(0, i).dynamicVehicleComposition()
                    .SelectMany(u => new[] { u.frontWheelbasePosition(), u.rearWheelbasePosition() })
                    .Select(p => p.DistanceTo(BendCentre)).ToArray();
                radii = radii == null ? distances : radii.Zip(distances, Math.Min).ToArray();
            }
            return radii;
        }

        [Fact]
        public void RigidVehicleRearAxleRunsInsideFrontAxleOnBend()
        {
            var radii = SmallestRadii(DriveAlongBend(Rigid()));

            Assert.Equal(10, radii[0], 1);
            // wheelbase 6 on radius 10: the rear axle tracks towards sqrt(100 - 36) = 8
            Assert.InRange(radii[1], 7.9, 9.5);
        }

        [Fact]
        public void SemiTrailerRunsInsideItsTractorOnBend()
        {
            var radii = SmallestRadii(DriveAlongBend(TractorWithSemiTrailer()));

            Assert.Equal(10, radii[0], 1);
            Assert.True(radii[1] < radii[0] - 0.3);
            Assert.True(radii[3] < radii[1] - 1.0);
        }

        private static bool Covers(List<Point3d> ring, Point3d p)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                Point3d a = ring[i], b = ring[j];
                var ab = b - a;
                double t = Math.Max(0, Math.Min(1, (p - a).DotProduct(ab) / Math.Max(ab.DotProduct(ab), 1e-18)));
                if (p.DistanceTo(a + ab * t) < 1e-3)
                {
                    return true;
                }
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        [Fact]
        public void EnvelopeOfEachUnitContainsItsBodyAtEveryStep()
        {
            var start = new MiteroDynamicVehicleMgd(TractorWithSemiTrailer());
            var generator = ZenvaNexRouteGeneratorMgd.SimulateNoSpiral(0.5, new Point3d(15, 25, 0), start, EDriveDirection.eDriveForward);
            var envelopes = generator.generateAnalysis(EAnalysisType.eEnvelopeAnalysis, 0, null);

            Assert.True(generator.dynamicVehiclesCount() > 20);
            Assert.Equal(2, envelopes.Count);
            for (uint i = 0; i < generator.dynamicVehiclesCount(); i++)
            {
                var units = generator.dynamicVehicleAt(i).dynamicVehicleComposition();
                for (int u = 0; u < units.Count; u++)
                {
                    var body = new List<Curve>();
                    Assert.True(units[u].draw(body, EDrawFlags.eBody, false));
                    var outline = (Polyline)body.Single();
                    for (int k = 0; k < outline.NumberOfVertices; k++)
                    {
                        Assert.True(Covers(envelopes[u], outline.GetPoint3dAt(k)), $"step {i} unit {u} corner {k}");
                    }
                }
            }
        }

        [Fact]
        public void StraightDrivingGivesEnvelopeAsWideAsTheBody()
        {
            var generator = ZenvaNexRouteGeneratorMgd.SimulateNoSpiral(0.5, new Point3d(30, 0, 0), new MiteroDynamicVehicleMgd(Rigid()), EDriveDirection.eDriveForward);
            var envelope = generator.generateAnalysis(EAnalysisType.eEnvelopeAnalysis, 0, null).Single();

            Assert.Equal(2.5, envelope.Max(p => p.Y) - envelope.Min(p => p.Y), 3);
            // from the rear of the body at the start (-8) to its front at the end (30 + 1.2)
            Assert.InRange(envelope.Max(p => p.X) - envelope.Min(p => p.X), 39.1, 39.3);
        }

        [Fact]
        public void RadiusAndSteeringAngleAreInverse()
        {
            double rear = MiteroVehicleMgd.radiusFromSteeringAngle(6, 0.5, false);
            double front = MiteroVehicleMgd.radiusFromSteeringAngle(6, 0.5, true);

            Assert.Equal(6 / Math.Tan(0.5), rear, 9);
            Assert.Equal(6 / Math.Sin(0.5), front, 9);
            Assert.Equal(0.5, MiteroVehicleMgd.steeringAngleFromRadius(6, rear, false), 9);
            Assert.Equal(0.5, MiteroVehicleMgd.steeringAngleFromRadius(6, front, true), 9);
        }

        [Theory]
        [InlineData(ESteeringLimit.eSteeringAngle, ECalculatedRadiusOrAngle.eCentral, false, 0.5)]
        [InlineData(ESteeringLimit.eMaximumWheelAngle, ECalculatedRadiusOrAngle.eMinimum, false, 0.6)]
        [InlineData(ESteeringLimit.eCurbToCurbRadius, ECalculatedRadiusOrAngle.eCurbToCurb, true, 12.0)]
        [InlineData(ESteeringLimit.eWallToWallRadius, ECalculatedRadiusOrAngle.eWallToWall, true, 13.5)]
        public void MaxSteeringAngleReproducesItsSteeringLimit(ESteeringLimit limit, ECalculatedRadiusOrAngle kind, bool isRadius, double value)
        {
            var vehicle = Rigid();
            vehicle.setSteeringLimit(new MiteroSteeringLimitMgd(value, limit));
            var dynamicVehicle = new MiteroDynamicVehicleMgd(vehicle);
            dynamicVehicle.setBicycleWheelAngle(vehicle.maxSteeringAngle());

            Assert.Equal(value, dynamicVehicle.radiusOrAngle(kind, isRadius), 6);
        }

        [Fact]
        public void LibraryWithCompositionSurvivesJsonRoundTrip()
        {
            var library = new MiteroVehicleLibraryMgd();
            library.setName("Trucks");
            var tractor = TractorWithSemiTrailer();
            tractor.setUserDefinedBody(ESweptPathType.eHorizontalSweptPath, new List<Point3d> { new Point3d(1, 1, 0), new Point3d(-5, 1, 0), new Point3d(-5, -1, 0) });
            Assert.True(library.addVehicle(tractor));
            Assert.True(library.addVehicle(tractor.childVehicle()));
            string json = JsonMiteroLibrary.Serialize((JsonMiteroLibrary)library.jsonObject());

            var copy = new MiteroVehicleLibraryMgd();
            Assert.True(copy.fromJsonObject(JsonMiteroLibrary.Deserialize(json)));

            Assert.Equal(json, JsonMiteroLibrary.Serialize((JsonMiteroLibrary)copy.jsonObject()));
            Assert.Same(copy.vehicleAt(1), copy.vehicleAt(0).childVehicle());
            Assert.Equal(tractor.maxSteeringAngle(), copy.vehicleAt(0).maxSteeringAngle(), 12);
        }

        [Fact]
        public void ValidateFlagsEachFault()
        {
            var vehicle = Rigid();
            Assert.Equal(EVehicleError.eErrorNone, vehicle.validate());

            vehicle.setName("");
            vehicle.setWidth(1.5);

            Assert.Equal(EVehicleError.eInvalidName | EVehicleError.eInvalidWidth, vehicle.validate());
        }

        [Fact]
        public void OffsetEnvelopeGrowsOutlineByTheBuffer()
        {
            var square = new List<List<Point3d>>
            {
                new List<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 0), new Point3d(0, 0, 0) }
            };
            var result = new List<List<Point3d>>();

            Assert.True(ZenvaNexMultipleGeneratorMgd.offsetEnvelope(square, 1.0, ref result, false));

            var ring = result.Single();
            double area = 0;
            for (int i = 0; i + 1 < ring.Count; i++)
            {
                area += ring[i].X * ring[i + 1].Y - ring[i + 1].X * ring[i].Y;
            }
            // 10 x 10 grown by 1: 100 + 4 x 10 + a circle of radius 1
            Assert.InRange(Math.Abs(area) / 2, 143.0, 100 + 40 + Math.PI + 1e-6);
            Assert.Equal(-1, ring.Min(p => p.X), 3);
        }
    }
}
