/*
 * Builds vehicle profile drawings and keeps them current. It places the blocks for each profile
 * side by side and scales them, writes the annotation text for each vehicle, supplies dimension
 * values for templates, and saves or reads profile settings in an xrecord under an entity's
 * extension dictionary. The settings record is written and read back by position, so its writer
 * and reader are tied to one value order. UpdateProfileBlockTableRecord regenerates text through
 * CreateVehicleProfileTextData using the same ProfileStyle bitmask. The database methods all work
 * inside a caller's open Transaction and upgrade objects to write only when they change them.
 */
using Mitero.UIContext;
using VelvoTix;
using LanbeTo.UiConnector;
using System;
using System.Collections.Generic;
using System.Globalization;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using static Mitero.WPF.WpfUtils;

namespace UiConnector
{
    public static partial class MiteroProfileUtils
    {
        /// <summary>
        /// Turns the (block id, extents) pairs from CreateNewVehicleProfile into block references,
        /// one per pair and in the same order. The references are only created and transformed
        /// here, not appended to any block table record.
        /// </summary>
        internal static List<Entity> CreateVehicleProfile(Database db, MiteroVehicleMgd miteroVehicleMgd, ELibraryUnits eLibraryUnits, EDrawingUnits eDrawingUnits, Settings.ZenvaNexVehicleProfile settings)
        {
            List<Entity> entities = new List<Entity>();

            List<Tuple<ObjectId, Extents3d>> results = CreateNewVehicleProfile(db, miteroVehicleMgd, settings);
            // Accumulates across iterations, so each block is placed relative to the previous
            // block's already shifted position.
            Vector3d shiftVector = new Vector3d(0, 0, 0);
            for (int i = 0; i < results.Count; ++i)
            {
                BlockReference br = new BlockReference(Point3d.Origin, results[i].Item1);
                br.SetDatabaseDefaults(db);

                if (i > 0)
                {
                    // Puts this block's right edge on the previous block's left edge and lines up
                    // their bottoms, so the blocks run leftwards. Example: block 0 spans X 0..10,
                    // block 1 X 0..8 and block 2 X 0..5. Block 1 gets shift -8 and spans -8..0.
                    // Block 2 gets -8 + (0 - 5) = -13 and spans -13..-8.
                    shiftVector += new Vector3d(results[i-1].Item2.MinPoint.X - results[i].Item2.MaxPoint.X, results[i-1].Item2.MinPoint.Y - results[i].Item2.MinPoint.Y, 0.0);
                    br.TransformBy(Matrix3d.Displacement(shiftVector));
                }

                double scale = VelvoTix.MiteroUtils.ScaleFactor(eLibraryUnits == ELibraryUnits.EMetric, (VelvoTix.EDrawingUnits)eDrawingUnits);
                // Scaling about the origin comes after the displacement, so the gaps between
                // blocks scale too and neighbours stay touching.
                br.TransformBy(Matrix3d.Scaling(scale, Point3d.Origin));

                entities.Add(br);
            }

            return entities;
        }

