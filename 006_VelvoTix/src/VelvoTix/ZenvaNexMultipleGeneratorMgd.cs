/*
 * Managed wrapper for a native multiple generator that holds an ordered set of single generators.
 * Each change goes to the native object first. The managed m_generators list and the child's
 * Parent are updated only when the native call succeeds, which keeps both sides in the same order.
 * Reads such as generatorAt and generatorsCount use only the managed list.
 */
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using ZenvaNex;


namespace VelvoTix
{
    public partial class ZenvaNexMultipleGeneratorMgd : SweptPathMultipleGeneratorBase
    {
        private List<ZenvaNexGeneratorMgd> m_generators;

        /// <summary>
        /// close becomes true only once both setup steps are done. If either step throws, the
        /// finally block disposes the base so the native object is still released.
        /// </summary>
        public unsafe ZenvaNexMultipleGeneratorMgd(ZenvaNex.ZenvaNexMultipleGenerator* pUnmanaged, bool autoDelete) : base(pUnmanaged)
        {
            bool close = false;
            try
            {
                AutoDelete = autoDelete;
                m_generators = new List<ZenvaNexGeneratorMgd>();
                close = true;
            }
            finally
            {
                if (!close)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// A generator that already has a Parent is refused, so one generator cannot be added twice
        /// or to two owners. The native add comes before the managed add, so a native failure
        /// leaves the managed list unchanged.
        /// </summary>
        public unsafe bool addGenerator(ZenvaNexGeneratorMgd pGenerator)
        {
            if (pGenerator.Parent != null)
            {
                GC.KeepAlive(this);
                return false;
            }

            if (!UnmanagedObject->addGenerator(pGenerator.UnmanagedObject))
            {
                GC.KeepAlive(this);
                return false;
            }

            m_generators.Add(pGenerator);
            pGenerator.Parent = this;

            return true;
        }

        

        public ZenvaNexGeneratorMgd generatorAt(uint index)
        {
            if (index >= m_generators.Count)
            {
                GC.KeepAlive(this);
                return null;
            }

            var value = m_generators[(int)index];

            GC.KeepAlive(this);
            return value;
        }

        
        /// <summary>
        /// An index past the end falls back to addGenerator. An index equal to Count goes through
        /// the native insert. Example: with three generators, index 5 appends through addGenerator,
        /// while index 3 inserts at position 3.
        /// </summary>
        public unsafe bool insertGeneratorAt(uint index, ZenvaNexGeneratorMgd pGenerator)
        {
            if (index > m_generators.Count)
            {
                GC.KeepAlive(this);
                return addGenerator(pGenerator);
            }
            
            if (pGenerator.Parent != null)
            {
                GC.KeepAlive(this);
                return false;
            }

            if (!UnmanagedObject->insertGeneratorAt(index, pGenerator.UnmanagedObject))
            {
                GC.KeepAlive(this);
                return false;
            }

            m_generators.Insert((int)index, pGenerator);
            pGenerator.Parent = this;

            return true;
        }
        
        /// <summary>
        /// The bounds check comes first, so an out-of-range index never reaches the native side.
        /// The managed entry is removed only after the native removal succeeds.
        /// </summary>
        public unsafe bool removeGeneratorAt(uint index)
        {
            if (index >= m_generators.Count)
            {
                GC.KeepAlive(this);
                return false;
            }

            if (!UnmanagedObject->removeGeneratorAt(index))
            {
                GC.KeepAlive(this);
                return false;
            }

            m_generators.RemoveAt((int)index);

            GC.KeepAlive(this);
            return true;
        }
        /// <summary>
        /// Both the native and managed collections are cleared; the Parent values on the cleared
        /// generators are not changed.
        /// </summary>
        public unsafe void clearGenerators()
        {
            UnmanagedObject->clearGenerators();

            m_generators.Clear();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The count comes from the managed list; the uint cast cannot lose a sign because Count is
        /// never negative.
        /// </summary>
        public uint generatorsCount()
        {
            int value = m_generators.Count;

            GC.KeepAlive(this);
            return (uint)value;
        }
        /// <summary>
        /// Unlike generatorsCount, this count is asked from the native object.
        /// </summary>
        public unsafe uint dynamicVehiclesCount()
        {
            uint value = (uint)UnmanagedObject->dynamicVehiclesCount();

            GC.KeepAlive(this);
            return value;
        }
        public override ZenvaNexMultipleGeneratorMgd clone()
        {
            return null;
        }

        private void cleanup()
        {

        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
                try
                {
                    cleanup();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }
}
