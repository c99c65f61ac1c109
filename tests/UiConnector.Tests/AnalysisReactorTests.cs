/*
 * Checks how the analysis reactor handles edits to guide paths and clash sources. An edit made
 * through Edit leaves records in ZenvaNexRector.m_updateList, each keyed by the edited object's id
 * and tagged with an update type. Doc.OnCommandEnded then works through that list and rewrites the
 * analyses it touches. Queued reads the pending types for one object. Modifications counts how
 * often an analysis is rewritten while the command ends, which tells a real regeneration apart
 * from a record that changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using UiConnector.Reactors;
using VelvoTix;
using Xunit;
using static UiConnector.Tests.HostFixture;

namespace UiConnector.Tests
{
    /// <summary>
    /// The reactor that keeps the analyses up to date: what it queues for an edit in the drawing,
    /// and what it does at the end of the command.
    /// </summary>
    [Collection("Host")]
    public class AnalysisReactorTests
    {
        /// <summary>
        /// Reads the pending list as tuples whose first item is the edited object's id and whose
        /// third item is its update type; the second item is not looked at. Types come in list
        /// order, and an object with no record gives an empty list.
        /// </summary>
        private static List<ZenvaNexRector.ETypeOfUpdate> Queued(ObjectId id) =>
            ZenvaNexRector.m_updateList.Where(r => r.Item1 == id).Select(r => r.Item3).ToList();

        /// <summary>Counts the modifications of the object while the action runs.</summary>
        private static int Modifications(ObjectId id, Action action)
        {
            int count = 0;
            // The lambda captures count, so each ObjectModified event for the watched id adds one
            // and events for any other object add zero.
            ObjectEventHandler handler = (s, e) => count += e.DBObject.ObjectId == id ? 1 : 0;
            Doc.Database.ObjectModified += handler;
            // The handler is removed in finally so it never outlives the call, even when the
            // action throws, since the one document's database is shared across tests.
            try
            {
                action();
            }
            finally
            {
                Doc.Database.ObjectModified -= handler;
            }

            return count;
        }

        /// <summary>
        /// Runs once picked at the path start with no offset, and once picked at its end with an
        /// offset of 2, so the second run checks both the reversed direction and the inset
        /// surviving the regeneration.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnEditedGuidingPathRegeneratesTheAnalysisAlongTheNewPath(bool pickAtEnd)
        {
            var path = UTurn();
            var pathId = Add(path);
            // Picked near its end, the path is reversed, then offset 2 inside the bend.
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, pickAtEnd ? path.EndPoint : path.StartPoint, pickAtEnd ? 2 : 0);

            // Moving vertices 1 and 2 out to x = 45 lengthens both straight legs to 45 while the
            // bend between them keeps its 30 span.
            Edit<Polyline>(pathId, p =>
            {
                p.SetPointAt(1, new Point2d(45, 0));
                p.SetPointAt(2, new Point2d(45, 30));
            });
            Assert.Equal(ZenvaNexRector.ETypeOfUpdate.eCurveModified, Assert.Single(Queued(pathId)));
            // Ending the command processes the queued record, which empties the list and rebuilds
            // the analysis along the edited path.
            Doc.OnCommandEnded("STRETCH");

            Assert.Empty(ZenvaNexRector.m_updateList);
            Open<ZenvaNexEntityMgd>(id, sp =>
            {
                var route = sp.routePoints(0).Select(r => r.Position).ToList();
                // With pickAtEnd the legs run at y = 2 and y = 28, and the route is expected in
                // reverse vertex order, from (0,28) back to (0,2).
                double inset = pickAtEnd ? 2 : 0;
                var expected = new[] { new Point3d(0, inset, 0), new Point3d(45, inset, 0), new Point3d(45, 30 - inset, 0), new Point3d(0, 30 - inset, 0) };
                Assert.Equal(pickAtEnd ? Enumerable.Reverse(expected).ToArray() : expected, route);
                Assert.Equal(pathId, sp.guidedPathId());
                var last = sp.dynamicVehicleAt(0, sp.dynamicStepsCount(0) - 1).frontWheelbasePosition();
                // The last step's front wheelbase reaches the route's final point: expected[0]
                // when reversed, expected[3] otherwise.
                Assert.True(last.DistanceTo(pickAtEnd ? expected[0] : expected[3]) < 1e-6);
                // The bound is the route length over the generator's step: two 45-long legs plus a
                // half circle of radius 15 − inset joining ends 30 − 2·inset apart; with inset 2
                // that is 90 + 13π ≈ 130.8.
                Assert.True(sp.dynamicStepsCount(0) >= (90 + Math.PI * (15 - inset)) / sp.generatorInfo(0).Step);
            });

            // The same path again: queued, but the analysis is left as it is.
            Edit<Polyline>(pathId, p => { });
            // Zero counted events is how the test tells a dropped record from a rebuild, since a
            // rebuild would raise ObjectModified on the analysis.
            Assert.Equal(0, Modifications(id, () => Doc.OnCommandEnded("MOVE")));
        }

        [Fact]
        public void AnErasedGuidingPathLeavesTheAnalysisWithoutAGuide()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);

            // After the guide is erased, the analysis must survive with a null guide and its one
            // generator, instead of being erased with the path.
            Edit<Polyline>(pathId, p => p.Erase());
            Assert.Equal(ZenvaNexRector.ETypeOfUpdate.eCurveErased, Assert.Single(Queued(pathId)));
            Doc.OnCommandEnded("ERASE");

            Open<ZenvaNexEntityMgd>(id, sp =>
            {
                Assert.False(sp.IsErased);
                Assert.True(sp.guidedPathId().IsNull);
                Assert.Equal(1u, sp.generatorsCount());
            });
        }

        [Fact]
        public void ClashSourcesAreWatchedByObjectAndByLayer()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);
            // Three lines near the U-turn: the wall is watched by its id, the kerb through its
            // layer "0", and the third sits on layer "Other", which no clash operation names.
            var wallId = Add(new Line(new Point3d(0, -5, 0), new Point3d(30, -5, 0)));
            var kerbId = Add(new Line(new Point3d(0, 35, 0), new Point3d(30, 35, 0)) { Layer = "0" });
            var otherId = Add(new Line(new Point3d(0, 50, 0), new Point3d(30, 50, 0)) { Layer = "Other" });
            // One operation names the wall directly, the other names layer "0" as a whole; both
            // are added in a single edit of the analysis.
            Edit<ZenvaNexEntityMgd>(id, sp =>
            {
                sp.addClashOperation(new ZenvaNexClashOperationObjectsMgd(EClashOp.eClashEnvelope, new List<ObjectId> { wallId }, ObjectId.Null, true));
                sp.addClashOperation(new ZenvaNexClashOperationLayersMgd(EClashOp.eClashEnvelopeBuffer, new List<string> { "0" }, ObjectId.Null, true));
            });

            Edit<Line>(wallId, l => l.EndPoint = new Point3d(40, -5, 0));
            Edit<Line>(kerbId, l => l.EndPoint = new Point3d(40, 35, 0));
            Edit<Line>(otherId, l => l.EndPoint = new Point3d(40, 50, 0));
            Assert.Equal(ZenvaNexRector.ETypeOfUpdate.eCurveClashModified, Assert.Single(Queued(wallId)));
            Assert.Equal(ZenvaNexRector.ETypeOfUpdate.eCurveClashLayerModified, Assert.Single(Queued(kerbId)));
            Assert.Empty(Queued(otherId));

            // The analysis is redrawn once for both records.
            Assert.Equal(1, Modifications(id, () => Doc.OnCommandEnded("GRIP_STRETCH")));

            // Erasing a watched object gives a record of its own type, eClashCurveErased, and
            // again exactly one rewrite of the analysis.
            Edit<Line>(wallId, l => l.Erase());
            Assert.Equal(ZenvaNexRector.ETypeOfUpdate.eClashCurveErased, Assert.Single(Queued(wallId)));
            Assert.Equal(1, Modifications(id, () => Doc.OnCommandEnded("ERASE")));
        }

        [Fact]
        public void AVertexAddedToTheGuidingPathRegeneratesTheAnalysis()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);

            // Index 4 appends a vertex after the last one, so the regenerated route, one point per
            // vertex here, grows to five points.
            Edit<Polyline>(pathId, p => p.AddVertexAt(4, new Point2d(-20, 30), 0, 0, 0));
            Doc.OnCommandEnded("PEDIT");

            Assert.Equal(5, Read(id, sp => sp.routePoints(0).Count));
        }

        [Fact]
        public void AnUnchangedGuideLeavesLaterRecordsToRun()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);
            var wallId = Add(new Line(new Point3d(0, -5, 0), new Point3d(30, -5, 0)));
            Edit<ZenvaNexEntityMgd>(id, sp => sp.addClashOperation(new ZenvaNexClashOperationObjectsMgd(EClashOp.eClashEnvelope, new List<ObjectId> { wallId }, ObjectId.Null, true)));

            // The unchanged path is queued before the wall edit; a single rewrite shows that the
            // guide's no-op record does not stop the wall's later record from running.
            Edit<Polyline>(pathId, p => { });
            Edit<Line>(wallId, l => l.EndPoint = new Point3d(40, -5, 0));

            Assert.Equal(1, Modifications(id, () => Doc.OnCommandEnded("GRIP_STRETCH")));
        }
    }
}
