/*
 * Names vehicle types with string fields copied from the shared statics and sorts them into
 * groups. Each group is keyed by the value of its first member. GetGroupValues maps a type value
 * to the field names of every type in the same group, using reflection over the public static
 * fields to turn values back into names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Name of type of vehicle.
    /// </summary>
    public static class VehicleTypeName
    {
        public static Dictionary<string, List<string>> VehicleGroups { get; }

        /// <summary>
        /// Static field initializers run before this body, so the type fields used in these lists
        /// already hold their values even though they are declared further down.
        /// </summary>
        static VehicleTypeName()
        {
            VehicleGroups = new Dictionary<string, List<string>>
            {
                { ARTICULATEDBUS, new List<string>{ArticulatedBus } },
                {SEMITRAILERTRUCK, new List<string>{SemitrailerTruck } },
                 {PASSENGERCAR,  new List<string>{PassengerCar,Micro,Crossover,VanMini,Van,CamperVan } },
                {TRUCKMINI,  new List<string> {TruckMini,TruckMedium, TruckLarge, GarbageTruckSmall, GarbageTruckLarge,FireTruckSmall,FIRETRUCKLARGE } },
                {BUS,  new List<string>{Bus, DoubleDeckerBus }},
                {TRACTOR, new List<string>{Tractor } },
                {FORKLIFT, new List<string>{Forklift} },
            };
        }

        public static List<string> GetGroupValues(string vehilcleTypeValue)
        {
            // Rebuilt on every call, this maps each public static field's value to its field name;
            // VehicleGroups is a property, not a field, so it stays out. Two fields with equal
            // values, a null value or a non-string field would throw here.
            var dict = typeof(VehicleTypeName)
               .GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
               .ToDictionary(f => (string)f.GetValue(null), f => f.Name);

            // Takes the first group whose list holds the value, by case-sensitive equality. If
            // nothing matches, the default pair has a null Value and an empty list is returned.
            // Example: Van's value finds the passenger car group and yields PassengerCar, Micro,
            // Crossover, VanMini, Van, CamperVan.
            var group = VehicleGroups.FirstOrDefault(kvp => kvp.Value.Contains(vehilcleTypeValue));
            // 将找到的组的值转换为名称
            var groupNames = new List<string>();
            if (group.Value != null)
            {
                foreach (var value in group.Value)
                {
                    if (dict.TryGetValue(value, out var name))
                    {
                        groupNames.Add(name);
                    }
                }
            }
            return groupNames;
        }
        public static string ArticulatedBus = ARTICULATEDBUS;    
            
        public static string Bus = BUS;      
            
        public static string CamperVan = CAMPERVAN;
        
        public static string Crossover = CROSSOVER;
        
        public static string DoubleDeckerBus = DOUBLEDECKERBUS;
        
        public static string FIRETRUCKLARGE = Mitero.Shared.Statics.FIRETRUCKLARGE;
        
        public static string FireTruckSmall = FIRETRUCKSMALL;
        
        public static string Forklift = FORKLIFT;
        
        public static string GarbageTruckLarge = GARBAGETRUCKLARGE;
        
        public static string GarbageTruckSmall = GARBAGETRUCKSMALL;
        
        public static string Micro = MICRO;   
            
        public static string PassengerCar = PASSENGERCAR;
        
        public static string SemitrailerTruck = SEMITRAILERTRUCK;
        
        public static string Tractor = TRACTOR;
        
        public static string TruckLarge = TRUCKLARGE;
        
        public static string TruckMedium = TRUCKMEDIUM;
        
        public static string TruckMini = TRUCKMINI;
        
        public static string Van = VAN;
        
        public static string VanMini = VANMINI;
    }
}
