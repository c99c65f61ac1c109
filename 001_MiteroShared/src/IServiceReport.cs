/*
 * Describes a result object that carries a model, an exception or error text, a failure flag and
 * info or warning messages, and that can be cloned. The methods that change it return
 * IServiceReport, so calls can be chained.
 */
using System;

namespace Mitero.Shared
{
    public interface IServiceReport
    {
        object Model { get; set; }
        string ErrorMessage { get; }
        bool IsFailed { get; }
        Exception Ex { get; set; }
        IServiceReport Failed(Exception ex);
        IServiceReport Failed(string message);
        IServiceReport Reset();
        IServiceReport AddWarning(object message);
        IServiceReport AddSuccess(object message);
        IServiceReport AddMessage(object message);
        string InfoMessage { get; }
        string WarningMessage { get; }
        IServiceReport Clone();
    }

    /// <summary>
    /// A report whose model has the given type.
    /// </summary>
    public interface IServiceReport<T> : IServiceReport
    {
        /// <summary>
        /// Hides the base object-typed Model, so an implementer supplies both, and callers holding
        /// only IServiceReport get the untyped one.
        /// </summary>
        new T Model { get; set; }
    }
}
