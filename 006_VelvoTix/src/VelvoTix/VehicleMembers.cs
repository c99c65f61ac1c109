using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Geometry;
using TellaVan;
using static Module1;

namespace VelvoTix
{
    public unsafe partial class MiteroVehicleMgd
    {
        public string name()
        {
            string ret = Module1.MiteroVehicle_name(UnmanagedObject);

            GC.KeepAlive(this);
            return ret;
        }

        public bool setName(string name)
        {
            bool ret = Module1.MiteroVehicle_setName(UnmanagedObject, name);

            GC.KeepAlive(this);
            return ret;
        }

        public string description()
        {
            string ret = Module1.MiteroVehicle_description(UnmanagedObject);

            GC.KeepAlive(this);
            return ret;
        }

        public bool setDescription(string description)
        {
            bool ret = Module1.MiteroVehicle_setDescription(UnmanagedObject, description);

            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Name of the composition (tractor and trailers) this vehicle belongs to.
        /// </summary>
        public string compositionName()
        {
            string ret = Module1.MiteroVehicle_compositionName(UnmanagedObject);

            GC.KeepAlive(this);
            return ret;
        }

        public bool setCompositionName(string compositionName)
        {
            bool ret = Module1.MiteroVehicle_setCompositionName(UnmanagedObject, compositionName);

            GC.KeepAlive(this);
            return ret;
        }

        public string profileBlockName()
        {
            string ret = Module1.MiteroVehicle_profileBlockName(UnmanagedObject);

            GC.KeepAlive(this);
            return ret;
        }

        public bool setProfileBlockName(string profileBlockName)
        {
            bool ret = Module1.MiteroVehicle_setProfileBlockName(UnmanagedObject, profileBlockName);

            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Returns a copy of the steering limit the maximum steering angle is derived from.
        /// </summary>
        public MiteroSteeringLimitMgd steeringLimit()
        {
            double value = Module1.MiteroVehicle_steeringLimitValue(UnmanagedObject);
            ZenvaNex.ESteeringLimit type = Module1.MiteroVehicle_steeringLimitType(UnmanagedObject);

            GC.KeepAlive(this);
            return new MiteroSteeringLimitMgd(value, (ESteeringLimit)type);
        }

        /// <summary>
        /// Sets the steering limit; the maximum steering angle is recalculated from it and any
        /// override is dropped.
        /// </summary>
        public bool setSteeringLimit(MiteroSteeringLimitMgd steeringLimit)
        {
            if (steeringLimit == null)
            {
                return false;
            }

            bool ret = Module1.MiteroVehicle_setSteeringLimit(UnmanagedObject, steeringLimit.Value, (ZenvaNex.ESteeringLimit)steeringLimit.Type);

            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// The user-drawn body outline for the given kind of swept path, relative to the front
        /// wheelbase position (X forward, Y left); empty when the body is the default rectangle.
        /// </summary>
        public List<Point3d> userDefinedBody(ESweptPathType type)
        {
            var points = Module1.MiteroVehicle_userDefinedBody(UnmanagedObject, (ZenvaNex.ESweptPathType)type);

            GC.KeepAlive(this);
            return MiteroUtils.ToAcPoint3d(points);
        }

        public bool setUserDefinedBody(ESweptPathType type, List<Point3d> points)
        {
            bool ret = Module1.MiteroVehicle_setUserDefinedBody(UnmanagedObject, (ZenvaNex.ESweptPathType)type, MiteroUtils.ToAcGePoint3d(points));

            GC.KeepAlive(this);
            return ret;
        }
    }

    public partial class MiteroVehicleLibraryCollectionMgd
    {
        /// <summary>
        /// Finds the library with the given id; index is set only when it is found.
        /// </summary>
        public bool findLibraryIndex(ulong id, ref int index)
        {
            for (int i = 0; i < vehicleLibrariesCount(); i++)
            {
                if (vehicleLibraryAt(i).id() == id)
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }
    }

    public partial class MiteroVehicleLibraryMgd
    {
        public unsafe string name()
        {
            return device_name(UnmanagedObject);
        }

        public unsafe bool setName(string name)
        {
            return device_setName(UnmanagedObject, name);
        }

        public unsafe string description()
        {
            return device_description(UnmanagedObject);
        }

        public unsafe bool setDescription(string description)
        {
            return device_setDescription(UnmanagedObject, description);
        }

        public unsafe string country()
        {
            return device_country(UnmanagedObject);
        }

        public unsafe bool setCountry(string country)
        {
            return device_setCountry(UnmanagedObject, country);
        }

        /// <summary>
        /// Finds the vehicle with the given id; index is set only when it is found.
        /// </summary>
        public bool findVehicleIndex(ulong id, ref int index)
        {
            for (int i = 0; i < vehiclesCount(); i++)
            {
                if (vehicleAt(i).id() == id)
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }
    }

    public static partial class MiteroGlobalVehicleLibraryCollection
    {
        /// <summary>
        /// Reads one library file; null when it cannot be read or is not a library.
        /// </summary>
        public static JsonMiteroLibrary readFromFile(string filePath)
        {
            try
            {
                return JsonMiteroLibrary.Deserialize(File.ReadAllText(filePath));
            }
            catch (IOException)
            {
                return null;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the library at index to its own file in FolderPath (found by library id, or
        /// named after the id for a new library). Libraries not enabled to save are skipped.
        /// </summary>
        public static bool write(int index)
        {
            MiteroVehicleLibraryMgd library = LibraryCollection.vehicleLibraryAt(index);
            if (library == null || !library.IsEnabledToSave)
            {
                return false;
            }

            string filePath = findLibraryFileName(library.id());
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = Path.Combine(FolderPath, library.id() + ".json");
            }

            File.WriteAllText(filePath, JsonMiteroLibrary.Serialize((JsonMiteroLibrary)library.jsonObject()));
            return true;
        }
    }
}
