/*
 * Keeps an object created from this instance in Intern, reusing it only while the caller's owner
 * matches Owner; otherwise it notifies the static Invalidate hook and rebuilds. The createfunc
 * must set Owner to the requested owner.
 */
using System;

namespace BriveVik.Drawing
{
    public class CachedObject : IDisposable
    {
        private bool Caching = true;
        private bool Autodispose = true;
        public object Intern, Owner;
        public static InvalidateFunc Invalidate { get; set; }

        public delegate object CreateObjectFromThis(CachedObject obj);
        public delegate void InvalidateFunc(CachedObject obj);
        protected CachedObject(bool caching = true)
        {
            Caching = caching;
        }

        public void Changed()
        {
            Invalidate?.Invoke(this);
        }

        public object GetCached(CreateObjectFromThis createfunc, object owner, bool autodispose)
        {
            // A disabled cache or a different owner causes Changed to be called and the stored
            // object to be dropped.
            if (!Caching || (Intern != null && Owner != owner))
            {
                Changed();
                Intern = null;
            }
            if (Intern != null)
            {
                return Intern;
            }
            Intern = createfunc(this);
            // Once any caller passes false, Autodispose stays false, and Dispose stops notifying.
            if (Autodispose && !autodispose)
            {
                Autodispose = false;
            }
            if (Owner != owner)
            {
                throw new Exception("createfunc setzt owner nicht!");
            }
            return Intern;
        }

        public virtual void Dispose()
        {
            if (Autodispose)
            {
                Changed();
            }
        }

        protected void ResetCache()
        {
            Intern = null;
            // Owner is kept when it points at this object itself.
            if (Owner != this)
            {
                Owner = null;
            }
        }
    }
}
