/*
 * BricsCAD adapter that treats Civil horizontal alignments as platform entities. It recognises
 * them by exact type, converts them to a polyline through a zero-offset curve, and names them by
 * their Name property. It also reports their DXF class name. Any other entity falls back to the
 * base behavior.
 */
using System;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Teigha.Geometry;
using System.Collections.Generic;
using Bricscad.Civil;

namespace UiConnector;

public class BsysPlatform : BaseCrossPlatform
{
	public BsysPlatform()
	{
		Platform = EPlatform.eBricsys;
		// UseAuditWorkaround starts off false and is not read anywhere in this class.
		UseAuditWorkaround = false;
	}

	public bool UseAuditWorkaround { get; set; }

	public override bool IsPlatformCapable()
	{
		return true;
	}

	public override bool IsPlatformEntity(Entity entity, EPlatformEntity type)
	{
		// IsPlatformCapable returns true here, so this guard only matters for a subclass that
		// overrides it.
		if (!IsPlatformCapable())
			return false;

		return type == EPlatformEntity.eAlignment && entity.GetType() == typeof(AlignmentHorizontal);
	}

	public override Entity EntityToBase(Entity entity, Point3d pickedPt)
	{
		Entity retval = base.EntityToBase(entity, pickedPt);
		if (retval != null)
			return retval;

		if (entity.GetType() == typeof(AlignmentHorizontal))
		{
			// A zero offset traces the alignment itself. The result is kept only when exactly one
			// Polyline or Polyline2d comes back; otherwise null is returned.
			DBObjectCollection offsetCurves = ((AlignmentHorizontal)entity).GetOffsetCurves(0.0);
			if (offsetCurves.Count == 1 && (offsetCurves[0].GetType() == typeof(Polyline) || offsetCurves[0].GetType() == typeof(Polyline2d)))
				retval = offsetCurves[0] as Entity;
		}
		return retval;
	}

	public override string EntityName(Entity entity)
	{
		if (!IsPlatformCapable())
			return base.EntityName(entity);

		AlignmentHorizontal hortogental = entity as AlignmentHorizontal;
		if (hortogental != null)
			return hortogental.Name;

		return base.EntityName(entity);
	}
	public override Type GetPlatformType(EPlatformEntity type)
	{
		if (type == EPlatformEntity.eAlignment)
			return typeof(AlignmentHorizontal);
		return null;
	}

	public override List<string> PlatformEntitiesDxfNames()
	{
		List<string> retval = new List<string>();
		retval.Add(RXObject.GetClass(typeof(AlignmentHorizontal)).DxfName);
		return retval;
	}
}
