/*
 * Lets the user drag a newly created swept path graph to a chosen position. The constructor
 * creates the graph at the origin. Sampler moves the graph after each sufficiently large cursor
 * move, and WorldDraw lets the graph draw itself.
 */
using Bricscad.EditorInput;

using System;

using Teigha.DatabaseServices;
using Teigha.Geometry;

using VelvoTix;

namespace UiConnector
{

	//DrawJig example : https://github.com/BricsCAD/Teigha-Wiki-for-.NET-developers/blob/master/DrawJig%2C%20SamplerStatus.md

    public class JigGraph : DrawJig
	{
		internal ZenvaNexGraphMgd _kbSpGraph = null;
		private Point3d _graphPosition = Point3d.Origin;
		/// <summary>
		/// Null until the first sample, so the first cursor point always counts as a change.
		/// </summary>
		private Point3d? _previousPosition = null;

		public JigGraph(ObjectId sweptPathId)
		{
			if(!sweptPathId.IsValid)
				throw (new ArgumentException("Invalid swept path objectId!"));

            _graphPosition = Point3d.Origin;
            _previousPosition = null;
            _kbSpGraph = MiteroCommands.CreateNewSweptPathGraph(sweptPathId, _graphPosition); //Creates a new Swept Path Graph in the Model space
        }

		protected override bool WorldDraw(Teigha.GraphicsInterface.WorldDraw draw)
		{
			return _kbSpGraph.WorldDraw(draw);
		}

		protected override SamplerStatus Sampler(JigPrompts prompts)
		{
            JigPromptPointOptions jigPromptOptions = new JigPromptPointOptions(MiteroUiStrings.Instance().SelectGraphPositionPrompt);
            PromptPointResult pr = prompts.AcquirePoint(jigPromptOptions);

            if (pr.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            // Points closer than JigEpsilon to the last accepted point return NoChange, so the
            // graph is not moved or redrawn.
            if (!(_previousPosition == null || _previousPosition.Value.DistanceTo(pr.Value) >= MiteroStaticWindowsAndVaribles.JigEpsilon))
                return SamplerStatus.NoChange;
            _previousPosition = pr.Value;

            // The graph moves by an offset, not to an absolute point. For example, with the graph
            // at (0,0,0) and the cursor at (5,2,0), it shifts by (5,2,0). _graphPosition must be
            // updated right after, or the next offset is measured from a stale point.
            _kbSpGraph.TransformBy(Matrix3d.Displacement(_previousPosition.Value - _graphPosition));
			_graphPosition = _previousPosition.Value;
            return SamplerStatus.OK;
		}
	}
}
