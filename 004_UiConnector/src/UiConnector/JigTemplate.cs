/*
 * Builds a vehicle outline for a swept path and lets the user drag it to a point. The constructor
 * opens the swept path, picks the global template whose name matches the default template setting,
 * and builds the profile entities from the path's vehicle and the units of its first generator.
 * During the drag, Sampler reads the cursor and moves every entity by the offset from the last
 * placed point, and WorldDraw draws them. Because the entities are moved step by step rather than
 * rebuilt, _templatePosition must always match where they currently sit.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using VelvoTix;
using UiConnector.Settings;

namespace UiConnector
{
    public class JigTemplate : DrawJig
    {
        public List<Entity> Template { get; private set; }
        private Point3d? _previousPosition = null;
        /// <summary>
        /// The first displacement is measured from the origin, so the first sample moves the
        /// outline from the origin straight to the cursor.
        /// </summary>
        private Point3d _templatePosition = Point3d.Origin;

        public JigTemplate(ObjectId sweptPathId)
        {
            if (!sweptPathId.IsValid)
            {
                throw new ArgumentException("Invalid swept path objectId!");
            }
            _templatePosition = Point3d.Origin;
            _previousPosition = null;
            using Transaction trans = sweptPathId.Database.TransactionManager.StartTransaction();
            try 
            {
                // The match compares the template's name with the name stored as the default
                // template setting.
                ZenvaNexGlobalTemplateSettings template = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x =>
                x.Settings.Name == MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings);
                if (template == null)
                {
                    throw new ArgumentException("Default template not found!");
                }
                
                if (trans.GetObject(sweptPathId, OpenMode.ForRead) is ZenvaNexEntityMgd sw)
                {
                    Template = MiteroProfileUtils.CreateVehicleProfile(sweptPathId.Database,
                        sw.vehicle(),
                        sw.generatorInfo(0).LibraryUnits, 
                        sw.generatorInfo(0).DrawingUnits,
                        template.Settings.VehicleProfile);
                }
                // Template stays null when the object is not a ZenvaNexEntityMgd, and is
                // empty when the profile yields nothing; either case aborts construction.
                if (Template == null || Template.Count == 0)
                {
                    throw new ArgumentException("Invalid block templates!");
                }
            }
            finally
            {
                // The transaction is only read from, and it is committed in finally so it also
                // closes when an exception leaves the try block.
                trans.Commit();
            }
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            foreach (Entity template in Template)
            {
                template.WorldDraw(draw);

            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions _clickPointOptions = new(MiteroUiStrings.Instance().SelectGraphPositionPrompt);
            PromptPointResult _resPoint = prompts.AcquirePoint(_clickPointOptions);
            if (_resPoint.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            // With no previous point the lifted comparison is false, so the first sample always
            // takes the move branch.
            if (_previousPosition?.DistanceTo(_resPoint.Value) < MiteroStaticWindowsAndVaribles.JigEpsilon)
            {
                return SamplerStatus.NoChange;
            }
            else
            {
                _previousPosition = _resPoint.Value;
                foreach (Entity template in Template)
                {
                    // The offset is relative. For example, an outline at (10,0,0) with the cursor
                    // at (12,3,0) moves by (2,3,0).
                    template.TransformBy(Matrix3d.Displacement(_previousPosition.Value - _templatePosition));
                }
                _templatePosition = _previousPosition.Value;
                return SamplerStatus.OK;
            }
        }
    }
}
