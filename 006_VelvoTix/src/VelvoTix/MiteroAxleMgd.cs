/*
 * Wraps a native MiteroAxle for managed callers and keeps a managed list of MiteroWheelMgd
 * wrappers whose order matches the native wheel indices. The constructor builds one wrapper per
 * native wheel. addWheel and removeWheelAt change the native object first and touch the list only
 * on success, while wheelAt and wheelsCount read the list alone. Scalar properties pass straight
 * through to the native pointer, each followed by GC.KeepAlive(this) so the finalizer, which calls
 * clear(), cannot run while the pointer is still in use. clone, jsonObject and fromJsonObject copy
 * the axle fields and then recurse into the wheels.
 */
using System;
using System.Collections.Generic;
using ZenvaNex;
using TellaVan;

namespace VelvoTix
{
    public partial class MiteroAxleMgd : AxleBase
    {
        /// <summary>
        /// Mirrors the native wheels in index order, so entry i wraps native wheel i, and each
        /// entry's Parent is this axle.
        /// </summary>
        private readonly List<MiteroWheelMgd> m_wheels = new List<MiteroWheelMgd>();

        /// <summary>
        /// Wraps an existing native axle and every wheel it already holds, passing the same
        /// autoDelete flag on to each wheel wrapper.
        /// </summary>
        public unsafe MiteroAxleMgd(MiteroAxle* @unmanaged, bool autoDelete) : base(@unmanaged)
        {
            bool baseConstructionComplete = false;

            try
            {
                AutoDelete = autoDelete;

                // The loop index is ulong to match the native wheelAt parameter, and wheelsCount()
                // is read from the native object on each pass.
                for (ulong i = 0; i < @unmanaged->wheelsCount(); ++i)
                {
                    m_wheels.Add(new MiteroWheelMgd(@unmanaged->wheelAt(i), autoDelete));
                    m_wheels[m_wheels.Count - 1].Parent = this;
                }

                baseConstructionComplete = true;
            }
            finally
            {
                // If building a wheel wrapper throws, base.Dispose(true) still runs the base
                // cleanup (clear()) for this half-built wrapper before the exception leaves the
                // constructor.
                if (!baseConstructionComplete)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Drops the managed references to the wheel wrappers without disposing them; only
        /// Dispose(true) calls this.
        /// </summary>
        private void _Dispose()
        { 
            m_wheels.Clear();
            GC.KeepAlive(this);
        }

        public unsafe double wheeltrack()
        {
            // Pass-through getter; every native accessor below uses the same read, keep-alive,
            // return pattern.
            double wheeltrack = UnmanagedObject->wheeltrack();

            GC.KeepAlive(this);
            return wheeltrack;
        }

        public unsafe bool setWheeltrack(double wheeltrack)
        {
            bool success = UnmanagedObject->setWheeltrack(wheeltrack);

            GC.KeepAlive(this);
            return success;
        }

        public unsafe ulong id()
        {
            ulong id = UnmanagedObject->id();

            GC.KeepAlive(this);
            return id;
        }

        public unsafe bool setId(ulong id)
        {
            bool success = UnmanagedObject->setId(id);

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

        public unsafe EAxlePosition axlePosition()
        {
            var position = UnmanagedObject->axlePosition();

            GC.KeepAlive(this);
            return (EAxlePosition)position;
        }

        public unsafe bool setAxlePosition(EAxlePosition axlePosition)
        {
            bool success = UnmanagedObject->setAxlePosition((ZenvaNex.EAxlePosition)axlePosition);

            GC.KeepAlive(this);
            return success;
        }

        /// <summary>
        /// Finds this axle's position in the parent list by comparing native pointers, not managed
        /// references. Returns 0 when there is no parent or no match, so a result of 0 does not by
        /// itself mean the first axle.
        /// </summary>
        public unsafe int axleIndex()
        {
            if (Parent == null)
            {
                return 0;
            }

            for (int i = 0; i < Parent.axlesCount(); ++i)
            {
                if (Parent.axleAt(i).UnmanagedObject == this.UnmanagedObject)
                {
                    return i;
                }
            }
            return 0;
        }

        public unsafe bool addWheel(MiteroWheelMgd wheel)
        {
            // The wheel is added to the managed list and re-parented only if the native add
            // succeeds, which keeps both lists at the same length and order.
            if (UnmanagedObject->addWheel(wheel.UnmanagedObject))
            {
                m_wheels.Add(wheel);
                wheel.Parent = this;
                return true;
            }

            return false;
        }

        public unsafe bool removeWheelAt(int index)
        {
            // Negative indices are rejected before the cast, because (ulong)-1 would become
            // 18446744073709551615.
            if (index < 0)
            {
                return false;
            }

            if (UnmanagedObject->removeWheelAt((ulong)index))
            {
                // The removed wrapper's Parent is cleared so it no longer points at this axle; the
                // wrapper itself is not disposed.
                m_wheels[index].Parent = null;
                m_wheels.RemoveAt(index);

                GC.KeepAlive(this);

                return true;
            }

            return false;
        }

        public MiteroWheelMgd wheelAt(int index)
        {
            // Bounds-checked read from the managed list that returns null instead of throwing, for
            // example for index 3 on a two-wheel axle.
            if (index < m_wheels.Count && index >= 0)
            {
                var wheel = m_wheels[index];

                GC.KeepAlive(this);
                return wheel;
            }

            GC.KeepAlive(this);
            return null;
        }

        public int wheelsCount()
        {
            int count = m_wheels.Count;

            GC.KeepAlive(this);
            return count;
        }

        public unsafe bool isFixedAxle()
        {
            bool isFixedAxle = UnmanagedObject->isFixedAxle();

            GC.KeepAlive(this);
            return isFixedAxle;
        }

        public unsafe bool setFixedAxle(bool isFixedAxle)
        {
            bool success = UnmanagedObject->setFixedAxle(isFixedAxle);

            GC.KeepAlive(this);
            return success;
        }

        public unsafe double wheelsWidth(EWheelPosition position)
        {
            double wheelsWidth = UnmanagedObject->wheelsWidth((ZenvaNex.EWheelPosition)position);

            GC.KeepAlive(this);
            return wheelsWidth;
        }

        #region AxleBase
        /// <summary>
        /// Builds a new axle from this axle's position and fixed flag, then copies wheeltrack,
        /// offset and the fixed flag again through the raw pointer. Each wheel is cloned and passed
        /// to addWheel, so the copies enter the new native wheel list with the new axle as Parent.
        /// No Parent is assigned to the returned axle here.
        /// </summary>
        public override unsafe MiteroAxleMgd clone()
        {
            bool isFixedAxle = UnmanagedObject->isFixedAxle();
            GC.KeepAlive(this);
            var position = UnmanagedObject->axlePosition();
            GC.KeepAlive(this);
            MiteroAxleMgd axle = new MiteroAxleMgd((EAxlePosition)position, isFixedAxle);

            var wheeltrack = UnmanagedObject->wheeltrack();
            GC.KeepAlive(this);
            axle.UnmanagedObject->setWheeltrack(wheeltrack);
            GC.KeepAlive(axle);

            var offset = UnmanagedObject->offset();
            GC.KeepAlive(this);
            axle.UnmanagedObject->setOffset(offset);
            GC.KeepAlive(axle);

            isFixedAxle = UnmanagedObject->isFixedAxle();
            GC.KeepAlive(this);

            axle.UnmanagedObject->setFixedAxle(isFixedAxle);
            GC.KeepAlive(axle);

            // Copy wheels
            foreach (var w in m_wheels)
            {
                axle.addWheel(w.clone());
            }

            GC.KeepAlive(this);

            return axle;
        }

        /// <summary>
        /// Snapshots the native fields into a JsonMiteroAxle, stores the position as its numeric
        /// uint value, and appends each wheel's JSON in managed list order.
        /// </summary>
        public override unsafe JsonMiteroObject jsonObject()
        {
            JsonMiteroAxle jsonObj = new JsonMiteroAxle();
            var wheeltrack = UnmanagedObject->wheeltrack();
            GC.KeepAlive(this);
            jsonObj.Wheeltrack = wheeltrack;
            var offset = UnmanagedObject->offset();
            GC.KeepAlive(this);
            jsonObj.Offset = offset;
            var position = (EAxlePosition)UnmanagedObject->axlePosition();
            GC.KeepAlive(this);
            jsonObj.AxlePosition = (uint)position;
            bool isFixed = UnmanagedObject->isFixedAxle();
            GC.KeepAlive(this);
            jsonObj.IsFixedAxle = isFixed;
            jsonObj.Wheels = new List<JsonMiteroWheel>();

            foreach (var wheel in m_wheels)
            {
                // The cast holds because MiteroWheelMgd.jsonObject builds a JsonMiteroWheel.
                JsonMiteroWheel jsonWheel = (JsonMiteroWheel)wheel.jsonObject();
                jsonObj.Wheels.Add(jsonWheel);
            }

            GC.KeepAlive(this);
            return jsonObj;
        }

        /// <summary>
        /// Only an exact JsonMiteroAxle is accepted, so a subclass is rejected as well.
        /// </summary>
        public override unsafe bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            // Json object is incorrect type
            if (jsonObject.GetType() != typeof(JsonMiteroAxle))
            {
                GC.KeepAlive(this);
                return false;
            }

            // Fields are written in the order wheeltrack, offset, position, fixed flag. The native
            // setters' return values do not affect the result, and true is returned once the type
            // check passes.
            var jsonAxle = (JsonMiteroAxle)jsonObject;
            double wheeltrack = jsonAxle.Wheeltrack;
            UnmanagedObject->setWheeltrack(wheeltrack);
            GC.KeepAlive(this);
            double offset = jsonAxle.Offset;
            UnmanagedObject->setOffset(offset);
            GC.KeepAlive(this);
            // The axle position is taken from the AxlePosition value in the JSON.
            var axlePosition = (EAxlePosition)jsonAxle.AxlePosition;
            GC.KeepAlive(this);
            UnmanagedObject->setAxlePosition((ZenvaNex.EAxlePosition)axlePosition);
            GC.KeepAlive(this);
            bool isFixedAxle = jsonAxle.IsFixedAxle;
            UnmanagedObject->setFixedAxle(isFixedAxle);
            GC.KeepAlive(this);
            // Existing wheels are removed natively and from the managed list before the JSON
            // wheels are added.
            for (int i = m_wheels.Count - 1; i >= 0; --i)
            {
                // Removing from the highest index down keeps the lower indices valid: with three
                // wheels this removes index 2, then 1, then 0.
                removeWheelAt(i);
            }
            // Drops any entry still in the managed list after a native removal returned false.
            m_wheels.Clear();

            foreach (var jsonWheel in jsonAxle.Wheels)
            {
                // Each JSON wheel becomes a new wrapper built with its position, is filled from
                // the JSON, and is then attached through addWheel so the native and managed lists
                // grow together.
                var wheel = new MiteroWheelMgd((EWheelPosition)jsonWheel.WheelPosition);

                wheel.fromJsonObject(jsonWheel);
                this.addWheel(wheel);
            }

            return true;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// On manual release the wheel list is cleared first, and the finally guarantees the base
        /// release even if that throws. The finalizer path skips managed state, since other managed
        /// objects may already have been finalized.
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
