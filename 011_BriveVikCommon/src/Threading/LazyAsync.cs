/*
 * Computes a value once per instance with an asynchronous factory, then caches either the result
 * or the first exception for every later caller. A check of the volatile fields without locking
 * returns an outcome that is already cached. Otherwise callers queue on a one-slot semaphore: the
 * first one in runs the factory, and the rest check again after it finishes. Only the call that
 * runs the factory uses its argument. LazyAsync<T> fixes the argument type to string and passes
 * null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Common.Threading
{
    public class LazyAsync<P, T> where T : class
    {
        private readonly Func<P, Task<T>> _ValueFactory;

        private volatile T _Value;

        private volatile Exception _Exception;

        public bool RethrowException { get; set; } = true;

        private volatile bool _ValueCreated;

        private readonly SemaphoreSlim _Semaphore = new SemaphoreSlim(1);

        public LazyAsync(Func<P, Task<T>> valueFactory)
        {
            _ValueFactory = valueFactory;
            _ValueCreated = false;
        }

        public Exception Exception
        {
            get
            {
                return _Exception;
            }
        }

        /// <summary>
        /// A failed factory is never retried. The failing caller gets the original exception, and
        /// later callers get the cached one, or null when RethrowException is false. A null result
        /// from the factory is cached as the value.
        /// </summary>
        public async Task<T> GetValueAsync(P args)
        {
            if (_ValueCreated)
            {
                return _Value;
            }

            if (_Exception != null)
            {
                if (RethrowException)
                {
                    throw _Exception;
                }

                return null;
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
                    if (RethrowException)
                    {
                        throw _Exception;
                    }

                    return null;
                }

                try
                {
                    _Value = await _ValueFactory(args).ConfigureAwait(false);
                    // This flag is set after _Value, so a reader that sees it true on the unlocked
                    // path also sees the stored value.
                    _ValueCreated = true;

                    return _Value;
                }
                catch (Exception ex)
                {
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

    public class LazyAsync<T> : LazyAsync<string, T> where T : class
    {
        public LazyAsync(Func<string, Task<T>> valueFactory)
            : base(valueFactory)
        {
        }

        public async Task<T> GetValueAsync()
        {
            return await GetValueAsync(null).ConfigureAwait(false);
        }
    }
}
