/*
 * Declares the async error-handling helpers as an interface, so callers can depend on it rather
 * than on BasicExecutionStrategies. The optional predicate and default parameters are repeated
 * here. In C#, a call site takes optional-parameter defaults from the static type of the receiver,
 * so calls made through this interface use these declarations.
 */
using System;
using System.Threading.Tasks;
using Core;

namespace Infra.Communication.Strategy
{
    /// <summary>
    /// The contract implemented by BasicExecutionStrategies.
    /// </summary>
    public interface IBasicExecutionStrategies
    {
        Task<T> ReturnOnRecoverableException<T>(Func<Task<T>> funcOfTask, T value);
        Task<T> ReturnOnException<TException, T>(Func<Task<T>> funcOfTask, T value, Func<TException, bool> predicate = null) where TException : Exception;
        Task<T> ReturnOnException<T>(Func<Task<T>> funcOfTask, T value, Func<AppException, bool> predicate = null);

        /// <summary>
        /// Takes a synchronous Action for recovery, unlike the generic overload, which takes a
        /// Func&lt;Task&gt; that is awaited.
        /// </summary>
        Task ExecuteOnRecoverableException(Func<Task> funcOfTask, Action action);
        Task<T> ExecuteOnRecoverableException<T>(Func<Task<T>> funcOfTask, Func<Task> onException, T defVal = default(T));
        Task IgnoreCancellation(Func<Task> action);
        /// <summary>
        /// Returns defVal on TException unless the filter says no, in which case it rethrows.
        /// </summary>
        Task<T> IgnoreException<TException, T>(Func<Task<T>> action, T defVal, Func<TException, bool> func = null) where TException : Exception;
        /// <summary>
        /// Returns nothing when an exception is swallowed, so callers cannot tell whether the
        /// action completed.
        /// </summary>
        Task IgnoreException<TException>(Func<Task> action, Func<TException, bool> func = null) where TException : Exception;

        Task ExecuteOnException<TException>(Func<Task> action, Func<Task> toDoOnException, Func<TException, bool> predicate = null) where TException : Exception;
        Task<T> ExecuteOnException<TException, T>(Func<Task<T>> action, Func<Task> toDoOnException, Func<TException, bool> predicate = null, T defaultVal = default(T)) where TException : Exception;
        /// <summary>
        /// Differs from the previous overload only in that the handler receives the caught
        /// exception.
        /// </summary>
        Task<T> ExecuteOnException<TException, T>(Func<Task<T>> action, Func<TException, Task> toDoOnException, Func<TException, bool> predicate = null, T defaultVal = default(T)) where TException : Exception;
    }
}
