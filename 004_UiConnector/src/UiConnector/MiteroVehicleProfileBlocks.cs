/*
 * Draws the side profile of each vehicle of a composition into a block of its own: the body from
 * the front to the rear end between ground clearance and height, the wheels at the axles, the
 * length, wheelbase and height dimensions, and the profile text above the body. The text carries
 * the vehicle id in an Xrecord under MiteroSpDCTProfileVehicleId, which
 * UpdateProfileBlockTableRecord reads to rewrite it. Drawbars get no block, so the blocks follow
 * the composition order without them.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using VelvoTix;
using UiConnector.Settings;

namespace UiConnector
{
    public static partial class MiteroProfileUtils
    {
        /// <summary>
        /// Creates one profile block per vehicle of the composition, drawbars left out, and
        /// returns each block's id with its extents in the block's own coordinates. The rear of
        /// the vehicle is at the origin and it faces +X, its wheels standing on the X axis, as
        /// CreateVehicleProfile puts each towed vehicle's block left of the previous one.
        /// </summary>
        internal static List<Tuple<ObjectId, Extents3d>> CreateNewVehicleProfile(Database db, MiteroVehicleMgd miteroVehicleMgd, ZenvaNexVehicleProfile settings)
        {
            var blocks = new List<Tuple<ObjectId, Extents3d>>();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);

                foreach (MiteroVehicleMgd vehicle in miteroVehicleMgd.vehicleComposition())
                {
                    if (vehicle.type() == EVehicleType.eDrawbarTrailer)
                    {
                        continue;
                    }

                    string name = "MiteroSpProfile_" + vehicle.id();
                    for (int i = 1; blockTable.Has(name); i++)
                    {
                        name = "MiteroSpProfile_" + vehicle.id() + "_" + i;
                    }

                    BlockTableRecord record = new BlockTableRecord { Name = name };
                    ObjectId recordId = blockTable.Add(record);
                    tr.AddNewlyCreatedDBObject(record, true);

                    Extents3d extents = DrawVehicleProfile(tr, record, vehicle, settings);
                    blocks.Add(new Tuple<ObjectId, Extents3d>(recordId, extents));
                }

                tr.Commit();
            }

            return blocks;
        }

        private static Extents3d DrawVehicleProfile(Transaction tr, BlockTableRecord record, MiteroVehicleMgd vehicle, ZenvaNexVehicleProfile settings)
        {
            double length = vehicle.length(false);
            double height = vehicle.bodyMaxHeight();
            double groundOffset = vehicle.bodyMinGroundOffset();
            double frontOverhang = vehicle.frontOverhang();
            double wheelbase = vehicle.wheelbase();
            double dimOffset = 2 * settings.DimTextSize;

            // The front axle nearest the front is the wheelbase's front end.
            double frontReference = double.MaxValue;
            for (int i = 0; i < vehicle.frontAxles().axlesCount(); i++)
            {
                frontReference = Math.Min(frontReference, vehicle.frontAxles().axleAt(i).offset());
            }

            if (frontReference == double.MaxValue)
            {
                frontReference = 0;
            }

            Polyline body = new Polyline();
            body.AddVertexAt(0, new Point2d(0, groundOffset), 0, 0, 0);
            body.AddVertexAt(1, new Point2d(length, groundOffset), 0, 0, 0);
            body.AddVertexAt(2, new Point2d(length, height), 0, 0, 0);
            body.AddVertexAt(3, new Point2d(0, height), 0, 0, 0);
            body.Closed = true;
            AddToBlock(tr, record, body);

            for (int i = 0; i < vehicle.frontAxles().axlesCount(); i++)
            {
                MiteroAxleMgd axle = vehicle.frontAxles().axleAt(i);
                AddWheel(tr, record, axle, length - frontOverhang - axle.offset() + frontReference);
            }

            for (int i = 0; i < vehicle.rearAxles().axlesCount(); i++)
            {
                MiteroAxleMgd axle = vehicle.rearAxles().axleAt(i);
                AddWheel(tr, record, axle, length - frontOverhang - wheelbase - axle.offset());
            }

            AddDimension(tr, record, settings, new Point3d(0, 0, 0), new Point3d(length, 0, 0), new Point3d(0, -2 * dimOffset, 0), 0);
            AddDimension(tr, record, settings, new Point3d(length - frontOverhang - wheelbase, 0, 0), new Point3d(length - frontOverhang, 0, 0), new Point3d(0, -dimOffset, 0), 0);
            AddDimension(tr, record, settings, new Point3d(0, 0, 0), new Point3d(0, height, 0), new Point3d(-dimOffset, 0, 0), Math.PI / 2);

            string text = CreateVehicleProfileTextData(vehicle, settings);
            int lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length;
            double textTop = height + dimOffset + lines * settings.TextSize * 1.5;
            MText profileText = new MText
            {
                Location = new Point3d(0, textTop, 0),
                Contents = text,
                TextHeight = settings.TextSize,
                Color = MiteroUtils.ColorFromTrueColor(settings.TextColor),
            };
            AddToBlock(tr, record, profileText);

            // The vehicle id, by which the text is found again for its vehicle.
            profileText.CreateExtensionDictionary();
            DBDictionary dictionary = (DBDictionary)tr.GetObject(profileText.ExtensionDictionary, OpenMode.ForWrite);
            Xrecord entry = new Xrecord { Data = new ResultBuffer(new TypedValue((int)DxfCode.Int64, (long)vehicle.id())) };
            dictionary.SetAt(MiteroStaticWindowsAndVaribles.MiteroSpDCTProfileVehicleId, entry);
            tr.AddNewlyCreatedDBObject(entry, true);

            return new Extents3d(new Point3d(-2 * dimOffset, -3 * dimOffset, 0), new Point3d(length, textTop, 0));
        }

        /// <summary>
        /// The wheels of an axle seen from the side: one circle of the first wheel's tyre diameter
        /// standing on the ground at the axle's position.
        /// </summary>
        private static void AddWheel(Transaction tr, BlockTableRecord record, MiteroAxleMgd axle, double x)
        {
            if (axle.wheelsCount() == 0)
            {
                return;
            }

            double radius = axle.wheelAt(0).tireDiameter() / 2;
            if (radius <= 0)
            {
                return;
            }

            AddToBlock(tr, record, new Circle(new Point3d(x, radius, 0), Vector3d.ZAxis, radius));
        }

        private static void AddDimension(Transaction tr, BlockTableRecord record, ZenvaNexVehicleProfile settings, Point3d from, Point3d to, Point3d dimLinePoint, double rotation)
        {
            RotatedDimension dimension = new RotatedDimension(rotation, from, to, dimLinePoint, string.Empty, ObjectId.Null)
            {
                Dimtxt = settings.DimTextSize,
                Color = MiteroUtils.ColorFromTrueColor(settings.DimTextColor),
            };
            AddToBlock(tr, record, dimension);
        }

        private static void AddToBlock(Transaction tr, BlockTableRecord record, Entity entity)
        {
            record.AppendEntity(entity);
            tr.AddNewlyCreatedDBObject(entity, true);
        }
    }
}
