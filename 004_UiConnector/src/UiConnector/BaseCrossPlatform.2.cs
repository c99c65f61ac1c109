/*
 * Base for the platform adapters that turn drawing entities into plain curve copies and look up
 * axis metadata. By default only basic curve types are converted and no platform-specific entities
 * are reported; derived classes override these virtual members to add their own types. Static
 * helpers read axis records from the active document's named dictionaries: a count under
 * "CGSA_AK"/"ALL_AXES", then one "CGSA_AK_n" record per axis. They combine those records with
 * entity EED to find an axis polyline's name, start chainage and direction, and to find the
 * long-axis polyline that an axis element belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using BrimeRix.ACADLib;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace UiConnector;

public abstract class BaseCrossPlatform
{
	public enum EPlatform
	{
		eCivil = 1,
		eBricsys = 2,
		eAutocad = 3
	}
	public enum EPlatformEntity
	{
		eAlignment = 1,
		eFeatureLine = 2
	}

	/// <summary>
	/// Only derived classes assign this, through the protected setter of Platform.
	/// </summary>
	private EPlatform _platform;

	public EPlatform Platform
	{
		get { return _platform; }
		protected set { _platform = value; }
	}

	public virtual bool IsPlatformCapable() { return false; }
	/// <summary>
	/// Clones polylines of every kind, lines, arcs and circles, and returns null for anything else
	/// so that overrides can try their own conversions. The caller receives a copy and never the
	/// original entity.
	/// </summary>
	public virtual Entity EntityToBase(Entity entity, Point3d pickedPt)
	{
		Entity retval = null;
		if (entity is Polyline ||
			entity is Polyline2d ||
			entity is Polyline3d ||
			entity is Line ||
			entity is Arc ||
			entity is Circle)
		{
			retval = entity.Clone() as Entity;
		}

		return retval;
	}

	public virtual bool IsPlatformEntity(Entity entity, EPlatformEntity type)
	{
		return false;
	}
	public virtual Type GetPlatformType(EPlatformEntity type)
	{
		return null;
	}

	/// <summary>
	/// Returns the axis name from the dictionary records, or an empty string when the entity is not
	/// a registered axis polyline.
	/// </summary>
	public virtual string EntityName(Entity entity)
	{
		double startStat;
		string direction, axisName;
		if (CGSAxisStatDirName(entity, out startStat, out direction, out axisName))
			return axisName;
		return string.Empty;
	}
	public virtual List<string> PlatformEntitiesDxfNames()
	{
		return new List<string>();
	}

	/// <summary>
	/// Reads the count from ALL_AXES and then the NAME of CGSA_AK_1 up to CGSA_AK_n. Records with
	/// no NAME are skipped, so the list can be shorter than the count. int.Parse throws if the
	/// count is not an integer.
	/// </summary>
	private static List<string> CGSAllAxisNames()
	{
		Document doc = Application.DocumentManager.MdiActiveDocument;

		string valueStr = string.Empty;
		if (!Dict.DctGet(doc, "CGSA_AK", "ALL_AXES", ref valueStr) || valueStr.GetType() != typeof(string))
			return new List<string>();
		List<string> returnMe = new List<string>();
		int numOfAxes = int.Parse(valueStr);
		for (int i = 1; i <= numOfAxes; i++)
		{
			string dictLocation = string.Format("CGSA_AK_{0}", i);
			string dictValue = string.Empty;
			if (!Dict.DctGet(doc, dictLocation, "NAME", ref dictValue))
				continue;
			returnMe.Add(dictValue);
		}
		return returnMe;
	}

	/// <summary>
	/// The entity's exact type must be Polyline or Polyline2d, so derived types fail the GetType
	/// check. It must also carry a string LONG_AXIS EED value and be owned by model space. The
	/// first numbered record whose NAME equals that value and has all chainage keys wins. The out
	/// values are filled along the way, so rely on them only when the method returns true.
	/// </summary>
	internal static bool CGSAxisStatDirName(Entity entity, out double startStat, out string direction, out string axisName)
	{
		startStat = 0.0;
		direction = string.Empty;
		axisName = string.Empty;
		// check entity type
		if (entity == null || (entity.GetType() != typeof(Polyline) && entity.GetType() != typeof(Polyline2d)))
			return false;
		// check entity eed
		object tmp = Eed.EedGet(entity, "LONG_AXIS");
		if (tmp == null || tmp.GetType() != typeof(string))
			return false;
		Document doc = Application.DocumentManager.MdiActiveDocument;
		// check entity ownerId
		if (entity.OwnerId != SymbolUtilityServices.GetBlockModelSpaceId(doc.Database))
			return false;
		string valueStr = string.Empty;
		if (!Dict.DctGet(doc, "CGSA_AK", "ALL_AXES", ref valueStr) || valueStr.GetType() != typeof(string))
			return false;
		int numOfAxes = int.Parse(valueStr);
		for (int i = 1; i <= numOfAxes; i++)
		{
			string dictLocation = string.Format("CGSA_AK_{0}", i);
			if (!Dict.DctGet(doc, dictLocation, "NAME", ref axisName) || !tmp.Equals(axisName))
				continue;
			string chainageKmStr = string.Empty;
			if (!Dict.DctGet(doc, dictLocation, "CHAINAGE_KM", ref chainageKmStr))
				continue;
			string chainageStr = string.Empty;
			if (!Dict.DctGet(doc, dictLocation, "CHAINAGE_M", ref chainageStr))
				continue;
			// Kilometres and metres are combined into metres: CHAINAGE_KM "2" and CHAINAGE_M
			// "350.5" give 2 * 1000 + 350.5 = 2350.5.
			startStat = MiteroUtils.GetDouble(chainageKmStr, 0.0) * 1000.0 + MiteroUtils.GetDouble(chainageStr, 0.0);
			string tmpDir = string.Empty;
			// A record with no CHAINAGE_FLOW is skipped even though startStat has already been set
			// from it.
			if (!Dict.DctGet(doc, dictLocation, "CHAINAGE_FLOW", ref tmpDir))
				continue;
			direction = tmpDir;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps an axis element (polyline, line or arc) to the id of its long-axis polyline and returns
	/// ObjectId.Null at any failed step.
	/// </summary>
	internal static ObjectId CGSAxisElementToLongAxis(ObjectId entityId)
	{
		RXClass idClass = entityId.ObjectClass;
		if (!entityId.IsValid ||
			(idClass != RXObject.GetClass(typeof(Polyline)) &&
			idClass != RXObject.GetClass(typeof(Polyline2d)) &&
			idClass != RXObject.GetClass(typeof(Line)) &&
			idClass != RXObject.GetClass(typeof(Arc))))
			return ObjectId.Null;
		// get longAxis from EED
		object longAxisNameAsObj = Eed.EedGet(entityId, "NAME_OF_AXIS");
		Document doc = Application.DocumentManager.MdiActiveDocument;
		// When there is no NAME_OF_AXIS EED, the axis is inferred from the layer name instead. The
		// layer must start with "20_" plus the axis name, ignoring case, so axis "A1" matches
		// layer "20_a1_edge". The first matching name in list order wins.
		if (longAxisNameAsObj == null || longAxisNameAsObj.GetType() != typeof(string))
		{
			List<string> allNamesOfAxes = CGSAllAxisNames();
			if (allNamesOfAxes.Count == 0)
				return ObjectId.Null;
			string layerName = string.Empty;
			// An open-close transaction is used only to read the entity's layer, and it is
			// committed in the finally block whatever happens.
			using (OpenCloseTransaction ocTran = doc.Database.TransactionManager.StartOpenCloseTransaction())
			{
				try
				{
					Entity elementEntity = ocTran.GetObject(entityId, OpenMode.ForRead) as Entity;
					layerName = elementEntity.Layer;
				}
				finally
				{
					ocTran.Commit();
				}
			}
			if (layerName.Count() > 3)
			{
				foreach (string axisName in allNamesOfAxes)
				{
					if (layerName.Count() < axisName.Count() + 3)
						continue;
					if (string.Equals(layerName.Substring(0, axisName.Count() + 3), "20_" + axisName, StringComparison.OrdinalIgnoreCase))
					{
						longAxisNameAsObj = axisName;
						break;
					}
				}
			}
			if (longAxisNameAsObj == null || longAxisNameAsObj.GetType() != typeof(string))
				return ObjectId.Null;
		}

		// Selects model-layout entities that carry both the "<axis>_VZD" and the "LONG_AXIS"
		// registered application names.
		TypedValue[] typeValueArray =
		{
			new TypedValue((int)DxfCode.Operator, "<and"),
			new TypedValue((int)DxfCode.ExtendedDataRegAppName, longAxisNameAsObj.ToString() + "_VZD"),
			new TypedValue((int)DxfCode.ExtendedDataRegAppName, "LONG_AXIS"),
			new TypedValue((int)DxfCode.LayoutName, "Model"),
			new TypedValue((int)DxfCode.Operator, "and>")
		};
		SelectionFilter typeFilter = new SelectionFilter(typeValueArray);
		PromptSelectionResult findResult = doc.Editor.SelectAll(typeFilter);
		if (findResult.Status != PromptStatus.OK)
			return ObjectId.Null;
		ObjectId[] longAxisList = findResult.Value.GetObjectIds();
		// Exactly one match is accepted; several matches are treated as ambiguous and give
		// ObjectId.Null, as does a match that is not a polyline.
		if (longAxisList.Length > 1 ||
			!longAxisList[0].IsValid ||
			(longAxisList[0].ObjectClass != RXObject.GetClass(typeof(Polyline)) &&
			longAxisList[0].ObjectClass != RXObject.GetClass(typeof(Polyline2d))))
			return ObjectId.Null;
		return longAxisList[0];
	}
}
