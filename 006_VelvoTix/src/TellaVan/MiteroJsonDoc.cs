/*
 * Plain data holders for a nested model: an axle collection holds axles, and each axle holds its
 * wheels, while a coupling type stands beside them. Every class here except the point struct
 * derives from one base that carries a version number. The point struct copies coordinates out of
 * an AutoCAD Point3d, so it holds only plain doubles. None of the types validate, compute or link
 * to one another beyond these list references, so any rules on the values belong to the code that
 * fills or reads them.
 */
using System.Collections.Generic;

namespace TellaVan
{
    public struct JsonMiteroPoint3d
    {
        private double m_X;
        private double m_Y;
        private double m_Z;

        public double X { get { return m_X; } set { m_X = value; } }
        public double Y { get { return m_Y; } set { m_Y = value; } }
        public double Z { get { return m_Z; } set { m_Z = value; } }

        /// <summary>
        /// Copies the three coordinates at construction time, so the struct keeps no link to the
        /// AutoCAD point it came from.
        /// </summary>
        public JsonMiteroPoint3d(Autodesk.AutoCAD.Geometry.Point3d acPoint3d)
        {
            m_X = acPoint3d.X;
            m_Y = acPoint3d.Y;
            m_Z = acPoint3d.Z;
        }

        public JsonMiteroPoint3d(double x, double y, double z)
        {
            m_X = x;
            m_Y = y;
            m_Z = z;
        }
    }

    public class JsonMiteroObject
    {
        private System.UInt32 m_Version;

        public JsonMiteroObject()
        {
            // Assigns through the virtual property rather than the field, so a derived class that
            // overrides Version would see this assignment during construction; otherwise every
            // instance starts at version 1 until a caller changes it.
            Version = 1;
        }

        public virtual System.UInt32 Version { get { return m_Version; } set { m_Version = value; } }
    }

    public class JsonMiteroWheel : JsonMiteroObject
    {
        private double m_TireWidth;
        private double m_TireDiameter;
        private System.UInt32 m_WheelPosition;
        private double m_Offset;

        public double TireWidth { get { return m_TireWidth; } set { m_TireWidth = value; } }

        public double TireDiameter { get { return m_TireDiameter; } set { m_TireDiameter = value; } }

        public System.UInt32 WheelPosition { get { return m_WheelPosition; } set { m_WheelPosition = value; } }

        public double Offset { get { return m_Offset; } set { m_Offset = value; } }
    }

    public class JsonMiteroAxle : JsonMiteroObject
    {
        private double m_Wheeltrack;
        private double m_Offset;
        private System.UInt32 m_AxlePosition;
        private bool m_IsFixedAxle;
        /// <summary>
        /// No constructor creates this list, so Wheels is null until a caller assigns one and must
        /// be set before adding wheels.
        /// </summary>
        private List<JsonMiteroWheel> m_Wheels;

        public double Wheeltrack { get { return m_Wheeltrack; } set { m_Wheeltrack = value; } }

        public double Offset { get { return m_Offset; } set { m_Offset = value; } }

        public System.UInt32 AxlePosition { get { return m_AxlePosition; } set { m_AxlePosition = value; } }

        public bool IsFixedAxle { get { return m_IsFixedAxle; } set { m_IsFixedAxle = value; } }

        public List<JsonMiteroWheel> Wheels { get { return m_Wheels; } set { m_Wheels = value; } }
    }

    public class JsonMiteroAxles : JsonMiteroObject
    {
        /// <summary>
        /// Also starts null, because nothing here allocates it; assign Axles before adding to it.
        /// </summary>
        private List<JsonMiteroAxle> m_Axles;

        public List<JsonMiteroAxle> Axles { get { return m_Axles; } set { m_Axles = value; } }
    }

    public class JsonMiteroCoupling : JsonMiteroObject
    {
        private bool m_Enabled;
        private double m_Offset;
        private double m_MaxVAngle;
        private double m_MaxHAngle;
        private double m_Radius;
        private double m_GroundOffset;

        public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public double Offset { get { return m_Offset; } set { m_Offset = value; } }

        public double MaxVAngle { get { return m_MaxVAngle; } set { m_MaxVAngle = value; } }

        public double MaxHAngle { get { return m_MaxHAngle; } set { m_MaxHAngle = value; } }

        public double Radius { get { return m_Radius; } set { m_Radius = value; } }

        public double GroundOffset { get { return m_GroundOffset; } set { m_GroundOffset = value; } }
    }
}
