/*
 * Wraps native engine records behind the managed template, template-layer, enumerator and
 * free-object classes, and frees them again. Each wrapper holds a pointer to a native record. When
 * it releases that record, it detaches the record's m_handle through NativeObjects before
 * Module1.delete frees the memory, and it clears its pointer. Free-object wrappers are built
 * either around a new engine object or around a clone of an existing one, with the subclass chosen
 * by the object's kind. Exception messages are built from cause codes, or from the engine error's
 * own text, with a file name added when one is known.
 */
using System;
using System.Runtime.InteropServices;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public unsafe partial class MGeoTemplate
    {
        /// <summary>
        /// The geography check runs first, so a null geography throws before any template pointer
        /// is stored.
        /// </summary>
        private void Init(CGeoTemplate* pTemplate, MGeographie pMngGeo)
        {
            InitGeoOnly(pMngGeo);
            SetTemplate(pTemplate, false);
        }

        private void InitGeoOnly(MGeographie pMngGeo)
        {
            if (pMngGeo == null)
            {
                throw new ArgumentNullException("pMngGeo");
            }
            m_disposeLock = new object();
            m_pMgdGeo = pMngGeo;
        }

        internal GeoTemplate Template
        {
            get { return GetCGeoTemplate(true)->Template; }
        }

        /// <summary>Closes the template; a standard template stays with its geography.</summary>
        public virtual void Close()
        {
            // The pointer is cleared even when this wrapper does not own the record, so IsClosed
            // turns true and a second Close finds null and does nothing.
            CGeoTemplate* p = m_pTemplate;
            m_pTemplate = null;
            if (p != null && m_bCloseAndDeleteOnDispose)
            {
                GeoTemplate t = p->Template;
                if (t != null)
                {
                    t.Closed = true;
                }
                // The handle is detached before the memory is freed, the same order every release
                // in this file keeps.
                NativeObjects.Detach(&p->m_handle);
                Module1.delete(p, 8ul);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsClosed()
        {
            // The template also counts as closed when its geography is missing or closed, even if
            // the native template still exists.
            return m_pTemplate == null || m_pMgdGeo == null || m_pMgdGeo.IsClosed();
        }
    }

    public unsafe partial class MGeoTemplateEbene
    {
        private void Init(CGeoTemplateEbene* pTemplateEbene, MGeoTemplate pMgdGeoTemplate)
        {
            if (pTemplateEbene == null)
            {
                throw new ArgumentNullException("pTemplateEbene");
            }
            if (pMgdGeoTemplate == null)
            {
                throw new ArgumentNullException("pMgdGeoTemplate");
            }
            m_pTemplateEbene = pTemplateEbene;
            m_pMgdGeoTemplate = pMgdGeoTemplate;
        }

        internal GeoTemplateLayer TemplateLayer
        {
            get { return GetCGeoTemplateEbene(true)->TemplateLayer; }
        }

        public MGeoTemplate GetMyTemplate()
        {
            return m_pMgdGeoTemplate;
        }
    }

    public partial class MGeoEnumerator
    {
        private unsafe void ReleaseUnmanaged()
        {
            CGeoEnumerator* p = m_pGenum;
            if (p != null)
            {
                NativeObjects.Detach(&p->m_handle);
                Module1.delete(p, 0x48);
                m_pGenum = null;
            }
        }
    }

    public unsafe partial class MGeoFreeObject
    {
        private void _Dispose(bool disposeManagedObjectsToo)
        {
            // Only an owned record is deleted, but the pointer is cleared in both cases, so later
            // FreeObject access fails in CheckUnmanaged instead of reaching freed memory.
            CGeoFreeObject* p = m_pFreeObject;
            if (p != null && m_bDeleteFreeObjectInDispose)
            {
                NativeObjects.Detach(&p->m_handle);
                Module1.delete(p, 8ul);
            }
            m_pFreeObject = null;
        }

        internal GeoFreeObject FreeObject
        {
            get
            {
                // CheckUnmanaged runs before the dereference because m_pFreeObject is null after
                // _Dispose.
                CheckUnmanaged();
                return m_pFreeObject->FreeObject;
            }
        }

        /// <summary>A new native free object of the given kind, owned by the wrapper.</summary>
        internal static CGeoFreeObject* NewFreeObject(FreeObjectKind kind)
        {
            return NativeObjects.New<CGeoFreeObject>(new GeoFreeObject { Kind = kind });
        }

        /// <summary>The wrapper of the right type for an engine free object (a copy, owned by the wrapper).</summary>
        internal static MGeoFreeObject FromEngine(GeoFreeObject fo)
        {
            // The clone keeps the wrapper's object apart from fo, so edits through the wrapper do
            // not reach the engine's copy, and OwnsUnmanagedObject lets _Dispose free it.
            CGeoFreeObject* p = NativeObjects.New<CGeoFreeObject>(fo.Clone());
            MGeoFreeObject m;
            switch (fo.Kind)
            {
                case FreeObjectKind.Text:
                    m = new MGeoFreetext(p);
                    break;
                case FreeObjectKind.Symbol:
                    m = new MGeoFreesymbol(p);
                    break;
                // Every kind other than Text and Symbol gets the Stadtsymbol wrapper.
                default:
                    m = new MGeoFreeStadtsymbol(p);
                    break;
            }
            m.OwnsUnmanagedObject = true;
            return m;
        }

        public virtual object Clone()
        {
            // Clone goes through FromEngine, so the copy is a new owned wrapper whose subclass
            // follows the current Kind.
            return FromEngine(FreeObject);
        }
    }

    public unsafe partial class MGeoFreetext
    {
        /// <summary>
        /// The public constructors own the object they create, while the internal ones leave
        /// ownership to their caller, as FromEngine sets it afterwards.
        /// </summary>
        public MGeoFreetext() : base(NewFreeObject(FreeObjectKind.Text))
        {
            OwnsUnmanagedObject = true;
        }

        internal MGeoFreetext(CGeoFreeObject* p) : base(p)
        {
        }
    }

    public unsafe partial class MGeoFreesymbol
    {
        public MGeoFreesymbol() : base(NewFreeObject(FreeObjectKind.Symbol))
        {
            OwnsUnmanagedObject = true;
        }

        internal MGeoFreesymbol(CGeoFreeObject* p) : base(p)
        {
        }
    }

    public unsafe partial class MGeoFreeStadtsymbol
    {
        public MGeoFreeStadtsymbol() : base(NewFreeObject(FreeObjectKind.Stadtsymbol))
        {
            OwnsUnmanagedObject = true;
        }

        internal MGeoFreeStadtsymbol(CGeoFreeObject* p) : base(p)
        {
        }
    }

    public partial class MMelraniaException
    {
        /// <summary>Test aid: raises a MELRANIA exception with the given cause code for a file name.</summary>
        public static void Dbg_RaiseMelraniaException(int cause, string filename)
        {
            // The file name travels as the message of the inner exception.
            throw new MMelraniaException(cause, new Exception(filename));
        }

        /// <summary>Message of a MELRANIA cause code.</summary>
        private static string GetExcMessage(int cause)
        {
            // A code that matches none of the known causes falls through to the generic text with
            // the number appended.
            if (cause == CauseFileNotFound) return "MELRANIA: Datei nicht gefunden";
            if (cause == AccessDenied) return "MELRANIA: Zugriff verweigert";
            if (cause == NotLicensed) return "MELRANIA: Karte nicht lizenziert";
            if (cause == FileAlreadyOpen) return "MELRANIA: Datei bereits geöffnet";
            if (cause == BadPath) return "MELRANIA: Ungültiger Pfad";
            if (cause == Direct2DError) return "MELRANIA: Direct2D-Fehler";
            if (cause == MelraniaFile.CauseUnreadableFormat) return "MELRANIA: Das Dateiformat kann hier nicht gelesen werden";
            return "MELRANIA: Fehler " + cause;
        }

        private static unsafe string GetExcMessage(CMelraniaException* pExc, string pFilename)
        {
            // With no native exception, the message for cause 0 is used. The error's own Message
            // takes precedence over the cause-code text.
            MelraniaError err = pExc == null ? null : pExc->Error;
            string msg = err == null ? GetExcMessage(0) : (err.Message ?? GetExcMessage(err.Cause));
            // An explicit pFilename wins over the error's FileName. For example, with file "a.mel"
            // the result is msg + " (a.mel)", and with an empty or null name it is msg alone.
            string file = pFilename ?? (err == null ? null : err.FileName);
            return string.IsNullOrEmpty(file) ? msg : msg + " (" + file + ")";
        }
    }
}
