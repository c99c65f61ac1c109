/*
 * Turns a swept-path vehicle composition into drawing content and keeps that content in step with
 * its display settings. CreateVehicleProfile places scaled block references edge to edge, and
 * CreateVehicleProfileTextData builds the descriptive text, with the ProfileStyle bit flags
 * choosing which sections appear. CreateProfileExtensionDictionary saves the settings and the
 * parent swept-path handle as a six-value Xrecord under a marker key, and
 * MiteroVehicleProfileFromExtensionDictionary reads them back by position, so the two must keep
 * the same value order. UpdateProfileBlockTableRecord reapplies settings to the dimensions and
 * text inside an existing profile block and can swap in a rebuilt block. CreateTemplateMapping
 * supplies named vehicle measurements for template filling.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using VelvoTix;
using Newtonsoft.Json;
using UiConnector.Settings;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace UiConnector
{
    /// <summary>
    /// Utilities class for vehicle profile creation.
    /// </summary>
    public static partial class MiteroProfileUtils
    {
        /// <summary>
        /// Builds one block reference per entry returned by CreateNewVehicleProfile and lines them
        /// up edge to edge, all scaled for the drawing units. The references are only created and
        /// given database defaults here; nothing in this method appends them to a space or block,
        /// so the caller must do that inside its own transaction.
        /// </summary>
        internal static List<Entity> CreateVehicleProfile(Database db, MiteroVehicleMgd miteroVehicleMgd, ELibraryUnits eLibraryUnits, EDrawingUnits eDrawingUnits, ZenvaNexVehicleProfile settings )
        {
            List<Entity> innerEntities = new List<Entity>();

            // Each entry pairs a block definition id (Item1) with that block's extents (Item2), in
            // the block's own coordinates.
            var blockIds = CreateNewVehicleProfile(db, miteroVehicleMgd, settings);

            // Running offset: it accumulates the shift of every block placed so far, so each block
            // is positioned relative to the already-shifted previous block.
            Vector3d insertPos = new Vector3d(0, 0, 0);
            for (int i = 0; i < blockIds.Count; i++)
            {
                BlockReference insertRef = new BlockReference(Point3d.Origin, blockIds[i].Item1);
                insertRef.SetDatabaseDefaults(db);

                // The first block stays at the origin. Each later block moves so its right edge
                // meets the previous block's left edge and the two bottom edges line up. Example:
                // previous extents X 0..10, Y 0..3, current X 0..8, Y -1..2 gives a step of (0-8,
                // 0-(-1)) = (-8, 1), so the current block spans X -8..0, Y 0..3.
                if (i > 0)
                {
                    Extents3d dimExtents = blockIds[i - 1].Item2;
                    insertPos = insertPos + new Vector3d(dimExtents.MinPoint.X - blockIds[i].Item2.MaxPoint.X,
                        dimExtents.MinPoint.Y - blockIds[i].Item2.MinPoint.Y, 0);
                    insertRef.TransformBy(Matrix3d.Displacement(insertPos));
                }

                // Scaling about the origin comes after the displacement, so the whole row grows or
                // shrinks uniformly and the blocks still touch. The factor is the same on every
                // pass because it depends only on the library and drawing units.
                bool fromMetric = (eLibraryUnits == ELibraryUnits.eMetric);
                double scale = VelvoTix.MiteroUtils.ScaleFactor(fromMetric, eDrawingUnits);
                insertRef.TransformBy(Matrix3d.Scaling(scale, Point3d.Origin));
                innerEntities.Add(insertRef);
            }

            // An empty list comes back when no profile blocks were created.
            return innerEntities;
        }

        /// <summary>
        /// Builds the multi-line profile text for one vehicle of a composition. ProfileStyle bits
        /// select sections: 1 general data, 2 axles, 4 steering (only for types below
        /// eBasicTrailer), 8 coupling (only when the rear coupling is enabled). Numbers use "N3"
        /// with the invariant culture, so 12345.6 prints as "12,345.600" on every machine.
        /// </summary>
        private static string CreateVehicleProfileTextData(MiteroVehicleMgd miteroVehicleMgd, ZenvaNexVehicleProfile settings)
        {
            string textData = string.Empty;

            // Picks the axle set shown under the front-axle heading. After a drawbar, the
            // drawbar's rear axles stand in for this vehicle's front axles. Types ordered below
            // eBasicTrailer also get the composition name and length, with their own front
            // axles. Any other vehicle keeps null, which skips the front heading.
            MiteroAxlesMgd axles = null;
            if (miteroVehicleMgd.parentVehicle() != null && miteroVehicleMgd.parentVehicle().type() == EVehicleType.eDrawbarTrailer)
            {
                axles = miteroVehicleMgd.parentVehicle().rearAxles();
            }
            else if (miteroVehicleMgd.type() < EVehicleType.eBasicTrailer)
            {
                // Length
                textData += miteroVehicleMgd.compositionName() + Environment.NewLine;
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileLength + ": ";
                textData += miteroVehicleMgd.length(true).ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                textData += Environment.NewLine;
                axles = miteroVehicleMgd.frontAxles();
            }

            if ((settings.ProfileStyle & 1) != 0)
            {
                // General
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileGeneral + Environment.NewLine;

                // Name
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileName + ": ";
                textData += miteroVehicleMgd.name() + Environment.NewLine;

                // Width
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileWidth + ": ";
                textData += miteroVehicleMgd.width().ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;

                // Wheelbase
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileEWB + ": ";
                textData += miteroVehicleMgd.wheelbase().ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;

                textData += Environment.NewLine;
            }

            // Runs at most two passes: the first prints the set chosen above under the front
            // heading, then switches to the rear axles. The loop ends as soon as the current set
            // equals rearAxles(), so if the chosen set is already the rear set it is printed once.
            if ((settings.ProfileStyle & 2) != 0)
            {
                // Axles
                string axleType = MiteroUiStrings.Instance().SweptPathVehicleProfileFrontAxles;
                while (true)
                {
                    if (axles != null)
                    {
                        textData += axleType + Environment.NewLine;

                        // Num axles
                        textData += MiteroUiStrings.Instance().SweptPathVehicleProfileNumAxles + ": ";
                        textData += axles.axlesCount().ToString(CultureInfo.InvariantCulture) + Environment.NewLine;

                        for (int i = 0; i < axles.axlesCount(); i++)
                        {
                            // Axle n
                            textData += MiteroUiStrings.Instance().SweptPathVehicleProfileAxle + " " + (i + 1).ToString(CultureInfo.InvariantCulture) + ":" + Environment.NewLine;

                            // Wheeltrack
                            textData += MiteroUiStrings.Instance().SweptPathVehicleProfileWheeltrack + ": ";
                            // Printed wheeltrack is the axle's wheeltrack plus the width of its
                            // left wheels. Example: 2.000 and 0.300 give "2.300".
                            double wheelTrack = axles.axleAt(i).wheeltrack() +
                                                axles.axleAt(i).wheelsWidth(EWheelPosition.eWheelLeft);
                            textData += wheelTrack.ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;

                            // The first axle has no predecessor. Later axles show the absolute
                            // distance between their offset and the previous axle's offset.
                            // Example: offsets 1.2 and 2.5 give "1.300" whichever order they come
                            // in.
                            if (i > 0)
                            {
                                // Offset from prev axle
                                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileOffsetFPA + ": ";
                                double axleOffset = Math.Abs(axles.axleAt(i - 1).offset() - axles.axleAt(i).offset());
                                textData += axleOffset.ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                            }

                            // Axle type
                            textData += MiteroUiStrings.Instance().SweptPathVehicleProfileAxleType + ": ";
                            textData += (axles.axleAt(i).isFixedAxle() ? MiteroUiStrings.Instance().SweptPathVehicleProfileAxleTypeFixed : MiteroUiStrings.Instance().SweptPathVehicleProfileAxleTypeTurning) + Environment.NewLine;
                        }

                        // A blank separator is added only when another (rear) block will follow.
                        if (axles != miteroVehicleMgd.rearAxles())
                        {
                            textData += Environment.NewLine;
                        }
                    }

                    // Stops once the rear set has been handled. If rearAxles() returns null, the
                    // second pass prints nothing and still stops here.
                    if (axles == miteroVehicleMgd.rearAxles())
                    {
                        break;
                    }
                    axles = miteroVehicleMgd.rearAxles();
                    axleType = MiteroUiStrings.Instance().SweptPathVehicleProfileRearAxles;
                }

                textData += Environment.NewLine;
            }

            // Both conditions must hold, so trailers never get a steering section, even when bit 4
            // is set.
            if (miteroVehicleMgd.type() < EVehicleType.eBasicTrailer && (settings.ProfileStyle & 4) != 0)
            {
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileSteering + Environment.NewLine;
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileLtL + ": ";
                // Lock-to-lock time uses the default invariant number format, not "N3", so it
                // shows as many decimals as the value needs.
                textData += miteroVehicleMgd.lockToLockTime().ToString(CultureInfo.InvariantCulture) + Environment.NewLine;

                string steeringLimitText = string.Empty;
                string steeringLimitValue = string.Empty;

                // Angle limits are converted to degrees and marked with °. Curb-to-curb and
                // wall-to-wall values are printed as stored, with no unit sign.
                switch (miteroVehicleMgd.steeringLimit().Type)
                {
                    case ESteeringLimit.eSteeringAngle:
                        steeringLimitText = MiteroUiStrings.Instance().SweptPathVehicleProfileMaxSteering;
                        steeringLimitValue = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value).ToString("N3", CultureInfo.InvariantCulture) + "°";
                        break;
                    case ESteeringLimit.eMaximumWheelAngle:
                        steeringLimitText = MiteroUiStrings.Instance().SweptPathVehicleProfileMaxWheelAngle;
                        steeringLimitValue = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value).ToString("N3", CultureInfo.InvariantCulture) + "°";
                        break;
                    case ESteeringLimit.eCurbToCurbRadius:
                        steeringLimitText = MiteroUiStrings.Instance().SweptPathVehicleProfileCurbToCurb;
                        steeringLimitValue = miteroVehicleMgd.steeringLimit().Value.ToString("N3", CultureInfo.InvariantCulture);
                        break;
                    case ESteeringLimit.eWallToWallRadius:
                        steeringLimitText = MiteroUiStrings.Instance().SweptPathVehicleProfileWallToWall;
                        steeringLimitValue = miteroVehicleMgd.steeringLimit().Value.ToString("N3", CultureInfo.InvariantCulture);
                        break;
                    // Any other limit type is labelled and shown as a maximum steering angle in
                    // degrees.
                    default:
                        steeringLimitText = MiteroUiStrings.Instance().SweptPathVehicleProfileMaxSteering;
                        steeringLimitValue = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value).ToString("N3", CultureInfo.InvariantCulture) + "°";
                        break;
                }

                textData += steeringLimitText + ": ";
                textData += steeringLimitValue + Environment.NewLine;

                textData += Environment.NewLine;
            }

            // The rear coupling's isEnabled() is checked first, so the section needs both an
            // enabled coupling and bit 8.
            if (miteroVehicleMgd.rearCoupling().isEnabled() && (settings.ProfileStyle & 8) != 0)
            {
                // Looks for the smallest front-axle offset. MaxValue acts as the "no axle seen"
                // mark.
                double mim = Double.MaxValue;
                if (miteroVehicleMgd.frontAxles() != null)
                {
                    for (int i = 0; i < miteroVehicleMgd.frontAxles().axlesCount(); i++)
                    {
                        mim = Math.Min(mim, miteroVehicleMgd.frontAxles().axleAt(i).offset());
                    }
                }

                // A vehicle with no front axles, or with zero of them, is treated as having its
                // front-axle reference at 0.
                if (mim == Double.MaxValue)
                {
                    mim = 0;
                }

                // Coupling position relative to the front axle. Example: wheelbase 6.0, smallest
                // front offset 0.5 and coupling offset 1.5 give 6.0 + 0.5 - 1.5 = "5.000".
                double couplingOffsetFromFrontAxle = miteroVehicleMgd.wheelbase() + mim - miteroVehicleMgd.rearCoupling().offset();

                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileCouplings + Environment.NewLine;
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileOffset + ": ";
                textData += couplingOffsetFromFrontAxle.ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileHeight + ": ";
                textData += miteroVehicleMgd.rearCoupling().groundOffset().ToString("N3", CultureInfo.InvariantCulture) + Environment.NewLine;

                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileMaxHAngle + ": ";
                textData += VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.rearCoupling().maxHAngle()).ToString("N3", CultureInfo.InvariantCulture) + "°" + Environment.NewLine;
                textData += MiteroUiStrings.Instance().SweptPathVehicleProfileMaxVAngle + ": ";
                textData += VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.rearCoupling().maxVAngle()).ToString("N3", CultureInfo.InvariantCulture) + "°" + Environment.NewLine;
            }

            // Empty when no section applies, for example a trailer with ProfileStyle 0.
            return textData;
        }

        /// <summary>
        /// Helper method to create mapping for the TemplateHelper.FillTemplate method.
        /// </summary>
        /// <param name="miteroVehicleMgd"></param>
        /// <param name="miteroDrawbarMgd"></param>
        /// <returns></returns>
        public static Dictionary<string, object> CreateTemplateMapping(MiteroVehicleMgd miteroVehicleMgd, MiteroVehicleMgd miteroDrawbarMgd = null)
        {
            // Keys are the placeholder names the template fill uses. CSL is built from wheelbase
            // plus both overhangs, while L comes from length(false), so the two can differ.
            var vars = new Dictionary<string, object>
            {
                { "WB", miteroVehicleMgd.innerWheelbase() },
                { "F", miteroVehicleMgd.frontOverhang() },
                { "H", miteroVehicleMgd.bodyMaxHeight() },
                { "GC", miteroVehicleMgd.bodyMinGroundOffset() },
                { "CL", miteroVehicleMgd.bodyCabinLength() },
                { "L", miteroVehicleMgd.length(false) },
                { "CW", miteroVehicleMgd.bodyChassisWidth() },
                { "W", miteroVehicleMgd.width() },
                { "CSL", miteroVehicleMgd.wheelbase() + miteroVehicleMgd.frontOverhang() + miteroVehicleMgd.rearOverhang() }
            };

            // The drawbar keys are added only when a drawbar is passed. A template that uses WB1,
            // GC1 or W1 therefore gets no value for a plain vehicle.
            if (miteroDrawbarMgd != null)
            {
                vars.Add("WB1", miteroDrawbarMgd.wheelbase());
                vars.Add("GC1", miteroDrawbarMgd.bodyMinGroundOffset());
                vars.Add("W1", miteroDrawbarMgd.width());
            }

            return vars;
        }

        /// <summary>
        /// Stores Vehicle profile settings to the specified entity's Extension Dictionary using the provided transaction.
        /// </summary>
        /// <param name="tr">Transaction instance</param>
        /// <param name="parentId">Steerable Path object id of parent entity</param>
        /// <param name="entity">target entity</param>
        /// <param name="settings">Vehicle profile settings</param>
        /// <returns>True if settings were set, false otherwise</returns>
        internal static bool CreateProfileExtensionDictionary(Transaction tr, ObjectId parentId, Entity entity, ZenvaNexVehicleProfile settings)
        {
            // Must run inside an open transaction that can write to the entity. The checks cover
            // the inputs; the transaction itself is assumed usable.
            if (!parentId.IsValid || entity == null || settings == null)
            {
                return false;
            }

            var extensionDictionaryId = entity.ExtensionDictionary;
            // The entity is upgraded to write only when it has no extension dictionary yet, since
            // creating one changes the entity.
            if (extensionDictionaryId.IsNull)
            {
                if (!entity.IsWriteEnabled)
                {
                    entity.UpgradeOpen();
                }

                entity.CreateExtensionDictionary();
                extensionDictionaryId = entity.ExtensionDictionary;
            }

            if (tr.GetObject(extensionDictionaryId, OpenMode.ForRead) is not DBDictionary extensionDictionary)
            {
                return false;
            }

            // Drops any earlier entry under the marker key before writing, so each entity holds
            // one set of profile settings.
            if (extensionDictionary.Contains(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker))
            {
                // Remove old dictionary entry
                var oldEntryObjectId = extensionDictionary.GetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker);
                if (oldEntryObjectId.IsValid)
                {
                    if (!extensionDictionary.IsWriteEnabled)
                    {
                        extensionDictionary.UpgradeOpen();
                    }

                    extensionDictionary.Remove(oldEntryObjectId);
                    if (!oldEntryObjectId.IsErased)
                    {
                        tr.GetObject(oldEntryObjectId, OpenMode.ForWrite).Erase();
                    }
                }
            }

            // The value order is a contract with MiteroVehicleProfileFromExtensionDictionary,
            // which reads by position: parent handle, profile style, dimension colour, dimension
            // text size, text colour, text size. Adding or reordering values needs the same change
            // in the reader.
            ResultBuffer newEntryResultBuffer = new ResultBuffer()
            {
                new TypedValue((int)DxfCode.Int64, parentId.Handle.Value),
                new TypedValue((int)DxfCode.Int32, settings.ProfileStyle),
                new TypedValue((int)DxfCode.Int32, settings.DimTextColor),
                new TypedValue((int)DxfCode.ExtendedDataReal, settings.DimTextSize),
                new TypedValue((int)DxfCode.Int32, settings.TextColor),
                new TypedValue((int)DxfCode.ExtendedDataReal, settings.TextSize),
            };


            var newEntry = new Xrecord();
            newEntry.Data = newEntryResultBuffer;

            if (!extensionDictionary.IsWriteEnabled)
            {
                extensionDictionary.UpgradeOpen();
            }

            // SetAt makes the new Xrecord part of the database through the dictionary. It is then
            // registered with the transaction, so a commit keeps it and an abort discards it.
            var newId = extensionDictionary.SetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker, newEntry);
            tr.AddNewlyCreatedDBObject(newEntry, true);
            // True when the dictionary returned a valid id for the new entry.
            return newId.IsValid;
        }


        /// <summary>
        /// Retrieves Mitero Sweep Path Vehicle Profile from the specified AutoCAD entity's
        /// Extension Dictionary, using the supplied transaction context.
        /// </summary>
        /// <param name="tr">Transaction instance</param>
        /// <param name="parentId">Steerable Path object id of parent entity</param>
        /// <param name="entity">target entity</param>
        /// <returns>an instance of Vehicle Profile settings or null if not found</returns>
        internal static ZenvaNexVehicleProfile MiteroVehicleProfileFromExtensionDictionary(Transaction tr, Entity entity, out ObjectId parentId)
        {
            // Set before any check, so every early return leaves parentId as ObjectId.Null.
            parentId = ObjectId.Null;
            if (entity == null)
            {
                return null;
            }

            var extensionDictionaryId = entity.ExtensionDictionary;
            // Covers entities that were never given an extension dictionary, in which case there
            // is nothing to read.
            if (!extensionDictionaryId.IsValid)
            {
                return null;
            }

            if (tr.GetObject(extensionDictionaryId, OpenMode.ForRead) is not DBDictionary extensionDictionary)
            {
                return null;
            }


            if (!extensionDictionary.Contains(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker))
            {
                return null;
            }

            var entryObjectId = extensionDictionary.GetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileMarker);
            if (!entryObjectId.IsValid || entryObjectId.IsErased)
            {
                return null;
            }

            if (tr.GetObject(entryObjectId, OpenMode.ForRead) is not Xrecord entry)
            {
                return null;
            }

            TypedValue[] values = entry.Data.AsArray();
            // Fewer than six values cannot fill the layout written by
            // CreateProfileExtensionDictionary, so the record is treated as absent. Extra values
            // are ignored.
            if (values.Length < 6)
            {
                return null;
            }

            try
            {
                // Turns the stored handle back into an object id in the entity's database. A
                // failed lookup is swallowed and leaves parentId Null, but the settings are still
                // returned.
                parentId = entity.Database.GetObjectId(false, new Handle((long)values[0].Value), 0);
            }
            catch (Exception)
            {
                /*Ignore*/
            }

            // Indices 1 to 5 follow the writer's order, and each cast expects the type stored
            // there: Int32 for style and colours, real for the sizes.
            return new ZenvaNexVehicleProfile()
            {
                ProfileStyle = (int)values[1].Value,
                DimTextColor = (int)values[2].Value,
                DimTextSize = (double)values[3].Value,
                TextColor = (int)values[4].Value,
                TextSize = (double)values[5].Value,
            };
        }


        /// <summary>
        /// Updates an existing AutoCAD block table using the provided transaction and settings.
        /// </summary>
        /// <param name="tr">Transaction instance</param>
        /// <param name="spEntityId">Steerable Path object id of parent entity</param>
        /// <param name="blockReference">An instance of BlockReference</param>
        /// <param name="settings">Vehicle profile settings</param>
        /// <param name="dimWorkaround">A boolean value indicating whether to apply dimension workarounds</param>
        /// <returns>True if block table updated, false otherwise</returns>
        internal static bool UpdateProfileBlockTableRecord(Transaction tr, ObjectId spEntityId, BlockReference blockReference, ZenvaNexVehicleProfile settings, bool dimWorkaround)
        {
            // Becomes true once any dimension or text in the block has been updated.
            bool retVal = false;

            var blockTableRecord = tr.GetObject(blockReference.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

            double prevDimTextSize = 0;
            // Walks the block definition behind the reference, not the reference itself, so every
            // insert of this definition shows the change.
            foreach (var objId in blockTableRecord)
            {
                if(!objId.IsValid || objId.IsErased)
                {
                    continue;
                }

                if (tr.GetObject(objId, OpenMode.ForRead) is not Entity entity)
                {
                    continue;
                }

                // Only dimensions and multiline text carry profile settings. All other geometry is
                // left as is.
                if (entity is not MText && entity is not Dimension)
                {
                    continue;
                }

                // Dimensions get the dimension colour and text height. Each is opened for write
                // only for the change and then returned to read.
                if (entity is Dimension td)
                {
                    td.UpgradeOpen();
                    td.Color = MiteroUtils.ColorFromTrueColor(settings.DimTextColor);
                    if(dimWorkaround && Math.Abs(prevDimTextSize) < MiteroStaticWindowsAndVaribles.Epsilon)
                    {
                        prevDimTextSize = td.Dimtxt - settings.DimTextSize;
                    }
                    td.Dimtxt = settings.DimTextSize;
                    td.DowngradeOpen();
                    retVal = true;
                    continue;
                }

                MText tm = entity as MText;
                // Profile text is tied to its vehicle by an Xrecord under
                // MiteroSpDCTProfileVehicleId. Text without it is skipped.
                if (tm.ExtensionDictionary.IsValid)
                {
                    if (tr.GetObject(tm.ExtensionDictionary, OpenMode.ForRead) is DBDictionary extensionDictionary)
                    {
                        if (extensionDictionary.Contains(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileVehicleId))
                        {
                            var entryObjectId = extensionDictionary.GetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileVehicleId);
                            if (entryObjectId.IsValid && !entryObjectId.IsErased)
                            {
                                if (tr.GetObject(entryObjectId, OpenMode.ForRead) is Xrecord entry)
                                {
                                    TypedValue[] values = entry.Data.AsArray();
                                    // An empty record moves on to the next entity in the block.
                                    if (values.Length == 0)
                                    {
                                        continue;
                                    }

                                    // The first stored value is the vehicle id. It is compared
                                    // with each vehicle's id() as a long.
                                    var vehicleId = (long)values[0].Value;

                                    if (tr.GetObject(spEntityId, OpenMode.ForRead) is ZenvaNexEntityMgd spEntity)
                                    {
                                        // Vehicles are looked up in the composition of the
                                        // swept-path entity given by spEntityId. If that id does
                                        // not open as such an entity, the text is left unchanged.
                                        var vehicles = spEntity.vehicle().vehicleComposition();
                                        var vehicleToUpdate =
                                            vehicles.Find(v => ((long)v.id()) == vehicleId);
                                        if (vehicleToUpdate != null)
                                        {
                                            // Update text
                                            string profileText =  CreateVehicleProfileTextData(vehicleToUpdate, settings);
                                            tm.UpgradeOpen();
                                            tm.Contents = profileText;
                                            tm.Color = MiteroUtils.ColorFromTrueColor(settings.TextColor);
                                            tm.TextHeight = settings.TextSize;
                                            tm.DowngradeOpen();
                                            retVal = true;

                                            // Without dimWorkaround the update stops after the
                                            // first matched text and the block definition is kept.
                                            if (!dimWorkaround)
                                            {
                                                break; // workaround required for recreating blocks insert position
                                            }
                                            
                                            // Recreate the profile block
                                            var numTrailers = 0;
                                            // Counts the non-drawbar vehicles before the matched
                                            // one to get its index in the rebuilt list. Example:
                                            // composition truck, drawbar, trailer with the trailer
                                            // matched gives 1, because the drawbar is skipped. The
                                            // list from CreateNewVehicleProfile must follow that
                                            // same order for the index to pick the right block.
                                            for (int i = 0; i < vehicles.Count; i++)
                                            {
                                                if (vehicles[i].type() == EVehicleType.eDrawbarTrailer)
                                                {
                                                    continue;
                                                }

                                                if ((long)vehicles[i].id() == vehicleId)
                                                {
                                                    break;
                                                }

                                                numTrailers++;
                                            }

                                            if (!blockReference.IsWriteEnabled)
                                            {
                                                blockReference.UpgradeOpen();
                                            }


                                            // Rebuilds profile blocks for the whole composition
                                            // with the new settings, although only one of them is
                                            // kept.
                                            var blockIds = CreateNewVehicleProfile(spEntityId.Database, spEntity.vehicle(), settings);

                                            // The old definition id is saved before the reference
                                            // is pointed at the new record, so the old one can
                                            // still be found and erased.
                                            var oldRecordId = blockReference.BlockTableRecord;

                                            // Replace it with the new record
                                            blockReference.BlockTableRecord = blockIds[numTrailers].Item1;

                                            // Erases the previous definition after the reference
                                            // has moved off it, when no other reference uses it.
                                            var oldRecord =
                                                tr.GetObject(oldRecordId, OpenMode.ForWrite) as BlockTableRecord;
                                            if (oldRecord != null && oldRecord.GetBlockReferenceIds(true, false).Count == 0)
                                            {
                                                oldRecord.Erase();
                                            }


                                            // Every rebuilt definition except the one now in use
                                            // is erased, so the rebuild leaves no unused blocks in
                                            // the drawing.
                                            for (int i = 0; i < blockIds.Count; i++)
                                            {
                                                if (i == numTrailers)
                                                {
                                                    continue;
                                                }

                                                var record =
                                                    tr.GetObject(blockIds[i].Item1, OpenMode.ForRead) as BlockTableRecord;
                                                if (record == null)
                                                {
                                                    continue;
                                                }

                                                record.UpgradeOpen();
                                                record.Erase();
                                            }

                                            retVal = true;
                                            // Ends the walk, which was over the definition that
                                            // has just been erased.
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                
            }

            // False when the block held no dimension and no text that matched a vehicle.
            return retVal;
        }


    }
}
