/*
 * Wraps an asynchronous delegate so that a chosen exception type is caught, logged at error level
 * and turned into a fallback result or a follow-up action instead of propagating. The ReturnOn
 * methods yield a supplied value, the ExecuteOn methods run a callback and then return a default,
 * and the IgnoreException methods return quietly. AppException is the caught type for the
 * Recoverable variants and for the single-type-argument ReturnOnException; the others take the
 * type as a parameter. Where a predicate is accepted, null means always handle, and false rethrows
 * the original exception with `throw;`, keeping its stack. The only state is the shared static
 * logger.
 */
using System;
using System.Threading.Tasks;
using Core;
using XLog;

namespace Infra.Communication.Strategy
{
    public class BasicExecutionStrategies : IBasicExecutionStrategies
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("BasicExecutionStrategies");
        #region No server errors
        /// <summary>
        /// Only AppException is caught; any other exception type from the delegate propagates
        /// unchanged.
        /// </summary>
        public async Task<T> ReturnOnRecoverableException<T>(Func<Task<T>> funcOfTask, T value)
        {
            try
            {
                return await funcOfTask.Invoke();
            }
            catch (AppException ex)
            {
                LogException(ex);
                return value;
            }
        }

        /// <summary>
        /// Catches TException and hands it to the predicate. Other exception types always
        /// propagate.
        /// </summary>
        public async Task<T> ReturnOnException<TException, T>(Func<Task<T>> funcOfTask, T value, Func<TException, bool> predicate = null) where TException : Exception
        {
            try
            {
                return await funcOfTask.Invoke();
            }
            catch (TException ex)
            {
                // Logging happens before the predicate runs, so a rejected exception is logged
                // here and still rethrown to the caller.
                LogException(ex);
                if (predicate == null || predicate(ex))
                {
                    return value;
                }
                throw;
            }
        }

        /// <summary>
        /// Same as the generic overload but with AppException fixed as the caught type; a call that
        /// supplies only T resolves to this overload.
        /// </summary>
        public async Task<T> ReturnOnException<T>(Func<Task<T>> funcOfTask, T value, Func<AppException, bool> predicate = null)
        {
            try
            {
                return await funcOfTask.Invoke();
            }
            catch (AppException ex)
            {
                LogException(ex);
                if (predicate == null || predicate(ex))
                {
                    return value;
                }
                throw;
            }
        }

        /// <summary>
        /// The recovery action runs synchronously after logging; if it throws, that exception
        /// replaces the original one.
        /// </summary>
        public async Task ExecuteOnRecoverableException(Func<Task> funcOfTask, Action action)
        {
            try
            {
                await funcOfTask.Invoke();
            }
            catch (AppException ex)
            {
                LogException(ex);
                action.Invoke();
            }
        }

        public async Task<T> ExecuteOnRecoverableException<T>(Func<Task<T>> funcOfTask, Func<Task> onException, T defVal = default(T))
        {
            try
            {
                return await funcOfTask.Invoke();
            }
            catch (AppException ex)
            {
                LogException(ex);
                // The callback is awaited before defVal is returned, so the caller receives the
                // fallback only after the recovery work finishes.
                await onException.Invoke();
                return defVal;
            }
        }

        public async Task<T> ExecuteOnRecoverableException<T>(Func<Task<T>> funcOfTask, Action<AppException> onException, T defVal = default(T))
        {
            try
            {
                return await funcOfTask.Invoke();
            }
            catch (AppException ex)
            {
                LogException(ex);
                onException.Invoke(ex);
                return defVal;
            }
        }

        /// <summary>
        /// The OperationCanceledException catch also covers TaskCanceledException, which derives
        /// from it.
        /// </summary>
        public Task IgnoreCancellation(Func<Task> action)
        {
            return IgnoreException<OperationCanceledException>(action);
        }

        public async Task IgnoreException<TException>(Func<Task> action, Func<TException, bool> func = null) where TException : Exception
        {
            try
            {
                await action.Invoke();
            }
            catch (TException ex)
            {
                // Unlike the ReturnOn and ExecuteOn methods, logging happens only when the filter
                // accepts, so an exception the filter rejects is rethrown without an entry from
                // this class.
                if (func == null || func(ex))
                {
                    LogException(ex);
                    return;
                }
                throw;
            }
        }

        /// <summary>
        /// Like the overload without a result: with a null filter every TException is swallowed,
        /// logged and defVal returned. A filter that returns false rethrows the exception.
        /// </summary>
        public async Task<T> IgnoreException<TException, T>(Func<Task<T>> action, T defVal, Func<TException, bool> func = null) where TException : Exception
        {
            try
            {
                return await action.Invoke();
            }
            catch (TException ex)
            {
                if (func == null || func(ex))
                {
                    LogException(ex);
                    return defVal;
                }
                throw;
            }
        }

        #endregion

        public async Task ExecuteOnException<TException>(Func<Task> action, Func<Task> toDoOnException, Func<TException, bool> predicate = null) where TException : Exception
        {
            try
            {
                await action.Invoke();
            }
            catch (TException ex)
            {
                LogException(ex);
                if (predicate == null || predicate(ex))
                {
                    await toDoOnException.Invoke();
                    return;
                }
                throw;
            }
        }

        public async Task<T> ExecuteOnException<TException, T>(Func<Task<T>> action, Func<Task> toDoOnException, Func<TException, bool> predicate = null, T defaultVal = default(T)) where TException : Exception
        {
            try
            {
                return await action.Invoke();
            }
            catch (TException ex)
            {
                LogException(ex);
                if (predicate == null || predicate(ex))
                {
                    await toDoOnException.Invoke();
                    return defaultVal;
                }
                throw;
            }
        }

        /// <summary>
        /// The handler receives the caught exception, so it can inspect it before the default is
        /// returned.
        /// </summary>
        public async Task<T> ExecuteOnException<TException, T>(Func<Task<T>> action, Func<TException, Task> toDoOnException, Func<TException, bool> predicate = null, T defaultVal = default(T)) where TException : Exception
        {
            try
            {
                return await action.Invoke();
            }
            catch (TException ex)
            {
                LogException(ex);
                if (predicate == null || predicate(ex))
                {
                    await toDoOnException.Invoke(ex);
                    return defaultVal;
                }
                throw;
            }
        }

        private static void LogException(Exception e)
        {
            // The exception's type name becomes the log message, with the full exception passed
            // alongside it.
            Log.Error(e.GetType().Name, e);
        }
    }
}
