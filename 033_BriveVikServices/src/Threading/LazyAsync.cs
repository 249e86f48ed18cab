/*
 * Runs an async factory until it finishes once and caches that outcome, value or failure, for all
 * later callers. A check without locking returns a stored result directly. Otherwise a one-slot
 * semaphore lets one caller run the factory while others wait and then check again. LazyAsync<T>
 * is the form without arguments and passes null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Services.Threading
{
    public class LazyAsync<T> : LazyAsync<string, T>
        where T : class
    {
        public LazyAsync(Func<string, Task<T>> valueFactory)
            : base(valueFactory)
        {
        }

        public async Task<T> GetValueAsync()
        {
            var t = await GetValueAsync(null).ConfigureAwait(false);
            return t;
        }
    }

    public class LazyAsync<P, T>
        where T : class
    {
        private readonly Func<P, Task<T>> _ValueFactory;
        private volatile T _Value;
        private volatile Exception _Exception;
        /// <summary>
        /// A separate flag is needed because the factory may return null, which _Value alone cannot
        /// tell apart from not yet created.
        /// </summary>
        private volatile bool _ValueCreated;
        private readonly SemaphoreSlim _Semaphore = new(1);

        /// <summary>
        /// True, if <see cref="GetValueAsync(P)"/> should re-throw <see cref="Exception"/> if the method fails.
        /// </summary>
        public bool RethrowException { get; set; } = true;

        /// <summary>
        /// Initializes a new <see cref="LazyAsync{T}"/> instance.
        /// </summary>
        /// <param name="valueFactory">The factory action.</param>
        public LazyAsync(Func<P, Task<T>> valueFactory)
        {
            _ValueFactory = valueFactory;
            _ValueCreated = false;
        }

        public Exception Exception => _Exception;

        public async Task<T> GetValueAsync(P args)
        {
            if (_ValueCreated)
            {
                return _Value;
            }

            if (_Exception != null)
            {
                if (!RethrowException)
                {
                    return null;
                }

                throw _Exception;
            }

            await _Semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_ValueCreated)
                {
                    return _Value;
                }

                if (_Exception != null)
                {
                    if (!RethrowException)
                    {
                        return null;
                    }

                    throw _Exception;
                }

                try
                {
                    // Only the first successful or failing caller's args reach the factory; later
                    // args are ignored.
                    T v = await _ValueFactory(args).ConfigureAwait(false);
                    _Value = v;
                    // _Value is written before the flag, so a caller that sees the flag set on the
                    // fast path also sees the value.
                    _ValueCreated = true;
                    return _Value;
                }
                catch (Exception ex)
                {
                    // The failure is stored and never retried. This caller always gets the
                    // exception, while later callers get it again or null, depending on
                    // RethrowException.
                    _Exception = ex;
                    throw;
                }
            }
            finally
            {
                _Semaphore.Release();
            }
        }
    }
}
