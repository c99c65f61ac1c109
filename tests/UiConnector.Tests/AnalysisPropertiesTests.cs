/*
 * Drives the property palette end to end in a live host. Each test builds an analysis of the truck
 * on a U-turn, adds its graph and profile block, then reads and writes properties by name through
 * PropertyManager. Next, Equals and State let a write be checked both for its read-back value and
 * for a visible change to the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Brimerix.OPM;
using Newtonsoft.Json;
using VelvoTix;
using Xunit;
using static UiConnector.Tests.HostFixture;

namespace UiConnector.Tests
{
    /// <summary>
    /// The property palette: every property registered at start-up, read and written through the
    /// host's property manager on a swept-path entity, its graph and its profile block.
    /// </summary>
    [Collection("Host")]
    public class AnalysisPropertiesTests
    {
        [Fact]
        public void EveryPropertyWritesWhatItReadsBackAndChangesTheObject()
        {
            var (id, graphId, blockId) = AnalysisGraphAndProfile();
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                // Looked up in its own committed transaction before any write, so that the DASHED
                // linetype that Next writes to linetype properties can be found in the drawing.
                MiteroUtils.LinetypeNameToId(tr, Doc.Database, "DASHED");
                tr.Commit();
            }

            var written = new List<string>();
            foreach (var target in new[] { id, graphId, blockId })
            {
                foreach (var property in PropertyManager.PropertiesOf(target))
                {
                    string name = property.GetType().Name;
                    // The value is read for every property, read-only or not, so reading is
                    // exercised on all of them; only writable ones are changed.
                    property.IsPropertyReadOnly(out int readOnly);
                    object value = PropertyManager.GetValue(target, name);
                    if (readOnly != 0)
                    {
                        continue;
                    }

                    property.GetCurrentValueType(out ushort type);
                    object next = Next((VarEnum)type, name, value);
                    string state = State(target);

                    PropertyManager.SetValue(target, name, next);

                    Assert.True(Equals(next, PropertyManager.GetValue(target, name), (VarEnum)type), name);
                    Assert.True(state != State(target), name);
                    written.Add(name);
                }
            }

            // 40 writable properties across the analysis, the graph and the profile block;
            // registering or removing one changes this count.
            Assert.Equal(40, written.Count);
            // Demo mode: the analysis holds the demo vehicle.
            Assert.Equal("Truck and trailer (Demo)", PropertyManager.GetValue(id, "MiteroVehicleNameProperty"));
            Assert.Equal("Name 1", PropertyManager.GetValue(graphId, "GraphOwnerNameProperty"));
        }

        [Fact]
        public void ByLayerPickLeavesEveryColourAsItIs()
        {
            var (id, graphId, blockId) = AnalysisGraphAndProfile();

            var changed = new List<string>();
            foreach (var target in new[] { id, graphId, blockId })
            {
                foreach (var property in PropertyManager.PropertiesOf(target))
                {
                    property.GetCurrentValueType(out ushort type);
                    string name = property.GetType().Name;
                    object value = PropertyManager.GetValue(target, name);
                    if ((VarEnum)type != VarEnum.VT_USERDEFINED)
                    {
                        continue;
                    }

                    // 256 is the colour index for ByLayer; the test expects it to be ignored, so
                    // every read after it must equal the read before.
                    PropertyManager.SetValue(target, name, 256);
                    // This two-argument Equals is object.Equals, not the three-argument helper
                    // below, so boxed values are compared with their own Equals.
                    if (!Equals(value, PropertyManager.GetValue(target, name)))
                    {
                        changed.Add(name);
                    }
                }
            }

            Assert.Empty(changed);
        }

        [Fact]
        public void GraphOfAnErasedAnalysisShowsNoOwner()
        {
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), Add(UTurn()), Point3d.Origin, 0);
            var before = ModelSpace();
            HostFixture.Input("50,60");
            MiteroCommands.CreateGraph(id);
            // The graph is found as the only entity model space gained; Single fails if the
            // command added none or more than one.
            var graphId = ModelSpace().Except(before).Single();

            // Erasing the analysis leaves the graph in place, which is then expected to report an
            // empty owner name.
            Open<ZenvaNexEntityMgd>(id, sp => sp.Erase(), OpenMode.ForWrite);

            Assert.Equal("", PropertyManager.GetValue(graphId, "GraphOwnerNameProperty"));
        }

        [Fact]
        public void ResizedProfileLeavesACopysBlockAndNoOldSettings()
        {
            var pathId = Add(UTurn());
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), pathId, Point3d.Origin, 0);
            var before = ModelSpace();
            HostFixture.Input("80,60");
            MiteroCommands.CreateProfile(id);
            var blockId = ModelSpace().Except(before).First();
            ObjectId definition, settings;
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var block = (BlockReference)tr.GetObject(blockId, OpenMode.ForRead);
                definition = block.BlockTableRecord;
                // The profile's settings are the entry under the profile marker key in the block
                // reference's extension dictionary.
                settings = ((DBDictionary)tr.GetObject(block.ExtensionDictionary, OpenMode.ForRead)).GetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker);
                // A second reference to the same block definition, so the definition is still in
                // use when the profile is resized.
                MiteroUtils.AddToModelSpace(tr, Doc.Database, new BlockReference(new Point3d(0, 200, 0), definition));
                tr.Commit();
            }

            PropertyManager.SetValue(blockId, "ProfileDimTxtSizeProperty", 5.0);

            Assert.False(definition.IsErased);
            // After the dimension text size changes, the definition the copy still uses must
            // survive while the old settings entry is erased.
            Assert.True(settings.IsErased);
        }

        /// <summary>An analysis of the truck on a U-turn, with its graph and its profile block.</summary>
        private static (ObjectId id, ObjectId graphId, ObjectId blockId) AnalysisGraphAndProfile()
        {
            var id = Analyse(ESweptPathType.eHorizontalSweptPath, Vehicle(ELibraryUnits.eMetric, "Truck"), Add(UTurn()), Point3d.Origin, 0);
            var before = ModelSpace();
            HostFixture.Input("50,60");
            MiteroCommands.CreateGraph(id);
            var graphId = ModelSpace().Except(before).Single();
            HostFixture.Input("80,60");
            MiteroCommands.CreateProfile(id);
            // before was taken ahead of the graph, so the graph is excluded by id and the first
            // other new entity is the profile block.
            return (id, graphId, ModelSpace().Except(before).First(o => o != graphId));
        }

        /// <summary>Another value of the property's kind.</summary>
        private static object Next(VarEnum type, string name, object value)
        {
            // bool flips, colour indices alternate between 30 and 40, doubles gain 0.5, and shorts
            // alternate between 40 and 60. Linetypes become DASHED and the hatch pattern becomes
            // ANSI31. Any other string gets "Name 1" appended, so an empty name becomes "Name 1".
            switch (type)
            {
                case VarEnum.VT_BOOL:
                    return !Convert.ToBoolean(value);
                case VarEnum.VT_USERDEFINED:
                    return (int)value == 30 ? 40 : 30;
                case VarEnum.VT_R8:
                    return (double)value + 0.5;
                case VarEnum.VT_I2:
                    return (short)((short)value == 40 ? 60 : 40);
                default:
                    return name.EndsWith("LTypeProperty") || name.EndsWith("LTypeLTypeProperty") ? "DASHED"
                        : name == "HatchPatternsProperty" ? "ANSI31"
                        : (string)value + "Name 1";
            }
        }

        /// <summary>
        /// Booleans may come back as another type, so they are converted; doubles must match within
        /// 1e-9; everything else is compared as text, so a short 40 written and an int 40 read are
        /// equal.
        /// </summary>
        private static bool Equals(object written, object read, VarEnum type) =>
            type == VarEnum.VT_BOOL ? (bool)written == Convert.ToBoolean(read)
            : type == VarEnum.VT_R8 ? Math.Abs((double)written - (double)read) < 1e-9
            : Convert.ToString(written) == Convert.ToString(read);

        /// <summary>What the object holds and draws, and what model space holds.</summary>
        private static string State(ObjectId id)
        {
            // Joins the model space entity count, the number of primitives WorldDraw records, and
            // their colour, text, radius and points, sorted so that draw order does not matter,
            // followed by the fields of the entity's kind.
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var o = (Entity)tr.GetObject(id, OpenMode.ForRead);
                var wd = new WorldDraw();
                o.WorldDraw(wd);
                var state = new List<object> { ModelSpace().Count, wd.Geometry.Recorded.Count, string.Join(",", wd.Geometry.Recorded.Select(p => p.Color.TrueColor + p.Text + p.Radius + string.Join(";", p.Points)).OrderBy(x => x)) };
                if (o is ZenvaNexEntityMgd sp)
                {
                    state.AddRange(new object[]
                    {
                        sp.name(), sp.description(), sp.analysisType(), sp.extractType(), sp.hatchPattern(), sp.hatchTransparency(), sp.envelopeBufferOffset(),
                        sp.envelopeColor(), sp.axlesTrailsColor(), sp.vehicleColor(), sp.routeColor(), sp.hatchColor(), sp.envelopeBufferColor(),
                        sp.envelopeLinetype(), sp.routeLinetype(), sp.axlesTrailsLinetype(), sp.envelopeBufferLinetype(),
                    });
                }
                else if (o is ZenvaNexGraphMgd graph)
                {
                    state.AddRange(new object[] { graph.xScale(), graph.yScale(), graph.labelsHeight(), graph.viewColor() });
                }
                else
                {
                    // Any other entity is treated as a profile block, and its settings read from
                    // the extension dictionary are compared as JSON.
                    state.Add(JsonConvert.SerializeObject(MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, o, out ObjectId parentId)));
                }

                tr.Commit();
                return string.Join("|", state);
            }
        }
    }
}
