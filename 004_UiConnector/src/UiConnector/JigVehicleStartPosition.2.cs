/*
 * Runs interactive vehicle placement in one of two modes, chosen at construction. In position mode
 * the user picks the point where the vehicle starts. In rotation mode the user picks its direction
 * about that point. The constructor picks a vertical or plain dynamic vehicle and derives a scale
 * factor from the library units and the current template's drawing units. Sampler reads a point or
 * an angle, ignores changes within JigEpsilon, then places the vehicle. WorldDraw asks the vehicle
 * for its curves, then colours, scales and draws them.
 */
using Bricscad.EditorInput;

using System;
using System.Collections.Generic;

using Teigha.Colors;
using Teigha.Geometry;

using UiConnector.Settings;

using VelvoTix;

using Color = Teigha.Colors.Color;

namespace UiConnector
{

	//DrawJig example : https://github.com/BricsCAD/Teigha-Wiki-for-.NET-developers/blob/master/DrawJig%2C%20SamplerStatus.md

	public class JigVehicleStartPosition : DrawJig
	{
		public MiteroDynamicVehicleMgd DynamicVehicle = null;

		private Point3d Position { get; set; } = Point3d.Origin;
		private double ScaleFactor { get; set; }
		private double Angle { get; set; } = 0;
		private bool IsRotation { get; set; } = false;
		private bool IsComposition { get; set; } = true;
		private bool IsVertical { get; set; } = true;
		public Color VehicleColor { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256); // Bydefault show in same color as vehicle
		public string PredefinedMessage { get; set; } = string.Empty;
		/// <summary>
		/// Both stay null until the first sample of their mode, so the first input always counts as
		/// a change.
		/// </summary>
		private Point3d? _previousPosition = null;
		private double? _previousAngle = null;

		public JigVehicleStartPosition(MiteroVehicleMgd miteroVehicle, Point3d sPosition,  bool isRotation, bool isComposition, bool isVertical, ELibraryUnits eLibraryUnits)
		{
			if(!isVertical)
				DynamicVehicle = new MiteroDynamicVehicleMgd(miteroVehicle);
			else
				DynamicVehicle = new MiteroDynamicVerticalVehicleMgd(miteroVehicle);

			Position = sPosition;
			IsRotation = isRotation;
			IsComposition = isComposition;
			IsVertical = isVertical;
			VehicleColor = Color.FromColorIndex(ColorMethod.ByLayer, 256); // Bydefault show in same color as vehicle
			PredefinedMessage = string.Empty;
			_previousPosition = null;
			_previousAngle = null;
			ZenvaNexGlobalTemplateSettings kSpGlbSetts = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
			EDrawingUnits eDrawingUnits = (EDrawingUnits)kSpGlbSetts.Settings.DrawingUnits;
			// The first argument is true only when the library units equal the enum's zero value.
			ScaleFactor = MiteroUtils.ScaleFactor(eLibraryUnits == 0, eDrawingUnits);
		}

		protected override bool WorldDraw(Teigha.GraphicsInterface.WorldDraw draw)
		{
			List<Teigha.DatabaseServices.Curve> resultCrvs = new List<Teigha.DatabaseServices.Curve>();

			if (DynamicVehicle.draw(resultCrvs, EDrawFlags.ALL, IsComposition))
			{
				foreach (Teigha.DatabaseServices.Curve crv in resultCrvs)
				{
					// Each frame builds new curves, so each one is disposed once it has been
					// drawn.
					using (crv)
					{
						draw.SubEntityTraits.TrueColor = VehicleColor.EntityColor;
						crv.Color = VehicleColor;
						// Scaling about the front wheelbase position keeps that point fixed while
						// the rest of the outline grows or shrinks around it.
						crv.TransformBy(Matrix3d.Scaling(ScaleFactor, DynamicVehicle.frontWheelbasePosition()));//FrontWheelBasePos is also the Origin in library
						crv.WorldDraw(draw);
					}
				}

			}

			resultCrvs.Clear();

			return true;
		}

		protected override SamplerStatus Sampler(JigPrompts prompts)
		{
			PromptResult pr;
			//We can have a base message that can be passed as method parameter, no need of constructor overload.
			string sMessage = PredefinedMessage;
			if (!IsRotation)
			{
				if(sMessage.Length == 0)
					sMessage = Environment.NewLine + MiteroUiStrings.Instance().PickVehiclePositionPrompt;

				JigPromptPointOptions jigPromptOptions = new JigPromptPointOptions(sMessage);

				// Only with no predefined message does the point prompt also offer the continue
				// keyword. Choosing that keyword returns OK without moving the vehicle.
				if(PredefinedMessage.Length == 0)
					jigPromptOptions.SetMessageAndKeywords(Environment.NewLine + MiteroUiStrings.Instance().PickVehiclePositionPrompt + "[" + MiteroUiStrings.Instance().ContinueSimulationKeyword + "]:", MiteroUiStrings.Instance().ContinueSimulationKeyword);

				pr = prompts.AcquirePoint(jigPromptOptions);
			}
			else
			{
				if(sMessage.Length == 0)
					sMessage = Environment.NewLine + MiteroUiStrings.Instance().SelectVehicleDirectionPrompt;
				JigPromptAngleOptions jigPromptOptions = new JigPromptAngleOptions(sMessage)
				{
					DefaultValue = 00,
					UserInputControls = UserInputControls.NullResponseAccepted,
					BasePoint = Position,
					Cursor = CursorType.RubberBand,
					UseBasePoint = true,
				};

				pr = prompts.AcquireAngle(jigPromptOptions);
			}

			if (pr.Status == PromptStatus.Cancel)
				return SamplerStatus.Cancel;
			if (pr.Status == PromptStatus.Keyword)
				return SamplerStatus.OK;

			if (!IsRotation)
			{
				// In position mode Angle keeps its last value, which is 0 until rotation mode has
				// set it.
				Position = ((PromptPointResult)pr).Value;
				if (!(_previousPosition == null || _previousPosition.Value.DistanceTo(Position) >= MiteroStaticWindowsAndVaribles.JigEpsilon))
					return SamplerStatus.NoChange;
				_previousPosition = Position;
			}
			else
			{
				Angle = ((PromptDoubleResult)pr).Value;
				// Only magnitudes are compared, so a new angle whose absolute value is within
				// JigEpsilon of the last one's returns NoChange.
				if (_previousAngle != null &&  Math.Abs(Math.Abs(_previousAngle.Value) - Math.Abs(Angle)) < MiteroStaticWindowsAndVaribles.JigEpsilon)
					return SamplerStatus.NoChange;
				_previousAngle = Angle;
			}

			var oVCmops = DynamicVehicle.vehicle().vehicleComposition();
			// Each composition part after the first gets the same angle as the vehicle. For
			// example, three parts give two entries, and one or zero parts give an empty list.
			List<double> oVCtrlAngles = new (oVCmops.Count);
			for (int i = 1; i < oVCmops.Count; i++)
				oVCtrlAngles.Add(Angle);

			MiteroDynamicVehicleMgd.placeVehicle(DynamicVehicle, Position, Angle, 0, oVCtrlAngles);
			return SamplerStatus.OK;
		}
	}
}
