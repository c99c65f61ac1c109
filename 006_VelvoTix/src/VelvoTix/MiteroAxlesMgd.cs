/*
 * Keeps a managed list of MiteroAxleMgd wrappers in step with a native MiteroAxles collection. The
 * constructor wraps every native axle. addAxle, removeAxleAt and removeAllAxles change the native
 * object before the list, while axleAt, axlesCount and the two maximum queries read only the
 * managed wrappers. jsonObject and fromJsonObject serialize and rebuild the whole collection by
 * handing each axle to MiteroAxleMgd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvaNex;
using TellaVan;

namespace VelvoTix
{
    /// <summary>
    /// Managed list of axles that mirrors the axles of the native MiteroAxles object. Each
    /// entry's Parent points back here, and the list order matches the native index order.
    /// </summary>
    public class MiteroAxlesMgd : AxlesBase
    {
        private readonly List<MiteroAxleMgd> m_axels = new List<MiteroAxleMgd>();

        /// <summary>
        /// Wraps each native axle with the same autoDelete flag and sets its Parent to this
        /// collection; if wrapping throws, base.Dispose(true) runs in the finally.
        /// </summary>
        internal unsafe MiteroAxlesMgd(MiteroAxles* unmanagedObject, bool autoDelete) : base(unmanagedObject)
        {
            bool baseConstructionComplete = false;

            try
            {
                AutoDelete = autoDelete;

                for (ulong i = 0; i < unmanagedObject->axlesCount(); ++i)
                {
                    m_axels.Add(new MiteroAxleMgd(unmanagedObject->axleAt(i), autoDelete));
                    m_axels[m_axels.Count - 1].Parent = this;
                }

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
        /// Only drops the references to the axle wrappers; they are not disposed here.
        /// </summary>
        private void _Dispose()
        {
            m_axels.Clear();
            GC.KeepAlive(this);
        }

        public unsafe bool addAxle(MiteroAxleMgd axle)
        {
            // The list and the axle's Parent change only when the native add returns true, which
            // keeps list indices equal to native indices.
            if (UnmanagedObject->addAxle(axle.UnmanagedObject))
            {
                m_axels.Add(axle);
                axle.Parent = this;
                return true;
            }

            return false;
        }

        public unsafe bool removeAxleAt(int index)
        {
            // Negative indices are refused before the ulong cast, which would otherwise wrap to a
            // huge index.
            if (index < 0)
            {
                return false;
            }

            if (UnmanagedObject->removeAxleAt((ulong)index))
            {
                m_axels[index].Parent = null;
                m_axels.RemoveAt(index);

                GC.KeepAlive(this);

                return true;
            }

            return false;
        }

        public unsafe int removeAllAxles()
        {
            // Returns the count reported by the native call, cast to int; the managed list is
            // cleared whatever that count is.
            int count = (int)UnmanagedObject->removeAllAxles();
            m_axels.Clear();

            GC.KeepAlive(this);
            return count;
        }

        public MiteroAxleMgd axleAt(int index)
        {
            if (index < m_axels.Count && index >= 0)
            {
                var axle = m_axels[index];

                GC.KeepAlive(this);
                return axle;
            }

            GC.KeepAlive(this);
            return null;
        }

        public int axlesCount()
        {
            int count = m_axels.Count;

            GC.KeepAlive(this);
            return count;
        }

        /// <summary>
        /// Returns the first axle with the largest wheeltrack. The strict &lt; keeps an earlier
        /// axle on ties, so tracks 1.8, 2.1, 2.1 pick index 1. Returns null when there are no
        /// axles.
        /// </summary>
        public MiteroAxleMgd maxWheelTrack()
        {
            if (m_axels.Count == 0)
            {
                GC.KeepAlive(this);
                return null;
            }

            int maxOffsetIndex = 0;

            for (int i = 0; i < m_axels.Count - 1; ++i)
            {
                if (m_axels[maxOffsetIndex].wheeltrack() < m_axels[i + 1].wheeltrack())
                {
                    maxOffsetIndex = i + 1;
                }
            }

            var axle = m_axels[maxOffsetIndex];

            GC.KeepAlive(this);
            return axle;
        }

        public double maxWheelDiameter()
        {
            // Starting from double.MinValue lets any real diameter win; if no axle has a wheel the
            // value stays at MinValue and 0.0 is returned. Diameters 0.6 and 0.75 give 0.75.
            double maxDiameter = double.MinValue;

            for (int i = 0; i < m_axels.Count; ++i)
            {
                for (int j = 0; j < m_axels[i].wheelsCount(); ++j)
                {
                    maxDiameter = Math.Max(maxDiameter, m_axels[i].wheelAt(j).tireDiameter());
                }
            }

            GC.KeepAlive(this);
            return maxDiameter == double.MinValue ? 0.0 : maxDiameter;
        }

        #region AxlesBase
        public override MiteroAxlesMgd clone()
        {
            return null;
        }

        public override JsonMiteroObject jsonObject()
        {
            // Serializes each axle in list order into a fresh JsonMiteroAxles.
            JsonMiteroAxles jsonObj = new JsonMiteroAxles();
            jsonObj.Axles = new List<JsonMiteroAxle>();

            foreach (var axle in m_axels)
            {
                jsonObj.Axles.Add((JsonMiteroAxle)axle.jsonObject());
            }

            GC.KeepAlive(this);
            return jsonObj;
        }

        public override bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            // Only an exact JsonMiteroAxles is accepted; a subclass is rejected as well.
            if (jsonObject.GetType() != typeof(JsonMiteroAxles))
            {
                GC.KeepAlive(this);
                return false;
            }

            var jsonAxles = (JsonMiteroAxles)jsonObject;
            // Both the native object and the managed list are emptied here, so addAxle below
            // rebuilds them with matching indices.
            removeAllAxles();

            foreach (var jsonAxle in jsonAxles.Axles)
            {
                // Each axle is built from its JSON position, filled, then added. The first failure
                // returns false and leaves the axles added so far in place.
                var axle = new MiteroAxleMgd((EAxlePosition)jsonAxle.AxlePosition);

                if (!axle.fromJsonObject(jsonAxle) || !this.addAxle(axle))
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Manual release clears the axle list before the base release, and the finally guarantees
        /// that release. The finalizer path only calls the base.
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
