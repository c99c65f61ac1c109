using System;
using ZenvaNex;

namespace VelvoTix
{
    /// <summary>
    /// Base managed class holding information about clash operations.
    /// Clash operations are performed between two elements of the file, and can
    /// perform nroamal union or boolean substraction on the points returned.
    /// @see EClashOp::eUnion, EClashOp::eSubstraction
    /// </summary>
    public unsafe class ZenvaNexClashOperationMgd : NativeObjectBase
    {
        /// <summary>
        /// Constructor that takes a pointer to the unmanaged object that this class
        /// wraps. It is called from either derived managed classes, when the constructor
        /// of the unmanaged class is called.
        /// </summary>
        /// <param name="unmanagedObject">
        /// A managed wrapper class will always try to wrap an unmanaged class pointer, that
        /// was created maing new and assigning the pointer returned into this parameter.
        /// </param>
        protected ZenvaNexClashOperationMgd(ZenvaNex.ZenvaNexClashOperation* unmanagedObject)
            : base(unmanagedObject)
        {

        }

        /// <summary>
        /// Retrieve the clash operation type stored by this managed object.
        /// </summary>
        /// <returns>
        /// @see EClashOp::eUnion, EClashOp::eSubstraction
        /// </returns>
        /// @see ZenvaNex::ZenvaNexClashOperation::clashOperation
        public EClashOp clashOperation()
        {
            // The cast relies on the managed and unmanaged EClashOp enums having the same numeric
            // values.
            ZenvaNex.EClashOp ret = Module1.ZenvaNexClashOperation_clashOperation(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return (EClashOp)ret;
        }

        /// <summary>
        /// Get the source of this clash operation, whether it's a baseline, an axle, etc.
        /// </summary>
        /// <returns>Returns the @EClashOpSource of this clash operation.</returns>
        /// @see ZenvaNex::ZenvaNexClashOperation::clashSource
        public EClashOpSource clashSource()
        {
            ZenvaNex.EClashOpSource ret = Module1.ZenvaNexClashOperation_clashSource(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return (EClashOpSource)ret;
        }

        /// <summary>
        /// Retrieves the ID of this clash operation.
        /// </summary>
        /// <returns>Returns a ulong value representing this clash operation's ID.</returns>
        /// @see ZenvaNex::ZenvaNexClashOperation::operationId
        public ulong operationId()
        {
            ulong ret = Module1.ZenvaNexClashOperation_operationId(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrives whether this clash operation is enabled or not.
        /// It's is used by various classes to find, among a list of clash operations,
        /// which one is enabled or disabled.
        /// </summary>
        /// <returns>
        /// Returns true if this clash operation is enabled, false if it is disabled.
        /// </returns>
        /// @see ZenvaNex::ZenvaNexClashOperation::isEnabled
        public bool isEnabled()
        {
            bool ret = Module1.ZenvaNexClashOperation_isEnabled(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Creates a deep copy of this clash operation.
        /// </summary>
        /// <returns>Returns a deep copy of this clash operation.</returns>
        public override ZenvaNexClashOperationMgd clone()
        {
            // This base class returns null. Only derived classes that override clone produce a
            // copy.
            return null;
        }

        /// <summary>
        /// Sets the clash operation type.
        /// </summary>
        /// <param name="operation">
        /// The new clash operation. @see EClashOp::eUnion, EClashOp::eSubstraction.
        /// </param>
        /// <returns>
        /// Returns true when change was successful, false otherwise.
        /// </returns>
        /// @see ZenvaNex::ZenvaNexClashOperation::setClashOperation
        protected bool setClashOperation(EClashOp operation)
        {
            // Protected, so only derived clash operations can change the operation type. The
            // engine may refuse the change and return false.
            bool ret = Module1.ZenvaNexClashOperation_setClashOperation(UnmanagedObject, (ZenvaNex.EClashOp)operation);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }
    }
}
