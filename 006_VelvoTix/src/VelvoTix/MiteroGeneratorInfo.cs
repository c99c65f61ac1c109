/*
 * Plain managed data holders. MiteroPointBulge pairs a 3D point with a bulge value.
 * MiteroGeneratorInfo copies a native generator's step, speed, flags, drive direction and units
 * once, when it is constructed. After that it has no link to the native object, so changing its
 * properties does not affect the generator.
 */
using Autodesk.AutoCAD.Geometry;

namespace VelvoTix
{
    /// <summary>
    /// A mutable position and bulge pair with no checks on either value.
    /// </summary>
    public class MiteroPointBulge
    {
        private Point3d m_position;
        private double m_bulge;

        public MiteroPointBulge(Point3d position, double bulge)
        {
            m_position = position;
            m_bulge = bulge;
        }

        public Point3d Position
        {
            get { return m_position; }
            set { m_position = value; }
        }
        public double Bulge
        {
            get { return m_bulge; }
            set { m_bulge = value; }
        }
    }
    /// <summary>
    /// A detached settings record whose values come from a native generator or from the defaults.
    /// </summary>
    public class MiteroGeneratorInfo
    {
        private double m_step;
        private double m_speed;
        private bool m_IsSimulation; 
        private bool m_HasSpirals; 
        private bool m_IsVertical;
        private EDriveDirection m_driveDirection;
        private ELibraryUnits m_libraryUnits;
        private EDrawingUnits m_drawingUnits;
        /// <summary>
        /// The constructor chains to the default constructor first, so a null pointer leaves the
        /// defaults in place: step 0, speed 0, forward drive, metric library units and unitless
        /// drawing units. Each enum cast keeps the native number as it is.
        /// </summary>
        public unsafe MiteroGeneratorInfo(ZenvaNex.ZenvaNexGenerator* pUnmanaged)
               : this()
        {
            if (pUnmanaged != null)
            {
                m_step = pUnmanaged->step();
                m_speed = pUnmanaged->speed();
                m_IsSimulation = pUnmanaged->isSimulation();
                m_HasSpirals = pUnmanaged->hasSpirals();
                m_driveDirection = (EDriveDirection)pUnmanaged->driveDirection();
                m_IsVertical = pUnmanaged->isVertical();
                m_libraryUnits = (ELibraryUnits)pUnmanaged->libraryUnits();
                m_drawingUnits = (EDrawingUnits)pUnmanaged->drawingUnits();
            }
        }

        /// <summary>
        /// m_IsVertical is not assigned here, so it keeps the field default of false.
        /// </summary>
        public MiteroGeneratorInfo()
        {
            m_step = 0;
            m_speed = 0;
            m_IsSimulation = false;
            m_HasSpirals = false;
            m_driveDirection = EDriveDirection.eDriveForward;
            m_libraryUnits = ELibraryUnits.eMetric;
            m_drawingUnits = EDrawingUnits.eUnitless;
        }

        /// <summary>
        /// The setters change only this copy; no code here writes the values back to a native
        /// generator.
        /// </summary>
        public double Step
        {
            get { return m_step; }
            set { m_step = value; }
        }
        public double Speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }
        public bool IsSimulation
        {
            get { return m_IsSimulation; }
            set { m_IsSimulation = value; }
        }
        public bool HasSpirals
        {
            get { return m_HasSpirals; }
            set { m_HasSpirals = value; }
        }
        public bool IsVertical
        {
            get { return m_IsVertical; }
            set { m_IsVertical = value; }
        }
        public EDriveDirection DriveDirection
        {
            get { return m_driveDirection; }
            set { m_driveDirection = value; }
        }
        public ELibraryUnits LibraryUnits
        {
            get { return m_libraryUnits; }
            set { m_libraryUnits = value; }
        }
        public EDrawingUnits DrawingUnits
        {
            get { return m_drawingUnits; }
            set { m_drawingUnits = value; }
        }
    }
}
