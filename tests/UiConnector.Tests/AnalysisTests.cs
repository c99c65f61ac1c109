/*
 * Runs analyses through the command entry points and checks what they store and draw. Analyse
 * builds an analysis on a picked path from a pick point and an offset, and the tests read back its
 * route points, per-step dynamic vehicles and generator info through Open and Read. Settings gives
 * the current template's horizontal or vertical analysis settings that the analysis is expected to
 * copy. The two Drawn helpers replay an entity's WorldDraw into a recorder so that envelope points
 * can be checked by colour, or graph primitives by kind. Graph and profile creation take scripted
 * answers from HostFixture.Input, and the entities they add are found by comparing ModelSpace()
 * before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using BrimeRix.ACADLib;
using UiConnector.Settings;
using VelvoTix;
using Xunit;
using static UiConnector.Tests.HostFixture;

namespace UiConnector.Tests
{
    /// <summary>
    /// The analyses in the drawing, run behind the licence gate as the commands run them: guided
    /// drive, vertical clearance, graph and profile.
    /// </summary>
    [Collection("Host")]
    public class AnalysisTests
    {
        /// <summary>
        /// Picks by the kind of sweep: true for a vertical clearance analysis, false for a
        /// horizontal one.
        /// </summary>
        private static ZenvaNexAnalysisSettings Settings(bool vertical)
        {
            var template = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
            return vertical ? template.Settings.VerticalAnalysisSettings : template.Settings.HorizontalAnalysisSettings;
        }

        /// <summary>What the entity draws, by colour.</summary>
        private static List<Point3d> Drawn(Entity entity, Color color)
        {
            var wd = new WorldDraw();
            entity.WorldDraw(wd);
            // Keeps only the primitives whose true colour equals the given colour's, then flattens
            // their points into one list, so every primitive drawn in that colour is checked
            // together.
            return wd.Geometry.Recorded.Where(p => p.Color.TrueColor == color.EntityColor.TrueColor).SelectMany(p => p.Points).ToList();
        }

        /// <summary>What the entity draws.</summary>
        private static List<DrawnPrimitive> Drawn(ObjectId id)
        {
            // The recorder is filled inside Open, and its primitives, with their kind, points,
            // text and radius, are returned after the entity is closed.
            var wd = new WorldDraw();
            Open<Entity>(id, entity => entity.WorldDraw(wd));
            return wd.Geometry.Recorded;
        }

        [Fact]
        public void GuidedDriveFollowsThePickedPath()
        {
            var path = UTurn();
            var pathId = Add(path);
            var paths = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings;
            ulong defaultVehicle = paths.DefaultVehicleId;

            // Picked at (0.5,0.5), near the path start, with an offset of 1.
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, new Point3d(0.5, 0.5, 0), 1);

            // Demo mode (the licence stand-in's): the demo library's truck drives, with its trailer; the default vehicle stays.
            Assert.Equal(defaultVehicle, paths.DefaultVehicleId);
            var analysis = Settings(false);
            Open<ZenvaNexEntityMgd>(id, sp =>
            {
                Assert.Equal(pathId, sp.guidedPathId());
                Assert.Equal(new[] { "Truck (Demo)", "Trailer (Demo)" }, sp.vehicle().vehicleComposition().Select(v => v.name()));
                Assert.Equal(analysis.HatchPattern, sp.hatchPattern());
                Assert.Equal(new EntityColor(analysis.EnvelopeColor).TrueColor, sp.envelopeColor().EntityColor.TrueColor);
                // The analysis type is the template's graphics style with the hatch flag cleared,
                // so a style that includes hatching still compares equal.
                Assert.Equal((EAnalysisType)analysis.GraphicsStyle & ~EAnalysisType.eHatchAnalysis, sp.analysisType());

                // The route is the path offset by 1, driven from its start to its end a step at a time; the envelope
                // covers the path and stays within three vehicle widths of it (the trailer cuts inside the tight turn).
                var routeStart = sp.routePoints(0)[0].Position;
                // The route's first point lies 1 from the path, the requested offset, to six
                // decimals.
                Assert.Equal(1, path.GetClosestPointTo(routeStart, false).DistanceTo(routeStart), 6);
                uint steps = sp.dynamicStepsCount(0);
                // A path of length L must give no fewer than L / Step steps.
                Assert.True(steps >= path.GetLength() / sp.generatorInfo(0).Step);
                // The last front position may sit the offset of 1 away from the path end, plus a
                // small tolerance.
                Assert.True(sp.dynamicVehicleAt(0, steps - 1).frontWheelbasePosition().DistanceTo(path.EndPoint) <= 1 + 1e-6);
                var envelope = Drawn(sp, sp.envelopeColor());
                // These bounds are the extents expected of the U-turn; an envelope falling short
                // on any side would leave part of the path uncovered.
                Assert.True(envelope.Min(p => p.X) <= 0 && envelope.Min(p => p.Y) <= 0 && envelope.Max(p => p.X) >= 45 && envelope.Max(p => p.Y) >= 30);
                // Passing true measures to the path's extension, so envelope points beyond its
                // ends are not counted as far off.
                Assert.All(envelope, p => Assert.True(path.GetClosestPointTo(p, true).DistanceTo(p) < 3 * sp.vehicle().width()));
            });
        }

        [Fact]
        public void APathPickedNearItsEndIsDrivenFromItsEnd()
        {
            var path = UTurn();
            var pathId = Add(path);

            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, path.EndPoint, 0);

            Open<ZenvaNexEntityMgd>(id, sp =>
            {
                // Picking the end point reverses the guide: the first step stands exactly at the
                // path end and the last within 1e-6 of its start.
                Assert.True(sp.isGuidedPathReversed());
                Assert.Equal(path.EndPoint, sp.dynamicVehicleAt(0, 0).frontWheelbasePosition());
                Assert.True(sp.dynamicVehicleAt(0, sp.dynamicStepsCount(0) - 1).frontWheelbasePosition().DistanceTo(path.StartPoint) < 1e-6);
            });
        }

        [Fact]
        public void VerticalClearanceUsesTheVerticalSettings()
        {
            // a level profile over a crest
            var path = Pline(1, 0, 0, 0, 30, 0, -0.1, 60, 0, 0, 90, 0, 0);
            var pathId = Add(path);

            // A vertical sweep picked at the profile's start, with no offset.
            var id = Analyse(ESweptPathType.eVerticalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, new Point3d(0, 0, 0), 0);

            var analysis = Settings(true);
            Open<ZenvaNexEntityMgd>(id, sp =>
            {
                Assert.True(sp.generatorInfo(0).IsVertical);
                Assert.True(sp.dynamicStepsCount(0) >= path.GetLength() / sp.generatorInfo(0).Step);
                Assert.Equal((EAnalysisType)analysis.GraphicsStyle & ~EAnalysisType.eHatchAnalysis, sp.analysisType());
                Assert.Equal(new EntityColor(analysis.EnvelopeColor).TrueColor, sp.envelopeColor().EntityColor.TrueColor);
                // the side of the body stands on the profile: on the level part from its underside up to its top, higher over the crest
                var envelope = Drawn(sp, sp.envelopeColor());
                // Points with x < 10 lie on the level start of the profile, so their lowest and
                // highest y equal the body's ground offset and height.
                Assert.Equal(sp.vehicle().bodyMinGroundOffset(), envelope.Where(p => p.X < 10).Min(p => p.Y), 6);
                Assert.Equal(sp.vehicle().bodyMaxHeight(), envelope.Where(p => p.X < 10).Max(p => p.Y), 6);
                // 1.5 + bodyMaxHeight − 0.1 is bodyMaxHeight + 1.4, so somewhere the envelope
                // climbs well above the level part's top.
                Assert.True(envelope.Max(p => p.Y) > 1.5 + sp.vehicle().bodyMaxHeight() - 0.1);
            });
        }

        [Fact]
        public void ACirclePathIsDrivenRound()
        {
            var centre = new Point3d(0, 100, 0);
            var circleId = Add(new Circle(centre, Vector3d.ZAxis, 20));

            // (20,100) lies on the circle, at its point furthest toward +x.
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), circleId, new Point3d(20, 100, 0), 0);

            Open<ZenvaNexEntityMgd>(id, sp =>
            {
                uint steps = sp.dynamicStepsCount(0);
                // One full round: at least 2π·20 ≈ 125.7 divided by Step.
                Assert.True(steps >= 2 * Math.PI * 20 / sp.generatorInfo(0).Step);
                for (uint step = 0; step < steps; step++)
                {
                    // Precision 2 rounds both values to two decimals, so every front position
                    // stays within about 0.005 of radius 20.
                    Assert.Equal(20, sp.dynamicVehicleAt(0, step).frontWheelbasePosition().DistanceTo(centre), 2);
                }
                // The last step returns to the first step's position, closing the loop.
                Assert.Equal(0, sp.dynamicVehicleAt(0, steps - 1).frontWheelbasePosition().DistanceTo(sp.dynamicVehicleAt(0, 0).frontWheelbasePosition()), 6);
            });
        }

        [Fact]
        public void AnObjectThatIsNotAPathIsRefusedAndThePickGoesOn()
        {
            var textId = Add(new DBText { Position = new Point3d(5, 5, 0), TextString = "kerb" });
            var pathId = Add(UTurn());
            // The text is offered first, then the U-turn near its start, then a final 0; refusing
            // the text must not end the command.
            HostFixture.Input(textId.Handle + " 5,5", pathId.Handle + " 0,0", "0");

            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"));

            Assert.Single(AnalysesOf(pathId));
            Assert.Empty(AnalysesOf(textId));
        }

        [Fact]
        public void DrawingUnitsScaleThePathToLibraryUnits()
        {
            var template = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
            int units = template.Settings.DrawingUnits;
            // Millimetre drawing units apply for this test only, and the finally block puts the
            // shared template's value back.
            template.Settings.DrawingUnits = (int)EDrawingUnits.eMilimeters;
            try
            {
                var path = UTurn(1000);
                var pathId = Add(path);

                var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, new Point3d(0, 0, 0), 0);

                Open<ZenvaNexEntityMgd>(id, sp =>
                {
                    // The route is in metres (scaled about its start); the drawing is in millimetres again.
                    Assert.Equal(EDrawingUnits.eMilimeters, sp.generatorInfo(0).DrawingUnits);
                    var route = sp.routePoints(0);
                    Assert.Equal(new Point3d(30, 0, 0), route[1].Position);
                    Assert.Equal(new Point3d(30, 30, 0), route[2].Position);
                    // An envelope point past 40000, and all of them within 25000 of the millimetre
                    // path, show that the drawing is back at millimetre scale.
                    Assert.Contains(Drawn(sp, sp.envelopeColor()), p => p.X > 40000);
                    Assert.All(Drawn(sp, sp.envelopeColor()), p => Assert.True(path.GetClosestPointTo(p, false).DistanceTo(p) < 25000));
                });
            }
            finally
            {
                template.Settings.DrawingUnits = units;
            }
        }

        [Fact]
        public void GraphIsDraggedToThePointAndLinkedToTheAnalysis()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);
            var before = ModelSpace();
            // The second answer, (50,60), is where the graph is placed; the expected curve below
            // starts from it.
            HostFixture.Input("~10,10", "50,60");

            Assert.True(MiteroCommands.CreateGraph(id));

            // The steering curve from the analysis: the steering angle in degrees against the distance its front wheelbase
            // position travels, by the template's graph scales and the analysis's drawing scale, from the picked point.
            var analysis = Settings(false);
            var curve = new List<Point3d>();
            double scale = 0, travelled = 0;
            Open<ZenvaNexEntityMgd>(id, sp =>
            {
                // The factor from library units to drawing units for this analysis; the graph
                // scales and the label height are multiplied by it.
                scale = VelvoTix.MiteroUtils.ScaleFactor(sp.generatorInfo(0).LibraryUnits == ELibraryUnits.eMetric, sp.generatorInfo(0).DrawingUnits);
                // Walks the steps until dynamicVehicleAt returns null, rather than using
                // dynamicStepsCount.
                for (uint i = 0; sp.dynamicVehicleAt(0, i) != null; i++)
                {
                    var step = sp.dynamicVehicleAt(0, i);
                    // Distances are summed between consecutive front positions, so travelled is
                    // the length along the fronts, not the straight distance from the start.
                    travelled += i == 0 ? 0 : step.frontWheelbasePosition().DistanceTo(sp.dynamicVehicleAt(0, i - 1).frontWheelbasePosition());
                    // For example, with scale 1, GraphXScale 2 and 10 travelled, X is 50 + 10·2·1
                    // = 70; an angle of 0.1 rad, about 5.73°, with GraphYScale 1 gives Y ≈ 65.73.
                    curve.Add(new Point3d(50 + travelled * analysis.GraphXScale * scale, 60 + VelvoTix.MiteroUtils.ToDegrees(step.bicycleWheelAngle()) * analysis.GraphYScale * scale, 0));
                }
            });
            // The graph is the only entity the command adds to model space.
            var graphId = ModelSpace().Except(before).Single();
            Open<ZenvaNexGraphMgd>(graphId, graph => Assert.Equal(id, graph.sweptPathId()));

            // The X axis, the Y axis, then the steering curve and the trailer's articulation curve; labels of the label height.
            var drawn = Drawn(graphId);
            var lines = drawn.Where(p => p.Kind == "Polyline").Select(p => p.Points).ToList();
            Assert.Equal(4, lines.Count);
            // The X axis runs along y = 60 from the placement point to the curve's last X.
            Assert.Equal(new[] { new Point3d(50, 60, 0), new Point3d(curve.Last().X, 60, 0) }, lines[0]);
            // The third polyline is the steering curve, matched point for point within 1e-6.
            Assert.Equal(curve.Count, lines[2].Length);
            Assert.All(curve.Zip(lines[2], (a, b) => a.DistanceTo(b)), d => Assert.True(d < 1e-6));
            // At least one point lies more than 1 off the axis, so a flat steering curve would not
            // pass.
            Assert.Contains(curve, p => Math.Abs(p.Y - 60) > 1);
            var labels = drawn.Where(p => p.Kind == "Text").ToList();
            // One label reads the prefix and the total distance with two decimals, e.g. 57.3
            // becomes 57.30.
            Assert.Contains(labels, p => p.Text == MiteroUiStrings.Instance().SweptPathUnmgdDistancePrefix + " " + travelled.ToString("0.00"));
            // The text primitive's Radius carries its height, which must be the template's label
            // height times the unit scale.
            Assert.All(labels, p => Assert.Equal(analysis.GraphLabelsHeight * scale, p.Radius, 9));

            // Moving the graph by (5,-5) must move every point of the steering curve by that same
            // vector.
            Edit<ZenvaNexGraphMgd>(graphId, graph => graph.TransformBy(Matrix3d.Displacement(new Vector3d(5, -5, 0))));
            var moved = Drawn(graphId).Where(p => p.Kind == "Polyline").ElementAt(2).Points;
            Assert.All(lines[2].Zip(moved, (a, b) => a + new Vector3d(5, -5, 0) - b), v => Assert.True(v.Length < 1e-9));
        }

        [Fact]
        public void GraphRefusesWhatIsNoAnalysisAndACancelledDrag()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);
            int count = ModelSpace().Count;

            // A null id, a plain path and a cancelled drag are all refused, and none of them adds
            // an entity.
            Assert.False(MiteroCommands.CreateGraph(ObjectId.Null));
            Assert.False(MiteroCommands.CreateGraph(pathId));
            HostFixture.Input("~10,10", "*Cancel*");
            Assert.False(MiteroCommands.CreateGraph(id));
            Assert.Equal(count, ModelSpace().Count);
        }

        [Fact]
        public void ProfileIsPlacedWithTheDefaultTemplatesStyle()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);
            var before = ModelSpace();
            HostFixture.Input("~10,10", "80,60");

            Assert.True(MiteroCommands.CreateProfile(id));

            // The style comes from the template named as default in the paths settings, looked up
            // by name, not from the current template.
            var style = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates
                .Find(t => t.Settings.Name == MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings)
                .Settings.VehicleProfile.ProfileStyle;
            var added = ModelSpace().Except(before).ToList();
            Assert.NotEmpty(added);
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                foreach (var entityId in added)
                {
                    var entity = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    // Each added entity carries its profile data and its analysis id in its
                    // extension dictionary.
                    var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, entity, out ObjectId parentId);
                    Assert.Equal(id, parentId);
                    Assert.Equal(style, profile.ProfileStyle);
                }

                // One entity's extents begin within 1 of the picked point (80,60).
                Assert.Contains(added, e => ((Entity)tr.GetObject(e, OpenMode.ForRead)).GeometricExtents.MinPoint.DistanceTo(new Point3d(80, 60, 0)) < 1);

                // The truck, then its trailer left of it, each facing +x: the rear wheel a rear overhang from the
                // body's left end, the truck's front wheel a front overhang from its right end.
                var vehicles = Read(id, sp => sp.vehicle().vehicleComposition());
                var bodies = new List<Extents3d>();
                // The first added entities are the block references of the composition, in its
                // order, truck first.
                for (int i = 0; i < vehicles.Count; i++)
                {
                    var block = (BlockReference)tr.GetObject(added[i], OpenMode.ForRead);
                    var inBlock = ((BlockTableRecord)tr.GetObject(block.BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>().Select(e => tr.GetObject(e, OpenMode.ForRead)).ToList();
                    // Wheel centres are moved into drawing space by the block transform and sorted
                    // by X, so the first is the rearmost.
                    var wheels = inBlock.OfType<Circle>().Select(c => c.Center.TransformBy(block.BlockTransform).X).OrderBy(x => x).ToList();
                    var outline = inBlock.OfType<Polyline>().Single().GeometricExtents;
                    var body = new Extents3d(outline.MinPoint.TransformBy(block.BlockTransform), outline.MaxPoint.TransformBy(block.BlockTransform));
                    bodies.Add(body);
                    Assert.Equal(body.MinPoint.X + vehicles[i].rearOverhang(), wheels.First(), 6);
                    // A unit without front axles has no front wheel to place against the front
                    // overhang.
                    if (vehicles[i].frontAxles().axlesCount() > 0)
                    {
                        Assert.Equal(body.MaxPoint.X - vehicles[i].frontOverhang(), wheels.Last(), 6);
                    }
                }

                Assert.Equal(2, bodies.Count);
                // The trailer's body ends left of where the truck's begins, so the two do not
                // overlap.
                Assert.True(bodies[1].MaxPoint.X < bodies[0].MinPoint.X);
                // Nothing was changed; committing only ends the transaction.
                tr.Commit();
            }
        }

        [Fact]
        public void XdataErrorsLeaveTheCallersTransactionToTheCaller()
        {
            var id = Add(new Circle(Point3d.Origin, Vector3d.ZAxis, 5));
            var erased = Add(new Circle(Point3d.Origin, Vector3d.ZAxis, 1));
            Edit<Circle>(erased, c => c.Erase());
            var values = new List<object>();
            // Each of the three xdata calls is expected to throw: a set on a live circle and two
            // reads on an erased one.
            foreach (Action<Transaction> fails in new Action<Transaction>[]
            {
                tr => Eed.EedSet(tr, id, "MITERO_TEST", 1.5f),
                tr => Eed.EedGet(tr, erased, "MITERO_TEST"),
                tr => Eed.EedGet(tr, erased, "MITERO_TEST", ref values),
            })
            {
                using (var tr = Doc.Database.TransactionManager.StartTransaction())
                {
                    ((Circle)tr.GetObject(id, OpenMode.ForWrite)).Radius = 9;
                    Assert.ThrowsAny<Exception>(() => fails(tr));
                    // After the caller aborts, the radius reads 5 again, so the failing call
                    // neither committed nor kept the caller's change.
                    tr.Abort();
                }

                Open<Circle>(id, c => Assert.Equal(5, c.Radius));
            }
        }
    }
}
