using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;


namespace BriveVik.Common
{
    static class DeferrerHelper
    {

        public static string CreateActionKey(Action action)
        {
            // Builds a key from the target's type, the method and the target's hash, so the same
            // method on the same target instance yields the same key. Static delegates get the
            // method's declaring type and 0.
            var key = string.Format("{0}.{1}.{2}", action.Target == null ? action.Method.DeclaringType : action.Target.GetType(), action.Method, action.Target == null ? 0 : action.Target.GetHashCode());
            return key;
        }

        public static string CreateActionKey(Func<Task> func)
        {
            var key = string.Format("{0}.{1}.{2}", func.Target == null ? func.Method.DeclaringType : func.Target.GetType(), func.Method, func.Target == null ? 0 : func.Target.GetHashCode());
            return key;
        }

        public static bool Suspended 
        { 
            get { return _Suspend > 0; } 
        }
       
        public static void BeginSuspendActions()
        {
            Interlocked.Increment(ref _Suspend);
        }

        public static void EndSuspendActions()
        {            
            Interlocked.Decrement(ref _Suspend);

            // Clamps the counter so that an unbalanced End does not leave it negative. This check
            // is not atomic together with the decrement.
            if (_Suspend < 0)
                _Suspend = 0;
        }

        private static volatile int _Suspend;
    }
}
