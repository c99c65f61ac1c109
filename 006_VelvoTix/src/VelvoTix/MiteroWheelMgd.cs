/*
 * Wraps a native MiteroWheel and exposes its tire width, tire diameter, position and offset as
 * pass-through getters and setters. Each native call is followed by GC.KeepAlive(this) so the
 * finalizer, which calls clear(), cannot run while UnmanagedObject is in use. clone copies the
 * fields into a new wrapper, and jsonObject and fromJsonObject map them to and from
 * JsonMiteroWheel. MiteroAxleMgd uses all three when it copies or rebuilds its wheels.
 */
using System;
using ZenvaNex;
using TellaVan;

namespace VelvoTix
{
    public partial class MiteroWheelMgd : WheelBase
    {
        /// <summary>
        /// Wraps an existing native wheel. If construction does not complete, the finally calls
        /// base.Dispose(true) so the base cleanup still runs.
        /// </summary>
        public unsafe MiteroWheelMgd(MiteroWheel* @unmanaged, bool autoDelete) : base(@unmanaged)
        {
            bool baseConstructionComplete = false;

            try
            {
                AutoDelete = autoDelete;
                baseConstructionComplete = true;
            }
            finally
            {
                if (!baseConstructionComplete)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Empty: a wheel holds no managed child objects, so Dispose(true) has nothing to clear
        /// before the base release.
        /// </summary>
        private void _Dispose()
        { 
        }

        public unsafe double tireWidth()
        {
            // Reads straight from the native wheel; the getters and setters below follow the same
            // read, keep-alive, return pattern.
            double tireWidth = UnmanagedObject->tireWidth();

            GC.KeepAlive(this);
            return tireWidth;
        }

        public unsafe bool setTireWidth(double tireWidth)
        {
            bool success = UnmanagedObject->setTireWidth(tireWidth);

            GC.KeepAlive(this);
            return success;
        }

        public unsafe double tireDiameter()
        {
            double tireDiameter = UnmanagedObject->tireDiameter();

            GC.KeepAlive(this);
            return tireDiameter;
        }

        public unsafe bool setTireDiameter(double tireDiameter)
        {
            bool success = UnmanagedObject->setTireDiameter(tireDiameter);

            GC.KeepAlive(this);
            return success;
        }

        public unsafe EWheelPosition wheelPosition()
        {
            // The native enum is cast to the managed EWheelPosition by numeric value;
            // setWheelPosition casts the other way.
            var wheelPosition = UnmanagedObject->wheelPosition();

            GC.KeepAlive(this);
            return (EWheelPosition)wheelPosition;
        }

        public unsafe bool setWheelPosition(EWheelPosition wheelPosition)
        {
            bool success = UnmanagedObject->setWheelPosition((ZenvaNex.EWheelPosition)wheelPosition);

            GC.KeepAlive(this);
            return success;
        }

        public unsafe double offset()
        {
            double offset = UnmanagedObject->offset();

            GC.KeepAlive(this);
            return offset;
        }

        public unsafe bool setOffset(double offset)
        {
            bool success = UnmanagedObject->setOffset(offset);

            GC.KeepAlive(this);
            return success;
        }

        #region WheelBase
        /// <summary>
        /// The new wheel is built with this wheel's position, then tire width, diameter and offset
        /// are copied through its raw pointer. No Parent is set, so a clone stays detached until an
        /// axle adds it, as MiteroAxleMgd.clone does.
        /// </summary>
        public override unsafe MiteroWheelMgd clone()
        {
            // Create copy with same wheel position
            var position = UnmanagedObject->wheelPosition();

            GC.KeepAlive(this);
            MiteroWheelMgd wheel = new MiteroWheelMgd((EWheelPosition)position);

            // Now copy values
            var tireWidth = UnmanagedObject->tireWidth();
            GC.KeepAlive(this);
            wheel.UnmanagedObject->setTireWidth(tireWidth);
            GC.KeepAlive(wheel);

            var tireDiameter = UnmanagedObject->tireDiameter();
            GC.KeepAlive(this);
            wheel.UnmanagedObject->setTireDiameter(tireDiameter);
            GC.KeepAlive(wheel);

            var offset = UnmanagedObject->offset();
            GC.KeepAlive(this);
            wheel.UnmanagedObject->setOffset(offset);
            GC.KeepAlive(wheel);

            GC.KeepAlive(this);
            return wheel;
        }

        /// <summary>
        /// Position is stored as the uint value of the enum, which fromJsonObject casts back. Field
        /// reads go straight to the native wheel, so the JSON reflects its current state.
        /// </summary>
        public override unsafe JsonMiteroObject jsonObject()
        {
            JsonMiteroWheel jsonObj = new JsonMiteroWheel();
            var offset = UnmanagedObject->offset();

            GC.KeepAlive(this);
            jsonObj.Offset = offset;
            var tireWidth = UnmanagedObject->tireWidth();
            GC.KeepAlive(this);
            jsonObj.TireWidth = tireWidth;
            var tireDiameter = UnmanagedObject->tireDiameter();
            GC.KeepAlive(this);
            jsonObj.TireDiameter = tireDiameter;
            var wheelPos = (EWheelPosition)UnmanagedObject->wheelPosition();
            GC.KeepAlive(this);
            jsonObj.WheelPosition = (uint)wheelPos;

            GC.KeepAlive(this);
            return jsonObj;
        }

        /// <summary>
        /// Rejects anything but an exact JsonMiteroWheel, then writes offset, tire width, diameter
        /// and position to the native wheel in that order. The setters' results do not change the
        /// true return.
        /// </summary>
        public override unsafe bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            // Json object is incorrect type
            if (jsonObject.GetType() != typeof(JsonMiteroWheel))
            {
                GC.KeepAlive(this);
                return false;
            }

            var jsonWheel = (JsonMiteroWheel)jsonObject;
            double offset = jsonWheel.Offset;
            UnmanagedObject->setOffset(offset);
            GC.KeepAlive(this);
            double tireWidth = jsonWheel.TireWidth;
            UnmanagedObject->setTireWidth(tireWidth);
            GC.KeepAlive(this);
            double tireDiameter = jsonWheel.TireDiameter;
            UnmanagedObject->setTireDiameter(tireDiameter);
            GC.KeepAlive(this);
            var wheelPos = (EWheelPosition)jsonWheel.WheelPosition;
            UnmanagedObject->setWheelPosition((ZenvaNex.EWheelPosition)wheelPos);
            GC.KeepAlive(this);
            GC.KeepAlive(this);
            return true;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Manual release runs the empty _Dispose and then, through the finally, the base release.
        /// The finalizer path goes straight to the base, which calls clear().
        /// </summary>
        protected override void Dispose(bool manualRelease)
        {
            if (manualRelease)    // Release managed and unmanaged resources
            {
                try
                {
                    // Clear our managed resurces here
                    _Dispose();
                }
                finally
                {
                    base.Dispose(manualRelease);
                }
            }
            else                    // Release unmanaged resources only and finalize
            {
                base.Dispose(manualRelease);
            }
        }
        #endregion
    }
}
