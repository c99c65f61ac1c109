/*
 * Lets the user drag a swept-path graph into place. The constructor builds the graph at the
 * origin. Each accepted cursor sample then moves the graph's own geometry by the offset from its
 * last position.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using VelvoTix;


namespace UiConnector
{
    public class JigGraph : DrawJig
    {
        private Point3d _graphPosition = Point3d.Origin;
        internal ZenvaNexGraphMgd _kbSpGraph;
        private Point3d? _previousPosition;

        public JigGraph(ObjectId sweptPathId)
        {
            // Fails before any graph is created for an unusable id.
            if (!sweptPathId.IsValid)
                throw new ArgumentException("Invalid swept path objectId!");


            _graphPosition = Point3d.Origin;
            _previousPosition = null;
            _kbSpGraph = MiteroCommands.CreateNewSweptPathGraph(sweptPathId, _graphPosition);
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            return _kbSpGraph.WorldDraw(draw);
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jpo = new JigPromptPointOptions(MiteroUiStrings.Instance().SelectGraphPositionPrompt);

            var result = prompts.AcquirePoint(jpo);

            // Any status other than OK, including Enter, ends the drag as cancelled.
            if (result.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            if (_previousPosition != null && result.Value.DistanceTo(_previousPosition.Value) < MiteroStaticWindowsAndVaribles.JigEpsilon)
                return SamplerStatus.NoChange;

            _previousPosition = result.Value;

            // Moves by the difference between positions. For example, going from (2,3) to (5,7)
            // displaces the graph by (3,4), so _graphPosition must be updated next to stay in
            // step.
            _kbSpGraph.TransformBy(Matrix3d.Displacement(_previousPosition.Value - _graphPosition));

            _graphPosition = _previousPosition.Value;

            return SamplerStatus.OK;
        }
    }
}
