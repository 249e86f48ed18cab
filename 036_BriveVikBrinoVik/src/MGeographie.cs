/*
 * Manages a native CGeographie instance behind a disposable wrapper and exposes process-wide
 * drawing settings as static properties backed by Module1. Init creates the native object through
 * the virtual CreateCGeography and clears the progress fields. Instance calls then obtain the
 * pointer through GetCGeographie, which throws once the object is gone or has failed native
 * validation. Static events report geopath and drawing-technology changes, and TryOpen wraps Open
 * to report failure as a bool.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.Drawing.Interop;
    using msclr;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;

    public partial class MGeographie : IDisposable
    {
        private unsafe CGeographie* m_pGeo;
        private unsafe CWrapGeoProgress* m_pWrapProgress;
        /// <summary>
        /// Init sets this to null; GetProgressObject returns whatever is stored here.
        /// </summary>
        protected MGeoProgress m_pProgress;
        protected MGeoTemplate m_pExternTemplate;
        protected MGeoTemplate m_pInternTemplate;
        protected int m_gcAllocatedBytes;
        public static uint NullIndex = uint.MaxValue;
        public static byte MaxRecentGeoPath = 4;
        private object m_disposeLock = new object();
        private static EventHandler m_windowsDrawingTechnologyChanged;

        protected void CheckUnmanaged([MarshalAs(UnmanagedType.U1)] bool bOpenedGeoRequired)
        {
        }

        /// <summary>
        /// A null pointer throws only when exceptionIfInvalid is set; a non-null pointer that fails
        /// the native validity check always throws MMelraniaInvalidUnmanagedObjectException.
        /// </summary>
        private unsafe CGeographie* GetCGeographie([MarshalAs(UnmanagedType.U1)] bool exceptionIfInvalid)
        {
            CGeographie* m_pGeo = this.m_pGeo;
            // With exceptionIfInvalid set, a null pointer is reported as ObjectDisposedException
            // before Module1.arw is ever called. With it cleared, null passes both checks and is
            // returned.
            if ((m_pGeo == null) && exceptionIfInvalid)
            {
                throw new ObjectDisposedException("MGeographie");
            }
            if ((m_pGeo != null) && !Module1.arw(m_pGeo))
            {
                throw new MMelraniaInvalidUnmanagedObjectException("MGeographie");
            }
            GC.KeepAlive(this);
            return this.m_pGeo;
        }

        internal unsafe CGeographie* GetCGeographie()
        {
            // Internal callers always get the throwing variant, so any pointer they receive is
            // non-null.
            return this.GetCGeographie(true);
        }

        protected virtual unsafe void Init()
        {
            // The native object comes from the overridable CreateCGeography, so a subclass can
            // supply its own; a null from it is stored as is.
            this.m_pGeo = this.CreateCGeography();
            this.m_pProgress = null;
            this.m_pWrapProgress = null;
            this.m_gcAllocatedBytes = 0;
        }

        protected virtual unsafe CGeographie* CreateCGeography()
        {
            bool constructionSucceeded = false;
            // If Module1.arx throws, constructionSucceeded stays false and finally frees the raw
            // allocation; a null allocation returns null without construction.
            CGeographie* geographiePtr = (CGeographie*) Module1.@new(0x49c);
            try
            {
                if (geographiePtr != null)
                {
                    CGeographie* constructedGeographiePtr = Module1.arx(geographiePtr);
                    constructionSucceeded = true;
                    return constructedGeographiePtr;
                }
                constructionSucceeded = true;
                return null;
            }
            finally
            {
                if (!constructionSucceeded)
                {
                    Module1.delete(geographiePtr, 0x49c);
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Both branches run OnDispose, so the flag doesn't change how the native state is
            // released.
            if (A_0)
            {
                this.OnDispose();
            }
            else
            {
                this.OnDispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        public static event __Delegate_GeopathChanged GeopathChanged;

        [SpecialName]
        protected static void raise_GeopathChanged()
        {
            // The static event is copied to a local before the null check so a concurrent
            // unsubscribe can't leave a null to invoke.
            __Delegate_GeopathChanged geopathChanged = GeopathChanged;
            if (geopathChanged != null)
            {
                geopathChanged();
            }
        }

        public static event EventHandler WindowsDrawingTechnologyChanged
        {
            // Synchronized static accessors lock on the type, serializing subscriptions from
            // different threads.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_windowsDrawingTechnologyChanged = (EventHandler) Delegate.Combine(m_windowsDrawingTechnologyChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_windowsDrawingTechnologyChanged = (EventHandler) Delegate.Remove(m_windowsDrawingTechnologyChanged, value);
            }
        }

        [SpecialName]
        protected static void raise_WindowsDrawingTechnologyChanged(object value0, EventArgs value1)
        {
            EventHandler windowsDrawingTechnologyChangedEvent = m_windowsDrawingTechnologyChanged;
            if (windowsDrawingTechnologyChangedEvent != null)
            {
                windowsDrawingTechnologyChangedEvent(value0, value1);
            }
        }

        public static WindowsDrawingTechnologies WindowsDrawingTechnology
        {
            get
            {
                // Any native value other than GdiPlus, Direct2D or Gdi, including Native, maps to
                // Native.
                switch (Module1._GetGeoDrawingImplTex())
                {
                    case GeoDrawingTex.GeoDrawingTex_GdiPlus:
                        return WindowsDrawingTechnologies.GdiPlus;

                    case GeoDrawingTex.GeoDrawingTex_Direct2D:
                        return WindowsDrawingTechnologies.Direct2D;

                    case GeoDrawingTex.GeoDrawingTex_Gdi:
                        return WindowsDrawingTechnologies.Gdi;
                }
                return WindowsDrawingTechnologies.Native;
            }
            set
            {
                GeoDrawingTex requestedTex;
                switch (value)
                {
                    case WindowsDrawingTechnologies.Native:
                        requestedTex = GeoDrawingTex.GeoDrawingTex_Native;
                        break;

                    case WindowsDrawingTechnologies.GdiPlus:
                        requestedTex = GeoDrawingTex.GeoDrawingTex_GdiPlus;
                        break;

                    case WindowsDrawingTechnologies.Gdi:
                        requestedTex = GeoDrawingTex.GeoDrawingTex_Gdi;
                        break;

                    case WindowsDrawingTechnologies.Direct2D:
                        requestedTex = GeoDrawingTex.GeoDrawingTex_Direct2D;
                        break;

                    default:
                        // An undefined enum value throws before the native setting is touched.
                        throw new ArgumentException();
                }
                // The old setting is compared before it's overwritten, so the event fires only
                // when the technology actually changes; assigning the current value is silent.
                bool technologyChanged = Module1._GetGeoDrawingImplTex() != requestedTex;
                Module1._SetGeoDrawingImplTex(requestedTex);
                try
                {
                    // Handler exceptions are caught and discarded, so a failing subscriber can't
                    // make the setter throw after the switch has already happened.
                    if (technologyChanged)
                    {
                        raise_WindowsDrawingTechnologyChanged(null, EventArgs.Empty);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static BoundTextDrawModes BoundTextDrawMode
        {
            get
            {
                // The direct cast requires BoundTextDrawModes and
                // CGeographie.BOUND_TEXT_DRAW_MODES to share numeric values.
                return (BoundTextDrawModes) Module1.ark();
            }
            set
            {
                Module1.arj((CGeographie.BOUND_TEXT_DRAW_MODES) value);
            }
        }

        public static bool AdaptColors
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }

        public static FontQualityEnum FontQuality
        {
            get
            {
                // The setting lives in a static byte in Module1, so all instances share it and
                // only byte-sized enum values round-trip.
                return (FontQualityEnum) Module1.s_fontQuality;
            }
            set
            {
                Module1.s_fontQuality = (byte) value;
            }
        }

        public unsafe ConversionRights GetConversionRights()
        {
            // GetCGeographie(true) throws ObjectDisposedException once the native object is gone.
            // The result is cast straight to ConversionRights, so both enums must match
            // numerically.
            CGeographie.Conversion_Rights rights = Module1.aqg(this.GetCGeographie(true));
            GC.KeepAlive(this);
            return (ConversionRights) rights;
        }

        public virtual MGeographie GetAttachedGeo()
        {
            // The base returns null; because the method is virtual, subclasses can return an
            // attached geo.
            return null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        [Description("Öffnet eine Melrania-Datei im gewählten Modus und liefert einen bool, ob dies geklappt hat. Es werden keine Exceptions geworfen.")]
        public bool TryOpen(string lpszFileName, OpenFlags OpenFlags, ushort wFeinsteEbene, string lpszTemplate, string lpszLicenseKey, string lpszProjectionSettings)
        {
            // Only MMelraniaException is turned into false; any other exception from Open still
            // propagates, despite the description.
            try
            {
                this.Open(lpszFileName, OpenFlags, wFeinsteEbene, lpszTemplate, lpszLicenseKey, lpszProjectionSettings);
            }
            catch (MMelraniaException)
            {
                return false;
            }
            // This is true only when Open returned without throwing.
            return true;
        }

        public MGeoProgress GetProgressObject()
        {
            return this.m_pProgress;
        }

        /// <summary>
        /// GeopathChanged handlers take no arguments, so subscribers learn only that a change
        /// happened.
        /// </summary>
        public delegate void __Delegate_GeopathChanged();
    }
}
