/*
 * Defines the JSON shapes of a vehicle library and converts a whole library to and from text with
 * Newtonsoft.Json. A library holds its own settings and a list of vehicles. Each vehicle nests
 * axles, couplings and body outlines as further JSON objects. Serialize writes indented text.
 * Deserialize builds a new library object, in which any property missing from the text keeps the
 * initializer value declared here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TellaVan
{
    
    public class JsonMiteroVehicle : JsonMiteroObject
    {
        public ulong Id { get; set; } = 0;
        public string Name { get; set; } = "";
        public string CompositionName { get; set; } = "";
        public string Description { get; set; } = "";
        public double Wheelbase { get; set; } = 0;
        public double Width { get; set; } = 0;
        public double FrontOverhang { get; set; } = 0;
        public double RearOverhang { get; set; } = 0;
        public double BodyMaxHeight { get; set; } = 0;
        public double BodyMinGroundOffset { get; set; } = 0;
        public double LockToLockTime { get; set; } = 0;
        public VelvoTix.MiteroSteeringLimitMgd SteeringLimit { get; set; } = new VelvoTix.MiteroSteeringLimitMgd();
        /// <summary>
        /// Axles, couplings and both body point lists have no initializer, so they stay null when
        /// the JSON leaves them out.
        /// </summary>
        public JsonMiteroAxles FrontAxles { get; set; }
        public JsonMiteroAxles RearAxles { get; set; }
        public JsonMiteroCoupling FrontCoupling { get; set; }
        public JsonMiteroCoupling RearCoupling { get; set; }
        public uint DrawFlags { get; set; } = 0;
        /// <summary>
        /// Zero means no child. A nonzero value is the Id of another vehicle in the same library,
        /// and the library loader links the two only after every vehicle has been created.
        /// </summary>
        public ulong ChildId { get; set; } = 0;
        public List<JsonMiteroPoint3d> VerticalBody { get; set; }
        public List<JsonMiteroPoint3d> HorizontalBody { get; set; }
        public double BodyCabinLength { get; set; } = 0;
        public double BodyChassisWidth { get; set; } = 0;
        public int SteeringType { get; set; } = 0;
        public int VehicleType { get; set; } = 0;
        public string ProfileBlockName { get; set; } = "";
    }

    
    public class JsonMiteroLibrary : JsonMiteroObject
    {
        public List<JsonMiteroVehicle> Vehicles { get; set; }
        public ulong Id { get; set; } = 0;
        public string Name { get; set; } = "";
        public string Product { get; set; } = "";
        public string Description { get; set; } = "";
        public string Country { get; set; } = "";
        public bool IsBuildinLibrary { get; set; } = false;
        public bool IsChecked { get; set; } = false;
        /// <summary>
        /// Holds the integer value of ELibraryUnits; the library casts it to and from the enum when
        /// it saves and loads.
        /// </summary>
        public int Units { get; set; } = 0;

        public static string Serialize(JsonMiteroLibrary objData)
        {
            string serializedString = JsonConvert.SerializeObject(objData, Formatting.Indented);
            return serializedString;
        }

        public static JsonMiteroLibrary Deserialize(string serializedObject)
        {
            JsonMiteroLibrary deserializedObject = JsonConvert.DeserializeObject<JsonMiteroLibrary>(serializedObject);
            return deserializedObject;
        }
    }
}
