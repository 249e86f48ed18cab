/*
 * Provides exception types that describe a failed C++ module load, a process-wide object that runs
 * registered EventHandlers when the application domain unloads or the process exits, and
 * fixed-size opaque value types. Handlers are added to a Stack under a static lock and run under
 * the same lock, so the last one registered runs first. The exception types carry their extra
 * nested exception through serialization and show it in ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;

namespace e
{
    /// <summary>
    /// Serializable base type; the protected constructor is what the formatter uses to rebuild the
    /// exception from SerializationInfo.
    /// </summary>
    [Serializable]

    internal class ModuleLoadException : Exception

    {
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)

        : base(info, context)

        {
        }

        /// <summary>
        /// Fixed message text describing a failure that followed the primary load failure.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        public ModuleLoadException(string message, Exception innerException)

        : base(message, innerException)

        {
        }

        public ModuleLoadException(string message)

        : base(message)

        {
        }
    }

    [Serializable]

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException

    {
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)

        : base(info, context)

        {
            // Reads the value GetObjectData stored under "NestedException"; the key must match on
            // both sides or deserialization fails.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));

            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)

        : base(message, innerException)

        {
            NestedException = nestedException;
        }

        private Exception nestedException;

        public Exception NestedException
        {
            get
            {
                return nestedException;
            }
            set
            {
                nestedException = value;
            }
        }

        /// <summary>
        /// Placeholders are {0} the exception type, {1} the message, {2} the inner (primary)
        /// exception text and {3} the nested exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        public override string ToString()
        {
            string inner, nested;

            // A missing inner or nested exception becomes an empty string, so the start and end
            // markers are still printed. For example, with message "m", no inner exception and
            // nested exception N, the primary block is empty and the nested block holds
            // N.ToString().
            if (InnerException != null) inner = InnerException.ToString();
            else inner = string.Empty;

            if (NestedException != null) nested = NestedException.ToString();
            else nested = string.Empty;

            string text = string.Format(formatString, GetType(), Message ?? string.Empty, inner ?? string.Empty, nested ?? string.Empty);
            GC.KeepAlive(this);

            return text;
        }

        [SecurityCritical]

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Exception nested;
            base.GetObjectData(info, context);
            // The base data is written first, then the nested exception under the key the
            // deserialization constructor reads, declared as type Exception.
            info.AddValue("NestedException", nested = this.NestedException, typeof(Exception));
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Singleton that runs the registered handlers when the application domain unloads or the process exits.
    /// </summary>

    internal class ModuleUninitializer : Stack

    {
        /// <summary>
        /// Registers a handler to run at unload or exit; concurrent callers are serialized by the
        /// static lock.
        /// </summary>
        [SecuritySafeCritical]

        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the following try block as a constrained execution region, so its finally
            // block, which releases the lock, is prepared in advance.
            RuntimeHelpers.PrepareConstrainedRegions();

            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Passing lockTaken by ref sets it only once the lock is actually held, so the
                // finally block calls Exit only after a successful Enter.
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                // Prepares the handler's target ahead of time so it can run during unload or exit
                // without needing JIT compilation at that point.
                RuntimeHelpers.PrepareDelegate(handler);
                // Stack order makes later registrations run first.
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }

        /// <summary>
        /// One static lock guards both registration and execution, so a handler cannot be added
        /// while the stack is being run.
        /// </summary>
        private static object @lock = new object();

        internal static ModuleUninitializer _ModuleUninitializer = default(ModuleUninitializer);

        [SecurityCritical]

        static ModuleUninitializer()

        {
            // The single instance is created by the static constructor; its private constructor
            // subscribes it to the domain events.
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]

        private ModuleUninitializer()

        {
            // The same delegate is attached to both DomainUnload and ProcessExit.
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [PrePrepareMethod]
        [SecurityCritical]

        private void SingletonDomainUnload(object source, EventArgs arguments)

        {
            bool lockTaken = false;

            RuntimeHelpers.PrepareConstrainedRegions();

            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);

                // A Stack enumerates from the top, so if A is registered and then B, B runs before
                // A. Handlers stay on the stack after running. If one handler throws, the rest are
                // skipped and the lock is still released by the finally block.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }
    }
}

/// <summary>
/// The StructLayout Size sets the type to exactly this many bytes; the single private long field
/// sets 8-byte alignment and keeps the contents opaque to managed code. UnsafeValueType marks the
/// struct as a buffer that gets overrun checks.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock32

{
    private long value;
}

/// <summary>
/// Same pattern as the 32-byte block; only the byte count in Size differs.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock35

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock36

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock37

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock39

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock43

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock44

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 45)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock45

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock47

{
    private long value;
}

/// <summary>
/// Same opaque block pattern with a larger size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock60

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 62)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock62

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 66)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock66

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 67)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock67

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 68)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock68

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 74)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock74

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 82)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock82

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 85)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock85

{
    private long value;
}

[StructLayout(LayoutKind.Sequential, Size = 88)]
[UnsafeValueType]
[NativeCppClass]

internal struct NativeBlock88

{
    private long value;
}

/// <summary>
/// This block uses an int field, which gives 4-byte alignment, and it is not marked
/// UnsafeValueType.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]

internal struct NativeBlock28

{
    private int value;
}

/// <summary>
/// Same 4-byte-aligned pattern as NativeBlock28 with a 20-byte size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]

internal struct NativeBlock20

{
    private int value;
}