        /// <summary>
        /// Builds the multi-line annotation text for one vehicle. Sections come in a fixed order
        /// (header, general, axles, steering, coupling), and the ProfileStyle bits choose which of
        /// them appear. Numbers use "N3" with the invariant culture, so 1234.5 becomes "1,234.500".
        /// </summary>
        private static string CreateVehicleProfileTextData(MiteroVehicleMgd miteroVehicleMgd, Settings.ZenvaNexVehicleProfile settings)
        {
            string data = string.Empty;

            MiteroAxlesMgd axles = null;
            // When the parent is articulated, the first axle group listed is the parent's rear
            // axles, and no composition header is written. Vehicles whose type is at or above
            // ECoupled and that have no articulated parent start with no axle group, so only this
            // vehicle's rear axles can appear below.
            if(miteroVehicleMgd.parentVehicle() != null && miteroVehicleMgd.parentVehicle().type() == EVehicleType.EArticulated)
            {
                axles = miteroVehicleMgd.parentVehicle().rearAxles();
            }
            else if (miteroVehicleMgd.type() < EVehicleType.ECoupled)
            {
                data += miteroVehicleMgd.compositionName() + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileLength + ": ";
                data += miteroVehicleMgd.length(true).ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                data += Environment.NewLine;

                axles = miteroVehicleMgd.frontAxles();
            }

            // ProfileStyle is a bitmask, and each section is tested against its own flag on its
            // own.
            if ((settings.ProfileStyle & (int)EVehicleProfileStyle.EDetailedInfo) != 0)
            {
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileGeneral + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileName + ": ";
                data += miteroVehicleMgd.name() + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileWidth + ": ";
                data += miteroVehicleMgd.width().ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileEWB + ": ";
                data += miteroVehicleMgd.wheelbase().ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                data += Environment.NewLine;
            }

            if ((settings.ProfileStyle & (int)EVehicleProfileStyle.EWheels) != 0)
            {
                string title = MiteroUiStrings.Instance().SweptPathVehicleProfileFrontAxles;
                // Runs at most two passes. The first uses the starting group (still titled as
                // front axles, even when it holds the parent's rear axles), and the second uses
                // this vehicle's rearAxles(). It stops as soon as the current group compares equal
                // to rearAxles(). When rearAxles() returns null, the null group is skipped and the
                // loop then ends.
                while (true)
                {
                    if (axles != null)
                    {
                        data += title + Environment.NewLine;
                        data += MiteroUiStrings.Instance().SweptPathVehicleProfileNumAxles + ": ";
                        data += axles.axlesCount().ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
                        int iAxlesCount = axles.axlesCount();
                        for (int i = 0; i < iAxlesCount; ++i)
                        {
                            data += MiteroUiStrings.Instance().SweptPathVehicleProfileAxle + " " + (i + 1).ToString(CultureInfo.InvariantCulture) + ":" + Environment.NewLine;
                            data += MiteroUiStrings.Instance().SweptPathVehicleProfileWheeltrack + ": ";
                            // The reported track is the axle's wheeltrack plus its maximum wheels
                            // width.
                            double wt = axles.axleAt(i).wheeltrack() + axles.axleAt(i).wheelsWidth(EWheelPosition.EMax);
                            data += wt.ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                            if (i > 0)
                            {
                                data += MiteroUiStrings.Instance().SweptPathVehicleProfileOffsetFPA + ": ";
                                // The distance to the previous axle is the absolute difference of
                                // their offsets, so the first axle has no such line.
                                double offset = Math.Abs(axles.axleAt(i - 1).offset() - axles.axleAt(i).offset());
                                data += offset.ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                            }
                            data += MiteroUiStrings.Instance().SweptPathVehicleProfileAxleType + ": ";
                            data += (axles.axleAt(i).isFixedAxle() ? MiteroUiStrings.Instance().SweptPathVehicleProfileAxleTypeFixed : MiteroUiStrings.Instance().SweptPathVehicleProfileAxleTypeTurning) + Environment.NewLine;
                        }
                        // Adds a blank line only after the front group. The single blank line
                        // after the loop closes the whole section.
                        if (axles != miteroVehicleMgd.rearAxles())
                            data += Environment.NewLine;
                    }

                    if (axles == miteroVehicleMgd.rearAxles())
                        break;

                    axles = miteroVehicleMgd.rearAxles();
                    title = MiteroUiStrings.Instance().SweptPathVehicleProfileRearAxles;
                }
                data += Environment.NewLine;
            }

            // Steering data is written only for types below ECoupled, the same test that selects
            // the composition header.
            if ((miteroVehicleMgd.type() < EVehicleType.ECoupled) && (settings.ProfileStyle & (int)EVehicleProfileStyle.ESteering) != 0)
            {
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileSteering + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileLtL + ": ";
                data += miteroVehicleMgd.lockToLockTime().ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
                string slabel = string.Empty; string svalue = string.Empty;
                // Angle kinds are converted to degrees with a "°" suffix, while curb-to-curb and
                // wall-to-wall values are printed in drawing units. Any other limit type is
                // labelled and formatted as a maximum steering angle.
                switch (miteroVehicleMgd.steeringLimit().Type)
                {
                    case ESteeringLimit.EMaxSteeringAngle:
                        slabel = MiteroUiStrings.Instance().SweptPathVehicleProfileMaxSteering;
                        svalue = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value).ToString("N3", CultureInfo.InvariantCulture) + "°";
                        break;
                    case ESteeringLimit.EMaxWheelTurn:
                        slabel = MiteroUiStrings.Instance().SweptPathVehicleProfileMaxWheelAngle;
                        svalue = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value).ToString("N3", CultureInfo.InvariantCulture) + "°";
                        break;
                    case ESteeringLimit.ECurbToCurb:
                        slabel = MiteroUiStrings.Instance().SweptPathVehicleProfileCurbToCurb;
                        svalue = miteroVehicleMgd.steeringLimit().Value.ToString("N3", CultureInfo.InvariantCulture);
                        break;
                    case ESteeringLimit.EWallToWall:
                        slabel = MiteroUiStrings.Instance().SweptPathVehicleProfileWallToWall;
                        svalue = miteroVehicleMgd.steeringLimit().Value.ToString("N3", CultureInfo.InvariantCulture);
                        break;
                    default:
                        slabel = MiteroUiStrings.Instance().SweptPathVehicleProfileMaxSteering;
                        svalue = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value).ToString("N3", CultureInfo.InvariantCulture) + "°";
                        break;

                }
                data += slabel + ": ";
                data += svalue + Environment.NewLine;
                data += Environment.NewLine;
            }

            if ((miteroVehicleMgd.rearCoupling().isEnabled()) && (settings.ProfileStyle & (int)EVehicleProfileStyle.ECoupling) != 0)
            {
                // double.MaxValue marks "no front axle seen", and it is reset to 0 when the front
                // axles are null or have zero axles.
                double minFrontOffset = double.MaxValue;
                if(miteroVehicleMgd.frontAxles() != null)
                {
                    for (int i = 0; i < miteroVehicleMgd.frontAxles().axlesCount(); ++i)
                        minFrontOffset = Math.Min(minFrontOffset, miteroVehicleMgd.frontAxles().axleAt(i).offset());
                }
                if (minFrontOffset == double.MaxValue)
                    minFrontOffset = 0.0;

                // Example: wheelbase 5.0, smallest front axle offset 1.2 and rear coupling offset
                // 0.5 give a reported coupling offset of 5.0 + 1.2 - 0.5 = 5.7.
                var offset = miteroVehicleMgd.wheelbase() + minFrontOffset - miteroVehicleMgd.rearCoupling().offset();

                data += MiteroUiStrings.Instance().SweptPathVehicleProfileCouplings + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileOffset + ": ";
                data += offset.ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileHeight + ": ";
                data += miteroVehicleMgd.rearCoupling().groundOffset().ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileMaxHAngle + ": ";
                data += VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.rearCoupling().maxHAngle()).ToString("N3", CultureInfo.InvariantCulture) + "°" + Environment.NewLine;
                data += MiteroUiStrings.Instance().SweptPathVehicleProfileMaxVAngle + ": ";
                data += VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.rearCoupling().maxVAngle()).ToString("N3", CultureInfo.InvariantCulture) + "°" + Environment.NewLine;
            }

            return data;
        }

        /// <summary>
        /// Maps template placeholder keys to this vehicle's dimensions. CSL is the sum of
        /// wheelbase, front overhang and rear overhang, while L comes from length(false).
        /// </summary>
        public static Dictionary<string, object> CreateTemplateMapping(MiteroVehicleMgd miteroVehicleMgd, MiteroVehicleMgd miteroDrawbarMgd = null)
        {
            var mapping = new Dictionary<string, object>()
            {
               { "WB", miteroVehicleMgd.innerWheelbase() },
               { "F", miteroVehicleMgd.frontOverhang()},
               { "H", miteroVehicleMgd.bodyMaxHeight() },
               { "GC", miteroVehicleMgd.bodyMinGroundOffset() },
               { "CL", miteroVehicleMgd.bodyCabinLength() },
               { "L", miteroVehicleMgd.length(false) },
               { "CW", miteroVehicleMgd.bodyChassisWidth() },
               { "W", miteroVehicleMgd.width()},
               { "CSL", miteroVehicleMgd.wheelbase() + miteroVehicleMgd.frontOverhang() + miteroVehicleMgd.rearOverhang()}
            };

            // Drawbar values use the same keys with a "1" suffix, so they can't collide with the
            // vehicle's keys in Add.
            if(miteroDrawbarMgd != null)
            {
                mapping.Add("WB1", miteroDrawbarMgd.wheelbase());
                mapping.Add("GC1", miteroDrawbarMgd.bodyMinGroundOffset());
                mapping.Add("W1", miteroDrawbarMgd.width());
            }

            return mapping;
        }

        /// <summary>
        /// Stores the profile settings and the parent's handle in an Xrecord under the profile
        /// marker key of the entity's extension dictionary. It returns false when the parent id is
        /// invalid, the entity or settings are null, or the dictionary can't be opened.
        /// </summary>
        internal static bool CreateProfileExtensionDictionary(Transaction tr, ObjectId parentId, Entity entity, Settings.ZenvaNexVehicleProfile settings)
        {
            if (!parentId.IsValid || entity is null || settings is null)
                return false;

            ObjectId idDictionary = entity.ExtensionDictionary;
            // Creating the extension dictionary modifies the entity, so the entity must be
            // write-enabled first.
            if (idDictionary.IsNull)
            {
                if(!entity.IsWriteEnabled)
                    entity.UpgradeOpen();
                entity.CreateExtensionDictionary();
                idDictionary = entity.ExtensionDictionary;
            }

            DBDictionary dictionary = tr.GetObject(idDictionary, OpenMode.ForRead) as DBDictionary;
            if (dictionary is null)
                return false;

            // Any earlier marker record is detached and erased, so the entity ends up with just
            // one settings record.
            if (dictionary.Contains(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker))
            {
                ObjectId markerId = dictionary.GetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker);
                if (markerId.IsValid)
                {
                    if (!dictionary.IsWriteEnabled)
                        dictionary.UpgradeOpen();
                    dictionary.Remove(markerId);
                    // Remove only detaches the entry from the dictionary, so the old Xrecord is
                    // erased explicitly to avoid leaving it orphaned.
                    if (!markerId.IsErased)
                        tr.GetObject(markerId, OpenMode.ForWrite).Erase();
                }
            }

            // The value order is fixed: handle, style, dim color, dim size, text color, text size.
            // MiteroVehicleProfileFromExtensionDictionary reads them back by index, so both
            // methods must be changed together.
            ResultBuffer rb = new ResultBuffer();
            rb.Add(new TypedValue((short)DxfCode.Int64, parentId.Handle.Value));
            rb.Add(new TypedValue((short)DxfCode.Int32, settings.ProfileStyle));
            rb.Add(new TypedValue((short)DxfCode.Int32, settings.DimTextColor));
            rb.Add(new TypedValue((short)DxfCode.ExtendedDataReal, settings.DimTextSize));
            rb.Add(new TypedValue((short)DxfCode.Int32, settings.TextColor));
            rb.Add(new TypedValue((short)DxfCode.ExtendedDataReal, settings.TextSize));

            Xrecord xrecord = new Xrecord();
            xrecord.Data = rb;
            if(!dictionary.IsWriteEnabled)
                dictionary.UpgradeOpen();
            // SetAt adds the Xrecord to the database under the marker key. AddNewlyCreatedDBObject
            // then registers it with the transaction so it is committed or rolled back together
            // with the rest.
            ObjectId xRecordId = dictionary.SetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker, xrecord);
            tr.AddNewlyCreatedDBObject(xrecord, true);
            return xRecordId.IsValid;
        }

        /// <summary>
        /// Reads back what CreateProfileExtensionDictionary wrote. Each missing piece (entity,
        /// dictionary, marker, Xrecord, or fewer than six values) gives null, with parentId left as
        /// ObjectId.Null.
        /// </summary>
        internal static Settings.ZenvaNexVehicleProfile MiteroVehicleProfileFromExtensionDictionary(Transaction tr, Entity entity, out ObjectId parentId)
        {
            parentId = ObjectId.Null;
            if (entity is null)
                return null;

            ObjectId idDictionary = entity.ExtensionDictionary;
            if (!idDictionary.IsValid)
                return null;

            DBDictionary dictionary = tr.GetObject(idDictionary, OpenMode.ForRead) as DBDictionary;
            if (!dictionary.Contains(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker))
                return null;

            ObjectId markerId = dictionary.GetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker);
            if (!markerId.IsValid || markerId.IsErased)
                return null;

            Xrecord xRecord = tr.GetObject(markerId, OpenMode.ForRead) as Xrecord;
            if (xRecord is null)
                return null;

            // The unboxing casts below need exactly the types written by
            // CreateProfileExtensionDictionary: long at 0, int at 1, 2 and 4, double at 3 and 5.
            TypedValue[] values = xRecord.Data.AsArray();
            if (values.Length < 6)
                return null;
            
            // A handle that no longer resolves leaves parentId as ObjectId.Null, but the settings
            // are still returned. Callers must check parentId separately.
            try
            {
                // Passing false means no new id is created for a handle that doesn't exist in this
                // database.
                parentId = entity.Database.GetObjectId(false, new Handle((long)values[0].Value), 0);
            }
            catch (Exception)
            {

            }

            Settings.ZenvaNexVehicleProfile settings = new Settings.ZenvaNexVehicleProfile() 
            { ProfileStyle = (int)values[1].Value, 
                DimTextColor = (int)values[2].Value, 
                DimTextSize = (double)values[3].Value, 
                TextColor = (int)values[4].Value, 
                TextSize = (double)values[5].Value 
            };
            return settings;
        }

        /// <summary>
        /// Applies new settings to the block definition behind a profile reference, so every
        /// reference to that definition shows the change. It returns true if at least one dimension
        /// or vehicle text was updated.
        /// </summary>
        internal static bool UpdateProfileBlockTableRecord(Transaction tr, ObjectId spEntityId, BlockReference blockReference, Settings.ZenvaNexVehicleProfile settings, bool dimWorkaround)
        {
            bool isModified = false;

            BlockTableRecord blockTableRecord = tr.GetObject(blockReference.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
            double dimTextDiff = 0.0;
            foreach (ObjectId objectId in blockTableRecord)
            {
                if (!objectId.IsValid || objectId.IsErased)
                    continue;

                Entity entity = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                // Only dimensions and MText are touched. Other geometry in the block keeps its
                // appearance.
                if (entity is null || (!(entity is MText) && !(entity is Dimension)))
                    continue;

                if(entity is Dimension)
                {
                    Dimension dimension = entity as Dimension;
                    dimension.UpgradeOpen();
                    dimension.Color = MiteroUtils.ColorFromTrueColor(settings.DimTextColor);
                    // Records the text size change once, from the first dimension whose old size
                    // differs from the new one. Example: old Dimtxt 2.5 and new size 1.5 give a
                    // difference of 1.0. MTexts reached after that dimension move up by 1.0, while
                    // those reached earlier in iteration order move by 0.
                    if (dimWorkaround && Math.Abs(dimTextDiff) < MiteroStaticWindowsAndVaribles.Epsilon)
                    {
                        dimTextDiff = dimension.Dimtxt - settings.DimTextSize;
                    }
                    dimension.Dimtxt = settings.DimTextSize;
                    dimension.DowngradeOpen();
                    isModified = true;
                }
                else
                {
                    MText mText = entity as MText;

                    // Vehicle texts are recognised by an Xrecord under the vehicle id key in their
                    // own extension dictionary. MText without one is left unchanged.
                    if (!mText.ExtensionDictionary.IsValid)
                        continue;

                    DBDictionary dictionary = tr.GetObject(mText.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                    if (!dictionary.Contains(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileVehicleId))
                        continue;

                    ObjectId idVehicleId = dictionary.GetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileVehicleId);
                    if (!idVehicleId.IsValid || idVehicleId.IsErased)
                        continue;

                    Xrecord xRecord = tr.GetObject(idVehicleId, OpenMode.ForRead) as Xrecord;
                    if (xRecord is null)
                        continue;

                    TypedValue[] values = xRecord.Data.AsArray();
                    if (values.Length == 0)
                        continue;

                    // The first value is the vehicle's id as a long, which is matched against id()
                    // of each vehicle in the ZenvaNex entity's composition.
                    long vehicleId = (long)values[0].Value;

                    ZenvaNexEntityMgd zenvaNexEntityMgd = tr.GetObject(spEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (zenvaNexEntityMgd is null)
                        continue;

                    List<MiteroVehicleMgd> collection = zenvaNexEntityMgd.vehicle().vehicleComposition();
                    MiteroVehicleMgd miteroVehicleMgd = collection.Find(v => (long)v.id() == vehicleId);
                    if (miteroVehicleMgd is null)
                        continue;


                    // The text is rebuilt from live vehicle data, so edits to the vehicle show up
                    // along with the new style flags.
                    string mtextData = CreateVehicleProfileTextData(miteroVehicleMgd, settings);

                    mText.UpgradeOpen();
                    // The offset is applied before the new text height, moving the text by the
                    // dimension text size difference recorded so far.
                    mText.Location += new Vector3d(0.0, dimTextDiff, 0.0);
                    mText.Contents = mtextData;
                    mText.Color = MiteroUtils.ColorFromTrueColor(settings.TextColor);
                    mText.TextHeight = settings.TextSize;
                    mText.DowngradeOpen();
                    isModified = true;
                }
            }
            return isModified;
        }
    }
}
