/*
 * Gives the plug-in a platform layer over plain AutoCAD and finds road axes stored in the drawing.
 * BaseCrossPlatform holds the platform kind and virtual hooks whose defaults report no
 * platform-specific entities, and AcadPlatform only tags itself as eAutocad. The axis helpers read
 * named dictionaries of the active document: CGSA_AK keeps the axis count under ALL_AXES, and
 * CGSA_AK_1 to CGSA_AK_n each keep NAME and chainage keys. Entities are tied to an axis through
 * extended data (LONG_AXIS, NAME_OF_AXIS) or, failing that, through a layer-name prefix.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using BrimeRix.ACADLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UiConnector
{
    public abstract class BaseCrossPlatform
    {
        public enum EPlatform
        {
            eCivil = 1,
            eBricsys = 2,
            eAutocad = 3
        };
        public enum EPlatformEntity
        {
            eAlignment = 1,
            eFeatureLine = 2
        };

        EPlatform _platform;

        public EPlatform Platform
        {
            get { return _platform; }
            protected set { _platform = value; }
        }

        protected BaseCrossPlatform()
        {
        }

        public virtual bool IsPlatformCapable()
        {
            return false;
        }

        /// <summary>
        /// Accepts only Line, Circle, Arc and the three polyline kinds and returns a Clone of the
        /// entity; the copy belongs to no database, so the caller owns it. Any other entity, or
        /// null, gives null.
        /// </summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.Entity EntityToBase(Entity entity, Point3d pickedPt)
        {
            Entity entityToPick = null;
            if ((entity is Autodesk.AutoCAD.DatabaseServices.Line) || (entity is Circle) ||
                (entity is Arc) || (entity is Polyline) || (entity is Polyline2d) || (entity is Polyline3d))
            {
                entityToPick = entity.Clone() as Autodesk.AutoCAD.DatabaseServices.Entity;
            }

            return entityToPick;
        }

        public virtual bool IsPlatformEntity(Autodesk.AutoCAD.DatabaseServices.Entity entity, EPlatformEntity type)
        {
            return false;
        }

        public virtual Type GetPlatformType(EPlatformEntity type)
        {
            return null;
        }

        /// <summary>
        /// Returns the axis name only when CGSAxisStatDirName resolves the entity fully (name,
        /// chainage and flow all present); otherwise it returns an empty string, never null.
        /// </summary>
        public virtual string EntityName(Entity entity)
        {
            double stat;
            string direction;
            string axisName;
            if (CGSAxisStatDirName(entity, out stat, out direction, out axisName))
                return axisName;
            else
                return string.Empty;
        }

        public virtual List<string> PlatformEntitiesDxfNames()
        {
            return new List<string>();
        }

        /// <summary>
        /// Reads the count from ALL_AXES and collects NAME from CGSA_AK_1 through CGSA_AK_n,
        /// skipping entries without a NAME, so ALL_AXES "3" with no NAME in CGSA_AK_2 yields the
        /// names of entries 1 and 3. A missing count gives an empty list.
        /// </summary>
        static List<string> CGSAllAxisNames()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            string stringCount = string.Empty;
            var ok = Dict.DctGet(doc, "CGSA_AK", "ALL_AXES", ref stringCount);
            if (!ok || stringCount.GetType() != typeof(string)) return new List<string>();

            List<string> allAxisNames = new List<string>();
            for (int i = int.Parse(stringCount), count = 1; count <= i; count++)
            {
                string ak = string.Format("CGSA_AK_{0}", count);
                string axis = string.Empty;
                if (Dict.DctGet(doc, ak, "NAME", ref axis))
                    allAxisNames.Add(axis);
            }
            return allAxisNames;
        }
        /// <summary>
        /// Resolves a model-space long-axis polyline to its axis name, start chainage and flow
        /// direction, returning true only when every step succeeds; the out values start at 0.0 and
        /// empty strings.
        /// </summary>
        internal static bool CGSAxisStatDirName(Entity entity, out double startStat, out string direction, out string axisName)
        {
            startStat = 0.0;
            direction = string.Empty;
            axisName = string.Empty;
            if (entity == null || entity.GetType() != typeof(Polyline) && entity.GetType() != typeof(Polyline2d))
                return false;

            object eedLongAxis = Eed.EedGet(entity, "LONG_AXIS");
            if (eedLongAxis == null || eedLongAxis.GetType() != typeof(string))
                return false;

            Document doc = Application.DocumentManager.MdiActiveDocument;

            //must be on model space
            if (entity.OwnerId != SymbolUtilityServices.GetBlockModelSpaceId(doc.Database))
                return false;

            string stringCount = string.Empty;
            var ok = Dict.DctGet(doc, "CGSA_AK", "ALL_AXES", ref stringCount);
            if (!ok || stringCount.GetType() != typeof(string)) return false;

            // Stops at the first CGSA_AK_n entry whose NAME equals the LONG_AXIS value and that
            // has CHAINAGE_KM, CHAINAGE_M and CHAINAGE_FLOW; an entry that matches by name but
            // lacks a chainage key is passed over and the search goes on.
            for (int i = int.Parse(stringCount), count = 1; count <= i; count++)
            {
                string ak = string.Format("CGSA_AK_{0}", count);

                if (Dict.DctGet(doc, ak, "NAME", ref axisName) &&
                    object.Equals(eedLongAxis, axisName))
                {
                    string km = string.Empty;
                    if (Dict.DctGet(doc, ak, "CHAINAGE_KM", ref km))
                    {
                        string meter = string.Empty;
                        if (Dict.DctGet(doc, ak, "CHAINAGE_M", ref meter))
                        {
                            // Combines the kilometre and metre parts, each read by
                            // MiteroUtils.GetDouble with a 0.0 default: km "2" and m "350.5"
                            // give 2*1000+350.5 = 2350.5.
                            startStat = MiteroUtils.GetDouble(km, 0.0) * 1000 + MiteroUtils.GetDouble(meter, 0.0);

                            string flow = string.Empty;
                            if (Dict.DctGet(doc, ak, "CHAINAGE_FLOW", ref flow))
                            {
                                direction = flow;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps an axis element (Polyline, Polyline2d, Line or Arc) to the single model-space
        /// long-axis polyline of the same axis, or to ObjectId.Null when any step fails. The axis
        /// name comes from NAME_OF_AXIS extended data, or otherwise from the layer name.
        /// </summary>
        internal static ObjectId CGSAxisElementToLongAxis(ObjectId entityId)
        {
            var oc = entityId.ObjectClass;
            if (!entityId.IsValid ||
                (oc != RXObject.GetClass(typeof(Polyline)))
                && (oc != RXObject.GetClass(typeof(Polyline2d)))
                && (oc != RXObject.GetClass(typeof(Line)))
                && (oc != RXObject.GetClass(typeof(Arc)))
                )
            {
                return ObjectId.Null;
            }

            object eedAxisName = Eed.EedGet(entityId, "NAME_OF_AXIS");
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (eedAxisName == null || eedAxisName.GetType() != typeof(string))
            {
                List<string> allAxisNames = CGSAllAxisNames();
                if (allAxisNames.Count == 0) return ObjectId.Null;

                string layer = string.Empty;
                using (var myT = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    try
                    {
                        Entity e = myT.GetObject(entityId, OpenMode.ForRead) as Entity;
                        layer = e.Layer;
                    }
                    finally
                    {
                        myT.Commit();
                    }
                }

                // A layer names an axis when it starts with "20_" plus the axis name, ignoring
                // case, and the first name in list order wins: for axis "A1", layer "20_a1_EDGE"
                // matches. The length test keeps Substring in range.
                if (layer.Count() > 3)
                {
                    foreach (var axisNm in allAxisNames)
                    {
                        if (layer.Count() >= axisNm.Count() + 3 &&
                            string.Equals(layer.Substring(0, axisNm.Count() + 3),
                            "20_" + axisNm, StringComparison.OrdinalIgnoreCase))
                        {
                            eedAxisName = axisNm;
                            break;
                        }
                    }
                }

                if (eedAxisName == null || eedAxisName.GetType() != typeof(string))
                    return ObjectId.Null;
            }
            string strAxisName = eedAxisName.ToString();


            // Selects model-space entities that carry both the axis-name-plus-_VZD and the
            // LONG_AXIS registered applications, so axis "A1" needs "A1_VZD".
            SelectionFilter filterLongAxis = new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int)DxfCode.Operator, "<and"),
                new TypedValue((int)DxfCode.ExtendedDataRegAppName,strAxisName+"_VZD"),
                new TypedValue((int)DxfCode.ExtendedDataRegAppName,"LONG_AXIS"),
                new TypedValue((int)DxfCode.LayoutName,"Model"),
                new TypedValue((int)DxfCode.Operator, "and>")
            });

            PromptSelectionResult resLongAxis = doc.Editor.SelectAll(filterLongAxis);
            if (resLongAxis.Status != PromptStatus.OK) return ObjectId.Null;
            var ids = resLongAxis.Value.GetObjectIds();
            // Only a single hit that is a valid Polyline or Polyline2d is accepted; several hits
            // give ObjectId.Null.
            if (ids.Length > 1 || !ids[0].IsValid ||
                (ids[0].ObjectClass != RXObject.GetClass(typeof(Polyline)))
                && (ids[0].ObjectClass != RXObject.GetClass(typeof(Polyline2d)))) return ObjectId.Null;

            return ids[0];
        }

    }



    public class AcadPlatform : BaseCrossPlatform
    {
        public AcadPlatform()
        {
            Platform = EPlatform.eAutocad;
        }
    }
}
