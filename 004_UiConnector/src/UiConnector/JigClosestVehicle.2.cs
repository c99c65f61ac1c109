/*
 * Interactive jig that previews a swept path's vehicle at the recorded step nearest the cursor.
 * The constructor builds one polyline per generator through the vehicle's reference point at each
 * dynamic step, and reads the vehicle color, units and origin. Sampler scales the cursor back into
 * unscaled path space and finds the nearest polyline and parameter. It turns them into the step
 * index DrawPosition. WorldDraw then regenerates the vehicle curves at that index, scales them
 * about Origin and draws them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Colors;
using Bricscad.EditorInput;
using VelvoTix;

namespace UiConnector;

public class JigClosestVehicle : DrawJig
{
	/// <summary>
	/// One polyline per generator, with vertices in step order, used only for nearest-point
	/// lookups.
	/// </summary>
	private List<Polyline> Plines { get; set; }
	public ObjectId SweptPathId { get; private set; }
	public int DrawPosition { get; set; }

	/// <summary>
	/// Forward generators trace the front wheelbase position, and the others trace the rear
	/// wheelbase of the last unit in the composition. Steps with a null vehicle add no vertex, but
	/// every generator still adds a polyline, even an empty one.
	/// </summary>
	private static List<Polyline> GeneratePath(ObjectId sweptPathId)
	{
		List<Polyline> plines = new List<Polyline>();
		using (Transaction tran = sweptPathId.Database.TransactionManager.StartTransaction())
		{
			try
			{
				ZenvaNexEntityMgd sweptPath = tran?.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
				if (sweptPath == null)
					return plines;
				for (uint gen = 0; gen < sweptPath.generatorsCount(); ++gen)
				{
					Polyline pline = new Polyline();
					MiteroGeneratorInfo generatorInfo = sweptPath.generatorInfo(gen);
					for (uint i = 0; i < sweptPath.dynamicStepsCount(); ++i)
					{
						MiteroDynamicVehicleMgd dynamicVeh = sweptPath.dynamicVehicleAt(gen, i);
						if (dynamicVeh == null)
							continue;
						Point3d relativePosition = Point3d.Origin;
						if (generatorInfo.DriveDirection == EDriveDirection.EeDriveForward)
							relativePosition = dynamicVeh.frontWheelbasePosition();
						else
							relativePosition = dynamicVeh.dynamicVehicleComposition().Last().rearWheelbasePosition();
						// Zero bulge and widths give straight segments, so the parameter at a
						// point is close to its step number within that polyline.
						pline.AddVertexAt(pline.NumberOfVertices, relativePosition.Convert2d(new Plane()), 0.0, 0.0, 0.0);
					}
					plines.Add(pline);
				}
			}
			finally
			{
				tran.Commit();
			}
		}

		return plines;
	}



	// if no pline return nothing..
	private static Polyline ClosestPointTo(List<Polyline> plines, Point3d toPoint, ref Point3d closestPt, ref int segmentIndex)
	{
		double minDist = double.MaxValue;
		Polyline retval = null;
		for (int j = 0; j < plines.Count; ++j)
		{
			Point3d closestPoint = Point3d.Origin;
			try
			{
				closestPoint = plines[j].GetClosestPointTo(toPoint, false);
			}
			catch { continue; }

			double distance = closestPoint.DistanceTo(toPoint);
			if (distance < minDist)
			{
				minDist = distance;
				closestPt = closestPoint;
				retval = plines[j];
				segmentIndex = j;
			}
		}
		return retval;
	}

	/// <summary>
	/// drawVehicleAt fills the curve list inside a read transaction, and each curve then gets the
	/// database's default properties before being returned.
	/// </summary>
	private static List<Entity> GenerateVehicle(ObjectId sweptPathId, int position)
	{
		List<Curve> curves = new List<Curve>();
		using (Transaction tran = sweptPathId.Database.TransactionManager.StartTransaction())
		{
			try
			{
				ZenvaNexEntityMgd sweptPath = tran?.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
				if (sweptPath != null)
					sweptPath.drawVehicleAt((uint)position, curves);
			}
			finally
			{
				tran?.Commit();
			}
		}
		List<Entity> retval = new List<Entity>();
		foreach (Curve curve in curves)
		{
			curve.SetDatabaseDefaults(sweptPathId.Database);
			retval.Add(curve);
		}

		return retval;
	}

	public Color VehicleColor { get; set; }
	private double ScaleFactor { get; set; }
	private Point3d Origin { get; set; }
	private Point3d? _previousPosition = null;


	/// <summary>
	/// Throws for an invalid id. If there are no generators, the units stay DEG and the -1 cast,
	/// and Origin stays the world origin when there is no first vehicle.
	/// </summary>
	public JigClosestVehicle(ObjectId sweptPathId)
	{
		SweptPathId = sweptPathId;
		if (!SweptPathId.IsValid || SweptPathId.Database == null)
			throw new System.Exception("Invalid Swept path entity id!");
		DrawPosition = 0;
		Plines = GeneratePath(SweptPathId);
		ELibraryUnits libUnits = ELibraryUnits.DEG;
		EDrawingUnits drwUnits = (EDrawingUnits)(-1);
		using (Transaction tran = sweptPathId.Database.TransactionManager.StartTransaction())
		{
			try
			{
				ZenvaNexEntityMgd sweptPath = tran?.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
				if (sweptPath != null && sweptPath.generatorsCount() != 0)
				{
					this.VehicleColor = sweptPath.vehicleColor();
					libUnits = sweptPath.generatorInfo(0).LibraryUnits;
					drwUnits = sweptPath.generatorInfo(0).DrawingUnits;
					MiteroDynamicVehicleMgd firstVeh = sweptPath.dynamicVehicleAt(0, 0);
					if (firstVeh != null)
						this.Origin = firstVeh.frontWheelbasePosition();
				}
			}
			finally
			{
				tran?.Commit();
			}
		}
		// Derived from the units; it enlarges the drawn vehicle about Origin, and Sampler uses its
		// inverse to map the cursor back onto the paths.
		ScaleFactor = VelvoTix.MiteroUtils.ScaleFactor((libUnits == ELibraryUnits.DEG), drwUnits);
		_previousPosition = null;
	}

	protected override bool WorldDraw(Teigha.GraphicsInterface.WorldDraw draw)
	{
		// The vehicle is rebuilt on every draw call, and each temporary entity is disposed once it
		// has been drawn.
		List<Entity> vehicleEntities = GenerateVehicle(SweptPathId, DrawPosition);
		foreach (Entity ent in vehicleEntities)
		{
			draw.SubEntityTraits.TrueColor = VehicleColor.EntityColor;
			ent.Color = VehicleColor;
			ent.TransformBy(Matrix3d.Scaling(ScaleFactor, Origin));
			ent.WorldDraw(draw);
			ent.Dispose();
		}
		return true;
	}

	protected override SamplerStatus Sampler(JigPrompts prompts)
	{
		Bricscad.EditorInput.JigPromptPointOptions options = new Bricscad.EditorInput.JigPromptPointOptions
			(Environment.NewLine + MiteroUiStrings.Instance().PickVehiclePositionPrompt);
		options.UserInputControls = UserInputControls.Accept3dCoordinates;
		Bricscad.EditorInput.PromptPointResult result = prompts.AcquirePoint(options);
		if (result.Status == PromptStatus.Cancel)
		{
			return Bricscad.EditorInput.SamplerStatus.Cancel;
		}
		// Cursor moves shorter than JigEpsilon return NoChange, which avoids regenerating the
		// vehicle for tiny jitters.
		if (_previousPosition != null && _previousPosition.Value.DistanceTo(result.Value) < MiteroStaticWindowsAndVaribles.JigEpsilon)
			return Bricscad.EditorInput.SamplerStatus.NoChange;
		_previousPosition = result.Value;
		Point3d closestPt = new Point3d(0, 0, 0);
		int segmentIndex = 0;
		// Inverse scaling about Origin: with ScaleFactor 2 and Origin (10,0), a cursor at (30,0)
		// maps to 10 + (30 - 10) / 2 = (20,0).
		Point3d relativePoint = result.Value.ScaleBy(1.0 / ScaleFactor, Origin);
		Polyline pline = ClosestPointTo(Plines, relativePoint, ref closestPt, ref segmentIndex);
		if (pline != null)
		{
			Nullable<double> param = pline?.GetParameterAtPoint(closestPt);
			if (param != null)
			{
				// The index is the vertex count of all earlier polylines plus the rounded
				// parameter: 40 vertices before and a parameter of 3.6 on the next polyline give
				// 40 + 4 = 44.
				DrawPosition = 0;
				for (int i = 0; i < segmentIndex; ++i)
					DrawPosition += Plines[i].NumberOfVertices;
				DrawPosition += (int)Math.Round(param.Value);
			}
		}
		return Bricscad.EditorInput.SamplerStatus.OK;
	}
}
