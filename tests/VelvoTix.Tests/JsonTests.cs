/*
 * Checks that a vehicle library holding a tractor coupled to a semitrailer converts to JSON and
 * reads back into the same structure. It also checks that reading JSON into a library or axle that
 * already has content replaces that content instead of adding to it, and that chained child
 * vehicles can all be removed. A shared helper builds the coupled pair. Each test makes its own
 * copy, so no state passes between tests.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using TellaVan;
using Xunit;

namespace VelvoTix.Tests
{
    /// <summary>
    /// VelvoTix's own logic: a library and its vehicles to their JSON form and back.
    /// </summary>
    public class JsonTests
    {
        /// <summary>
        /// Links the tractor's enabled rear coupling, at offset 3.3, to the trailer's enabled front
        /// coupling. setChildVehicle must succeed for the pair to form, and both halves get the
        /// same composition name.
        /// </summary>
        private static MiteroVehicleMgd TractorWithSemiTrailer()
        {
            var tractor = MiteroVehicleMgd.CreateBasicVehicle("Tractor", EVehicleType.eTractor, 3.8, 2.0, 2.5, 12, 0.3, 1.0, 1.4, 0.8);
            tractor.rearCoupling().setIsEnabled(true);
            tractor.rearCoupling().setOffset(3.3);
            var trailer = MiteroVehicleMgd.CreateBasicVehicle("Trailer", EVehicleType.eSemiTrailer, 8, 2.0, 2.5, 12, 0.3, 1.0, 1.5, 2.5);
            trailer.frontCoupling().setIsEnabled(true);
            Assert.True(tractor.setChildVehicle(trailer));
            tractor.setCompositionName("Semi");
            trailer.setCompositionName("Semi");
            return tractor;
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
            // This JSON text is the reference that the reloaded copy is compared against.
            string json = JsonMiteroLibrary.Serialize((JsonMiteroLibrary)library.jsonObject());

            var copy = new MiteroVehicleLibraryMgd();
            Assert.True(copy.fromJsonObject(JsonMiteroLibrary.Deserialize(json)));

            // Matching text shows the round trip loses nothing. Assert.Same then shows the child
            // link points to the library's second vehicle object itself.
            Assert.Equal(json, JsonMiteroLibrary.Serialize((JsonMiteroLibrary)copy.jsonObject()));
            Assert.Same(copy.vehicleAt(1), copy.vehicleAt(0).childVehicle());
            // The third argument sets the comparison to 12 decimal places.
            Assert.Equal(tractor.maxSteeringAngle(), copy.vehicleAt(0).maxSteeringAngle(), 12);
        }

        [Fact]
        public void AllChildVehiclesAreRemoved()
        {
            var tractor = TractorWithSemiTrailer();
            tractor.childVehicle().setChildVehicle(MiteroVehicleMgd.CreateBasicVehicle("Dolly", EVehicleType.eSemiTrailer, 4, 2.0, 2.5, 12, 0.3, 1.0, 1.5, 2.5));

            // The chain is tractor, trailer, then dolly, so the count of removed children is 2.
            Assert.Equal(2, tractor.removeAllChildVehicles());
            Assert.Null(tractor.childVehicle());
        }

        [Fact]
        public void JsonReadIntoAFilledLibraryReplacesItsVehicles()
        {
            var library = new MiteroVehicleLibraryMgd();
            library.setName("Trucks");
            var tractor = TractorWithSemiTrailer();
            library.addVehicle(tractor);
            library.addVehicle(tractor.childVehicle());
            var json = (JsonMiteroLibrary)library.jsonObject();

            // Reading the library's own JSON back in must leave 2 vehicles, not 4.
            Assert.True(library.fromJsonObject(json));

            Assert.Equal(2, library.vehiclesCount());
        }

        [Fact]
        public void JsonReadIntoAnAxleReplacesItsWheelsAndPosition()
        {
            var axles = TractorWithSemiTrailer().frontAxles();
            Assert.True(axles.fromJsonObject(axles.jsonObject()));
            // The removal at index 1 is expected to fail after the reload.
            Assert.False(axles.removeAxleAt(1));

            var axle = axles.axleAt(0);
            var json = (JsonMiteroAxle)axle.jsonObject();
            json.AxlePosition = (uint)EAxlePosition.eRearAxle;
            Assert.True(axle.fromJsonObject(json));
            Assert.Equal(EAxlePosition.eRearAxle, axle.axlePosition());
            // The removal at index 2 is expected to fail after the wheels are read back in.
            Assert.False(axle.removeWheelAt(2));
        }
    }
}
