/*
 * Static helpers for a BricsCAD plug-in that add entities to model space, prompt the user for
 * swept-path entities, curves, distances and colors, and read drawing data such as swept-path
 * entities, their graphs, layers, linetypes and hatch pattern names. Methods that take a
 * Transaction read through it and leave committing to the caller. Methods without one open their
 * own transaction and commit it in a finally block. Interactive prompts use the active document's
 * editor and return ObjectId.Null, 0 or -1 when the user cancels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bricscad.Internal;
using Teigha.Runtime;
using Teigha.Geometry;
using Teigha.DatabaseServices;
using System.Globalization;
using Microsoft.Win32;
using System.IO;
using VelvoTix;

namespace UiConnector
{
    public static class MiteroUtils
    {
        public static bool IsCivil3D()
        {
            // Any result other than Forbidden for the AeccToolSpace command name counts as Civil
            // 3D.
            return Utils.IsCommandNameInUse("AeccToolSpace") != CommandTypeFlags.Forbidden;
        }

		/// <summary>
		/// Returns ObjectId.Null for null arguments, otherwise wraps the transaction overload in a
		/// transaction of its own.
		/// </summary>
		public static ObjectId AddToModelSpace(Database db, Entity entity)
		{
			ObjectId id = ObjectId.Null;

			if (db == null || entity == null)
				return id;

			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				try
				{
					id = AddToModelSpace(tr, db, entity);
				}
				finally
				{
					// Commit sits in finally, so it runs even when the inner call throws; the
					// exception still propagates after the commit.
					tr.Commit();
				}
			}

			return id;
		}

		/// <summary>
		/// Reads the user's Nation GeoId from the registry, maps it to a country through the
		/// specific cultures' RegionInfo, and falls back to the current region. Any country other
		/// than US is treated as metric.
		/// </summary>
		public static bool IsMetricWindowsSystem()
		{
			string country = string.Empty;
			// An exception from registry access or RegionInfo construction is swallowed and leaves
			// country empty, so the fallback below decides.
			try
			{
				string key = @"Control Panel\International\Geo";

				using (RegistryKey geo = Registry.CurrentUser.OpenSubKey(key))
				{
					if (geo != null)
					{
						string streamCountry = (string)geo.GetValue("Nation");
						if (!string.IsNullOrEmpty(streamCountry))
						{
							int geoID = 0;
							if (Int32.TryParse(streamCountry, out geoID))
							{
								// Select is lazy, so the Count() and Where() calls below each
								// rebuild the RegionInfo objects from the culture list.
								IEnumerable<RegionInfo> listRegionInformation = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).Select(x => new RegionInfo(x.Name));

								if (listRegionInformation != null && listRegionInformation.Count() > 0)
								{
									IEnumerable<RegionInfo> pickRegionByGeo = listRegionInformation?.Where(r => r.GeoId == geoID);
									if (pickRegionByGeo != null && pickRegionByGeo.Count() > 0)
									{
										// The first region matching the Nation GeoId is picked,
										// so its country is used whether or not it is US.
										RegionInfo region = pickRegionByGeo.FirstOrDefault();
										if (region != null)
											country = region.TwoLetterISORegionName;
									}
								}
							}
						}
					}
				}
			}
			catch
			{

			}

			// Used when the registry path gave nothing: no Geo key, no Nation value, a value that
			// is not an integer, or no matching region.
			if (string.IsNullOrEmpty(country))
			{
				RegionInfo currentRI = RegionInfo.CurrentRegion;
				country = currentRI.TwoLetterISORegionName;
			}

			// The comparison ignores case; only "US" yields false.
			return !string.Equals(country, "US", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The block table and model space are opened through the database's transaction manager,
		/// which uses its top transaction; tr only registers the new entity. SetDatabaseDefaults
		/// gives the entity the database's current layer, color and similar settings before it is
		/// appended.
		/// </summary>
		public static ObjectId AddToModelSpace(Transaction tr, Database db, Entity entity)
		{
			BlockTable blockTable = (BlockTable)db.TransactionManager.GetObject(db.BlockTableId, OpenMode.ForRead);

			BlockTableRecord modelSpace = (BlockTableRecord)db.TransactionManager.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

			entity.SetDatabaseDefaults(db);
			ObjectId enId = modelSpace.AppendEntity(entity);

			// Registers the appended entity with the transaction, so it is committed or rolled
			// back with the rest of the transaction's work.
			tr.AddNewlyCreatedDBObject(entity, true);

			return enId;
		}


		/// <summary>
		/// Prompts for one entity. The true flag in AddAllowedClass accepts only the exact
		/// ZenvaNexEntityMgd class and rejects subclasses. Cancel or any other non-OK status
		/// returns ObjectId.Null.
		/// </summary>
		public static ObjectId SelectSweptPathEntity()
		{
			var doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			var options = new Bricscad.EditorInput.PromptEntityOptions(Environment.NewLine + MiteroUiStrings.Instance().SweptPathEntitySelectionPrompt);
			options.SetRejectMessage(Environment.NewLine + MiteroUiStrings.Instance().SweptPathEntitySelectionRejectPrompt);
			options.AddAllowedClass(typeof(ZenvaNexEntityMgd), true);
			options.AllowNone = false;

			var entityResult = doc.Editor.GetEntity(options);
			if (entityResult.Status != Bricscad.EditorInput.PromptStatus.OK)
				return ObjectId.Null;

			return entityResult.ObjectId;
		}

		/// <summary>
		/// Uses the pickfirst set when there is one and returns its first ZenvaNexEntityMgd. With
		/// no implied selection it falls back to the interactive prompt. With an implied selection
		/// that holds no such entity it returns ObjectId.Null without prompting.
		/// </summary>
		public static ObjectId SelectImpliedSweptPathEntity()
		{
			var doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			var selResult = doc.Editor.SelectImplied();
			ObjectId impliedSelected = ObjectId.Null;

			if (selResult.Status != Bricscad.EditorInput.PromptStatus.OK)
				impliedSelected = SelectSweptPathEntity();
			else
			{
				using (var tr = doc.Database.TransactionManager.StartTransaction())
				{
					try
					{
						foreach (var objId in selResult.Value)
						{
							if (objId == null)
								continue;

							ZenvaNexEntityMgd spEntityImpl = tr.GetObject(objId.ObjectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
							if (spEntityImpl == null)
							{
								continue;
							}

							impliedSelected = objId.ObjectId;
							break;
						}
					}
					finally
					{
						tr.Commit();
					}
				}
			}

			return impliedSelected;
		}

		/// <summary>
		/// The false flag lets any Curve-derived entity through. On cancel pickedPoint stays at
		/// Origin and ObjectId.Null is returned.
		/// </summary>
		public static ObjectId SelectPathEntity(out Point3d pickedPoint)
		{
			pickedPoint = Point3d.Origin;
			var doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			var options = new Bricscad.EditorInput.PromptEntityOptions(Environment.NewLine + MiteroUiStrings.Instance().SweptPathPathSelectionPrompt);
			options.SetRejectMessage(Environment.NewLine + MiteroUiStrings.Instance().SweptPathPathSelectionRejectPrompt);
			options.AddAllowedClass(typeof(Curve), false);
			options.AllowNone = false;

			var entityResult = doc.Editor.GetEntity(options);
			if (entityResult.Status != Bricscad.EditorInput.PromptStatus.OK)
				return ObjectId.Null;
			pickedPoint = entityResult.PickedPoint;
			return entityResult.ObjectId;
		}

		/// <summary>
		/// Pressing Enter returns the default of 0. Cancel also returns 0, so a caller gets the
		/// same value for both.
		/// </summary>
		public static double SelectEntityOffset()
		{
			var doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			var options = new Bricscad.EditorInput.PromptDistanceOptions(Environment.NewLine + MiteroUiStrings.Instance().SweptPathPathOffsetSelectionPrompt);
			options.DefaultValue = 0.0;
			options.UseDefaultValue = true;
			options.AllowNone = true;

			var doubleResult = doc.Editor.GetDistance(options);
			if (doubleResult.Status != Bricscad.EditorInput.PromptStatus.OK)
				return 0;

			return doubleResult.Value;
		}

		/// <summary>
		/// Reads the simulation flag from the first generator only. The result is false for an
		/// invalid or erased id, an entity of another type, or an entity with no generators.
		/// </summary>
		public static bool IsSimulation(ObjectId spEntityId)
		{
			bool isSimulation = false;

			if (!spEntityId.IsValid || spEntityId.IsErased)
				return isSimulation;

			using (Transaction tr = spEntityId.Database.TransactionManager.StartTransaction())
			{
				try
				{
					ZenvaNexEntityMgd spEntity =
							tr.GetObject(spEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;

					// This return inside the using still runs the finally block, so the
					// transaction is committed first.
					if (spEntity == null ||
						spEntity.generatorsCount() == 0)
						return false;

					MiteroGeneratorInfo generator = spEntity.generatorInfo(0);

					isSimulation = generator.IsSimulation;
				}
				finally
				{
					tr.Commit();
				}
			}

			return isSimulation;
		}

		/// <summary>
		/// Z is dropped from both corners. For example, min (0,0) and max (10,4) give center (5,2),
		/// width 10 and height 4.
		/// </summary>
		public static void ZoomWindow(
		  Bricscad.EditorInput.Editor ed,
		  Point3d min,
		  Point3d max
		)
		{
			Point2d minPoint = new Point2d(min.X, min.Y);
			Point2d maxPoint = new Point2d(max.X, max.Y);
			var view = new ViewTableRecord();
			view.CenterPoint = minPoint + ((maxPoint - minPoint) / 2.0);
			view.Height = maxPoint.Y - minPoint.Y;
			view.Width = maxPoint.X - minPoint.X;
			ed.SetCurrentView(view);
		}

		/// <summary>
		/// Matches by Database reference across the open documents and returns null when no open
		/// document owns the database, for example a side database.
		/// </summary>
		public static Bricscad.ApplicationServices.Document DocFromDb(Teigha.DatabaseServices.Database database)
		{
			foreach (Bricscad.ApplicationServices.Document doc in Bricscad.ApplicationServices.Application.DocumentManager)
			{
				if (doc.Database != database)
					continue;
				return doc;
			}
			return null;
		}

		/// <summary>
		/// Reads the drawing into a side database that has no document and inserts its contents as
		/// the block definition blockName. Any failure, such as a missing file, is swallowed and
		/// gives ObjectId.Null.
		/// </summary>
		public static ObjectId InsertBlock(Database database, string blockName, string blockPath)
		{
			ObjectId blockId = ObjectId.Null;

			using (Database dbOtherName = new Database(false, true))
			{
				try
				{
					// ".dwg" is appended, so blockPath must come without an extension:
					// "parts\arrow" is read as "parts\arrow.dwg".
					dbOtherName.ReadDwgFile(blockPath + ".dwg", FileOpenMode.OpenForReadAndAllShare, true, string.Empty);
					blockId = database.Insert(blockName, dbOtherName, true);
				}
				catch
				{

				}
			}

			return blockId;
		}

		/// <summary>
		/// Walks model space and sorts exact-type ZenvaNexEntityMgd entities that have at least one
		/// generator into vertical or horizontal lists, using the first generator's IsVertical.
		/// Each tuple holds id, name, visibility, clashes-enabled and has-enabled-operation. The
		/// lists are appended to, not cleared, and the return counts the entries added across both.
		/// </summary>
		public static int GetSweptPathEntities(Transaction tr,
			Database database,
			List<Tuple<ObjectId, string, bool, bool, bool>> horizontalIds,
			List<Tuple<ObjectId, string, bool, bool, bool>> verticalIds)
		{
			int spEntitiesCount = 0;

			BlockTableRecord space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(database), OpenMode.ForRead);

			foreach (ObjectId objId in space)
			{
				if (!objId.IsValid || objId.IsErased)
					continue;

				// objId.GetObject opens through the database's top transaction, so a transaction
				// must be active while this runs.
				Entity ent = objId.GetObject(OpenMode.ForRead) as Entity;
				if (ent == null || ent.GetType() != typeof(ZenvaNexEntityMgd))
				{
					continue;
				}

				ZenvaNexEntityMgd spEntity = ent as ZenvaNexEntityMgd;

				if (spEntity.generatorsCount() == 0)
				{
					continue;
				}

				MiteroGeneratorInfo generator = spEntity.generatorInfo(0);

				if (generator.IsVertical)
					verticalIds.Add(new Tuple<ObjectId, string, bool, bool, bool>(objId, spEntity.name(), ent.Visible, spEntity.clashesEnabled(), spEntity.hasEnabledOperation()));
				else
					horizontalIds.Add(new Tuple<ObjectId, string, bool, bool, bool>(objId, spEntity.name(), ent.Visible, spEntity.clashesEnabled(), spEntity.hasEnabledOperation()));

				spEntitiesCount++;
			}

			return spEntitiesCount;
		}

		/// <summary>
		/// Collects the exact-type ZenvaNexGraphMgd entities in model space whose sweptPathId
		/// matches spEntityId. graphsIds is never null. On an exception the entries found so far
		/// are kept and the count matches them.
		/// </summary>
		public static int GetSweptPathEntityGraphs(Transaction tr,
												ObjectId spEntityId,
												out List<ObjectId> graphsIds)
		{
			graphsIds = new List<ObjectId>();

			if (tr == null ||
				!spEntityId.IsValid ||
				spEntityId.IsErased)
				return 0;

			int graphsCount = 0;

			try
			{
				BlockTableRecord space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(spEntityId.Database), OpenMode.ForRead);

				foreach (ObjectId objId in space)
				{
					if (!objId.IsValid || objId.IsErased)
						continue;

					Entity ent = objId.GetObject(OpenMode.ForRead) as Entity;
					if (ent == null || ent.GetType() != typeof(ZenvaNexGraphMgd))
					{
						continue;
					}

					ZenvaNexGraphMgd spGraph = ent as ZenvaNexGraphMgd;

					if (spGraph.sweptPathId() != spEntityId)
						continue;

					graphsIds.Add(spGraph.Id);

					graphsCount++;
				}
			}
			catch
			{

			}

			return graphsCount;
		}

		/// <summary>
		/// A Polyline3d yields its vertex positions in order. A lightweight Polyline yields line
		/// endpoints plus arc samples, with the arc tolerance set by arcMidOrdDist. A Polyline2d is
		/// converted and handled as a Polyline. Any other curve type gives an empty list.
		/// </summary>
		public static List<Point3d> ExtractPointsFromCurve(Transaction tr, Curve curve, double arcMidOrdDist)
		{
			List<Point3d> points = new List<Point3d>();

			if (curve == null)
				return points;

			if (curve.GetType() == typeof(Polyline3d))
			{
				Polyline3d polyline3d = curve as Polyline3d;

				foreach (ObjectId vtxId in polyline3d)
				{
					PolylineVertex3d vtx = tr.GetObject(vtxId, OpenMode.ForRead) as PolylineVertex3d;
					points.Add(vtx.Position);
				}
			}
			else if (curve.GetType() == typeof(Polyline))
			{
				Polyline polyline = curve as Polyline;

				// Visits the segments that start at vertices 0 through NumberOfVertices-2. The
				// segment from the last vertex back to the first is never visited, and segment
				// types other than Arc and Line are skipped.
				for (int i = 0; i < polyline.NumberOfVertices - 1; i++)
				{
					if (polyline.GetSegmentType(i) == SegmentType.Arc)
					{
						CircularArc3d arc = polyline.GetArcSegmentAt(i);

						double startParam = arc.GetParameterOf(arc.StartPoint);
						double endParam = arc.GetParameterOf(arc.EndPoint);

						List<PointOnCurve3d> tpoints = polyline.GetArcSegmentAt(i).GetSamplePoints(startParam, endParam, arcMidOrdDist).ToList();
						// Drops the first arc sample when earlier points exist, because it repeats
						// the previous segment's end. For example, a line then an arc sampled into
						// 5 points gives 2 + 4 = 6 points.
						if (points.Count > 0 && tpoints.Count > 0)
							tpoints.RemoveAt(0);
						foreach (var tp in tpoints)
							points.Add(tp.Point);
					}
					else if (polyline.GetSegmentType(i) == SegmentType.Line)
					{
						LineSegment3d line = polyline.GetLineSegmentAt(i);
						if (points.Count == 0)
							points.Add(line.StartPoint);
						points.Add(line.EndPoint);
					}
				}
			}
			else if (curve.GetType() == typeof(Polyline2d))
			{
				// Builds a temporary, non-database Polyline. With false, the object ids are not
				// transferred, so the source Polyline2d stays as it is.
				Polyline polyline = new Polyline();
				polyline.ConvertFrom(curve, false);
				return ExtractPointsFromCurve(tr, polyline, arcMidOrdDist);
			}

			return points;
		}

		/// <summary>
		/// An id that is not a Curve opens as null, which gives an empty list.
		/// </summary>
		public static List<Point3d> ExtractPointsFromCurve(Transaction tr, ObjectId curveId, double arcMidOrdDist)
		{
			Curve curve = tr.GetObject(curveId, OpenMode.ForRead) as Curve;
			return ExtractPointsFromCurve(tr, curve, arcMidOrdDist);
		}

		public static ObjectId ComObjectToNetObjectId(dynamic comObject, Database db)
		{
			if (db == null || comObject == null)
				return ObjectId.Null;

			// The COM Handle is a hex string, so "2A3" becomes 675 before the lookup. A handle
			// that is unknown to db returns ObjectId.Null.
			long handleVal = Convert.ToInt64(comObject.Handle, 16);
			Handle handle = new Handle(handleVal);
			ObjectId objectId;
			if (db.TryGetObjectId(handle, out objectId))
				return objectId;

			return ObjectId.Null;
		}

		/// <summary>
		/// Lists pattern names from the pattern file found by the host's file search. It returns
		/// false when the file is not found or holds no header lines.
		/// </summary>
		public static bool HatchPatterns(Database db, out List<string> patterns)
		{
			string pcFileName = "iso.pat";
			string pcFileName2 = "iso.pat";

			patterns = new List<string>();

			string fullPath = HostApplicationServices.Current.FindFile(pcFileName, db, FindFileHint.PatternFile);

			if (fullPath.Length == 0)
				fullPath = HostApplicationServices.Current.FindFile(pcFileName2, db, FindFileHint.PatternFile);

			if (fullPath.Length == 0)
				return false;

			using (StreamReader sr = File.OpenText(fullPath))
			{
				// Splitting on both CR and LF with empty entries removed handles either line
				// ending and ensures line[0] exists below.
				var lines = sr.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

				foreach (var line in lines)
				{
					if (line[0] != '*')
						continue;
					// Header lines look like "*NAME,description", and this takes the text between
					// '*' and the first comma, or the whole name when no description follows.
					int comma = line.IndexOf(',');
					patterns.Add(comma < 0 ? line.Substring(1) : line.Substring(1, comma - 1));
				}
			}

			return (patterns.Count > 0);
		}

		/// <summary>
		/// Collects every record name in the linetype table through the caller's transaction. The
		/// result is true only when at least one name was read.
		/// </summary>
		public static bool Linetypes(Transaction tr, Database db, out List<string> linetypes)
		{
			linetypes = new List<string>();

			LinetypeTable linetypeTbl = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
			if (linetypeTbl == null)
				return false;

			foreach (ObjectId objId in linetypeTbl)
			{
				LinetypeTableRecord lttr = tr.GetObject(objId, OpenMode.ForRead) as LinetypeTableRecord;
				if (lttr == null)
					continue;

				linetypes.Add(lttr.Name);
			}

			return (linetypes.Count > 0);
		}

		/// <summary>
		/// Returns -1 on cancel. An ACI pick is converted to its RGB value through the lookup
		/// table, and a true-color pick returns its TrueColor int, so callers get an int either
		/// way.
		/// </summary>
		public static int SelectColorFromAcadWindow()
		{
			Bricscad.Windows.ColorDialog dlg = new Bricscad.Windows.ColorDialog();
			System.Windows.Forms.DialogResult dlgResult = dlg.ShowDialog();

			if (dlgResult != System.Windows.Forms.DialogResult.OK)
				return -1;
			else
			{
				if (dlg.Color.IsByAci)
				{
					byte index = Convert.ToByte(dlg.Color.ColorIndex);
					return Teigha.Colors.EntityColor.LookUpRgb(index);
				}
				else
					return dlg.Color.EntityColor.TrueColor;
			}
		}

		public static Teigha.Colors.Color ColorFromTrueColor(int trueColor)
		{
			Teigha.Colors.EntityColor entColor = new Teigha.Colors.EntityColor(trueColor);
			Teigha.Colors.Color color = Teigha.Colors.Color.FromEntityColor(entColor);

			return color;
		}

		/// <summary>
		/// Throws for null or empty input and strips trailing whitespace. The separator appended
		/// matches the style already in the path, so on Windows "C:\data" becomes "C:\data\". A
		/// whitespace-only path becomes a lone separator.
		/// </summary>
		public static string PathAddBackslash(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			// Trim whitespace
			path = path.TrimEnd();

			// Already has a backslash at the end
			if (PathEndsWithBackslash(path))
				return path;
			else
				return path + PathGetBackslashChar(path);
		}

		public static double GetDouble(string value, double defaultValue)
		{
			// Fixing '.' as the decimal separator makes "1.5" parse to 1.5 under any current
			// culture. Null or unparsable text returns defaultValue.
			NumberFormatInfo nfi = new NumberFormatInfo();
			nfi.NumberDecimalSeparator = ".";
			nfi.NumberGroupSeparator = string.Empty;

			double result;

			if (!double.TryParse(value, NumberStyles.Number, nfi, out result))
				result = defaultValue;

			return result;
		}

		public static ObjectId LinetypeNameToId(Transaction tr, Database db, string ltName)
		{
			// A null db gives ObjectId.Null. An empty name gives the current linetype.
			if (db == null || string.IsNullOrEmpty(ltName))
				return db == null ? ObjectId.Null : db.Celtype;

			LinetypeTable ltbl = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
			if (ltbl == null)
				return db.Celtype;

			// A missing or invalid entry triggers a load from acad.lin, with load errors ignored.
			// If the name is still absent after the recheck, the current linetype is returned.
			if (!ltbl.Has(ltName) || !ltbl[ltName].IsValid)
			{
				try
				{
					db.LoadLineTypeFile(ltName, "acad.lin");
				}
				catch
				{
				}

				if (!ltbl.Has(ltName) || !ltbl[ltName].IsValid)
					return db.Celtype;
			}

			return ltbl[ltName];
		}

		/// <summary>
		/// Copies each readable source property onto a same-named destination property. The
		/// destination must have a non-private, non-static setter and a compatible type.
		/// GetSetMethod(true) is used so protected or internal setters are also found.
		/// </summary>
		public static void CopyProperties(
		  this object source,
		  object destination)
		{
			if (source == null || destination == null)

				throw new System.Exception("Source or/and Destination Objects are null");

			Type typeDest = destination.GetType();

			Type typeSrce = source.GetType();

			// Properties match by name and assignable type only. For example, an int source
			// property is skipped for a long target, because long is not assignable from int.
			var results = from srcProp in typeSrce.GetProperties()

						  let targetProperty = typeDest.GetProperty(srcProp.Name)

						  where srcProp.CanRead

						  && targetProperty != null
						  && (targetProperty.GetSetMethod(true) != null && !targetProperty.GetSetMethod(true).IsPrivate)
						  && ((targetProperty.GetSetMethod(true).Attributes & System.Reflection.MethodAttributes.Static) == 0)

						  && targetProperty.PropertyType.IsAssignableFrom(srcProp.PropertyType)

						  select new { sourceProperty = srcProp, targetProperty = targetProperty };

			foreach (var props in results)
			{
				// Values are assigned as they are, so reference-type properties end up shared
				// between source and destination.
				props.targetProperty.SetValue(destination, props.sourceProperty.GetValue(source, null), null);
			}
		}

		/// <summary>
		/// Collects every layer name in the layer table through the caller's transaction. The
		/// result is true only when at least one name was read.
		/// </summary>
		public static bool Layers(Transaction tr, Database db, out List<string> layers)
		{
			layers = new List<string>();

			LayerTable layerTbl = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
			if (layerTbl == null)
				return false;

			foreach (ObjectId objId in layerTbl)
			{
				LayerTableRecord layer = tr.GetObject(objId, OpenMode.ForRead) as LayerTableRecord;
				if (layer == null)
					continue;

				layers.Add(layer.Name);
			}

			return (layers.Count > 0);
		}

		public static bool LayersFromEntities(Transaction tr, List<ObjectId> entitiesIds, out List<string> layers)
		{
			// The HashSet removes duplicate layer names. The order of the returned list follows
			// set enumeration, not selection order.
			HashSet<string> layersSet = new HashSet<string>();

			foreach (var curveId in entitiesIds)
			{
				Entity ent = tr.GetObject(curveId, OpenMode.ForRead) as Entity;
				if (ent == null)
					continue;

				layersSet.Add(ent.Layer);

			}

			layers = layersSet.ToList();

			return (layers.Count > 0);
		}

		/// <summary>
		/// Prompts for a multi-object selection and keeps the ids whose class derives from Curve. A
		/// cancelled or empty selection gives an empty list and false.
		/// </summary>
		public static bool SelectMultipleCurves(Bricscad.ApplicationServices.Document doc, out List<ObjectId> entitiesIds)
		{
			// Request for clash curves.
			var curveSelOptions = new Bricscad.EditorInput.PromptSelectionOptions();
			curveSelOptions.SingleOnly = false;
			curveSelOptions.MessageForAdding = Environment.NewLine + MiteroUiStrings.Instance().SweptPathSelectClashes;
			var curveSelResult = doc.Editor.GetSelection(curveSelOptions);

			entitiesIds = new List<ObjectId>();
			if (curveSelResult.Status == Bricscad.EditorInput.PromptStatus.OK)
			{
				// Check whether selection is a curve
				using (Transaction tr = doc?.Database.TransactionManager.StartTransaction())
				{
					try
					{
						foreach (var obj in curveSelResult.Value)
						{
							// Checks the class through the ObjectId's runtime class, so the object
							// itself is not opened here.
							if (!obj.ObjectId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Teigha.DatabaseServices.Curve))))
							{
								continue;
							}

							entitiesIds.Add(obj.ObjectId);
						}
					}
					finally
					{
						tr.Commit();
					}
				}
			}

			return (entitiesIds.Count > 0);
		}

		static char PathGetBackslashChar(string path)
		{
			// Any '/' in the path selects '/' as the separator to append, even when the path mixes
			// both kinds.
			if (path.Contains(Path.AltDirectorySeparatorChar))
				return Path.AltDirectorySeparatorChar;
			else
				return Path.DirectorySeparatorChar;
		}

		static bool PathEndsWithBackslash(string path)
		{
			if (path.Length == 0)
				return false;

			Char lastChar = path[path.Length - 1];

			// Either separator counts, so both "a/" and "a\" are treated as already terminated.
			return (lastChar == Path.DirectorySeparatorChar || lastChar == Path.AltDirectorySeparatorChar);
		}
	}
}
