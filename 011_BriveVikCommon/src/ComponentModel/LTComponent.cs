/*
 * Base component with a name, a caption and a deleted flag. It reports each change through the
 * Changed event and writes its name and caption as XML attributes. Property setters call their
 * Changing and Changed hooks, then send a category event and a property event through
 * RaiseChanged. RaiseChanged drops events while suspended, after deletion (except the delete-state
 * change) and after disposal. Dispose marks the object disposed, detaches listeners, disposes a
 * disposable wrapper and fires Disposed. Static trace switches control diagnostic output on
 * creation, deletion and disposal.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Common.ComponentModel
{
    [DebuggerDisplay("Caption = {Caption}, Name = {Name}, Type={GetType()}")]
    public class LTComponent : ILTComponent, IXmlSerializable, IDisposable, IAllowDelete, IWrapperObject
    {
        /// <summary>
        /// These switches default to level 0, which is off. The ShouldTrace properties also return
        /// true when the general TraceLevel switch is at Verbose.
        /// </summary>
        private static TraceSwitch _TraceCreation = new TraceSwitch("BriveVik.Common.LTComponent.Create", "LTComponent Create Trace", "0");
        private static TraceSwitch _TraceDispose = new TraceSwitch("BriveVik.Common.LTComponent.Dispose", "LTComponent Finalize Trace", "0");
        private static TraceSwitch _TraceDeleted = new TraceSwitch("BriveVik.Common.LTComponent.Deleted", "LTComponent Deleted Trace", "0");
        /// <summary>
        /// Its level is overwritten from the registry in the static constructor, when that value
        /// can be read.
        /// </summary>
        protected internal static TraceSwitch _TraceDefaultLevel = new TraceSwitch("TraceLevel", "TraceLevel");


        public static readonly Logging.DebugWriterSwitch Debug = new Logging.DebugWriterSwitch();

        /// <summary>
        /// Nesting counter for SuspendChangedEvent and ResumeChangedEvent. Changed is raised only
        /// while it is zero.
        /// </summary>
        protected int m_SuspendChangedEvent = 0;

        /// <summary>
        /// Each instance starts with a fresh GUID string as its name, so two components never share
        /// a default Name.
        /// </summary>
        protected string m_name = Guid.NewGuid().ToString();
        protected string m_caption;
        protected bool m_deleted;
        /// <summary>
        /// Per-instance recursion guard for ToString.
        /// </summary>
        bool m_bInToString = false;
        #region "Constructors"

        /// <summary>Initializes a new instance of the <see cref="LTComponent" /> class.</summary>
        public LTComponent()
        {

        }

        /// <summary>
        /// Any exception while reading the registry is swallowed, so a failure there cannot break
        /// type initialization; the switch then keeps its configured level.
        /// </summary>
        static LTComponent()
        {
            try
            {
                _TraceDefaultLevel.Level = Registry.Registry.DefaultTraceLevel.Value;
            }
            catch
            {
            }
        }
        public static bool ShouldTraceCreation
        {
            get
            {
                return _TraceCreation.TraceInfo || _TraceDefaultLevel.TraceVerbose;
            }
        }

        /// <summary>
        /// Virtual so subclasses can change or suppress the creation trace; it writes the runtime
        /// type name only when ShouldTraceCreation is true.
        /// </summary>
        protected virtual void TraceCreation()
        {
            if (ShouldTraceCreation == true)
            {
                Trace.TraceInformation("LTComponent.Create: {0}", GetType().Name);
            }
        }

        protected virtual void TraceDispose()
        {
            if (ShouldTraceDispose == true)
            {
                Trace.TraceInformation("LTComponent.Dispose: {0}, Caption: {1}, Name: {2}, Deleted: {3}", GetType().Name, m_caption, m_name, m_deleted);
            }
        }

        #endregion

        #region "Changes"

        public event LTComponentChangedEventHandler Changed;

        /// <summary>
        /// Calls nest: two Suspend calls need two Resume calls before Changed fires again. Events
        /// raised while suspended are dropped, not queued.
        /// </summary>
        public void SuspendChangedEvent()
        {
            m_SuspendChangedEvent++;
        }

        /// <summary>
        /// The count is clamped at zero. A surplus Resume would otherwise leave it at -1, and the
        /// next Suspend would only bring it back to 0 without suppressing anything.
        /// </summary>
        public void ResumeChangedEvent()
        {
            m_SuspendChangedEvent--;
            if (m_SuspendChangedEvent < 0)
            {
                m_SuspendChangedEvent = 0;
            }
        }

        /// <summary>
        /// Reports a change to a property owned by another object, with this component as sender.
        /// It passes through the same suspend, deleted and disposed filters.
        /// </summary>
        public void RaiseForeignPropertyChanged(object propertyOwner, string propertyName, object oldValue, object newValue)
        {
            LTComponentForeignPropertyChangedEventArgs r = new LTComponentForeignPropertyChangedEventArgs(propertyOwner, propertyName, oldValue, newValue);
            RaiseChanged(r);

        }

        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue, PropertyChangeFlags flags)
        {
            LTComponentPropertyChangedEventArgs e = new LTComponentPropertyChangedEventArgs(propertyName, oldValue, newValue, flags);

            RaiseChanged(e);
        }


        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
        {
            LTComponentPropertyChangedEventArgs e = new LTComponentPropertyChangedEventArgs(propertyName, oldValue, newValue);

            RaiseChanged(e);
        }

        protected void RaisePropertyChanged(ChangeCategory category, string propertyName, object oldValue, object newValue)
        {
            LTComponentPropertyChangedEventArgs args = new LTComponentPropertyChangedEventArgs(propertyName, oldValue, newValue);
            // |= adds the given category to the default PropertyChanged category.
            args.Category |= category;
            RaiseChanged(args);
        }

        /// <summary>
        /// Public entry points that let other objects make this component raise Changed. They are
        /// virtual so subclasses can intercept them.
        /// </summary>
        public virtual void RaiseChangedExternal(LTComponentChangedEventArgs args)
        {
            RaiseChanged(args);
        }

        public virtual void RaiseChangedExternal(ChangeCategory changeCategory)
        {
            RaiseChanged(changeCategory);
        }


        protected void RaiseChanged(ChangeCategory changeCategory)
        {
            RaiseChanged(new LTComponentChangedEventArgs(changeCategory));
        }

        protected void RaiseChanged(LTComponentChangedEventArgs args)
        {
            RaiseChanged(this, args);
        }

        /// <summary>
        /// Filters run in order: suspension, then deletion, then disposal. Once Deleted is true,
        /// only events whose category is exactly DeleteStateChanged get through. On a disposed
        /// object the event is dropped silently instead of throwing.
        /// </summary>
        protected void RaiseChanged(object sender, LTComponentChangedEventArgs args)
        {
            if (m_SuspendChangedEvent > 0)
            {
                return;
            }

            if (m_deleted && (args.Category != ChangeCategory.DeleteStateChanged))
            {
                return;
            }

            // 432648341 DistinctInspection: Isdisposed könnte true sein!
            if (IsDisposed) return;

            VerifyNotDisposed();

            InternalRaiseChanged(sender, args);
        }

        /// <summary>
        /// Takes a snapshot of the invocation list and calls each handler inside its own try/catch.
        /// An exception in one listener is reported and the remaining listeners still run. Handlers
        /// added or removed during the loop do not affect the current round.
        /// </summary>
        protected virtual void InternalRaiseChanged(object sender, LTComponentChangedEventArgs args)
        {
            if (Changed == null) return;

            var invListeners = Changed.GetInvocationList();
            foreach (LTComponentChangedEventHandler delChanged in invListeners)
            {
                try
                {
                    delChanged(sender, args);
                }
                catch (Exception ex)
                {
                    Logging.TraceHelper.TraceAndReportError("LTComponent.RaiseChanged", ex, true, true);
                }
            }
        }
        #endregion

        #region "Properties"

        protected virtual void OnNameChanging()
        {

        }
        protected virtual void OnNameChanged()
        {

        }
        /// <summary>Gets or sets the name.</summary>
        public virtual string Name
        {
            get { return m_name; }
            // Hooks and events run only when the value really differs by string equality.
            // OnNameChanging still sees the old name and OnNameChanged the new one. Two Changed
            // events follow: a NameChanged category event, then a property event carrying the old
            // and new values.
            set
            {
                bool bChanged = m_name != value;
                var oldValue = m_name;

                if (bChanged)
                {
                    OnNameChanging();
                }

                m_name = value;

                if (bChanged)
                {
                    OnNameChanged();
                    RaiseChanged(ChangeCategory.NameChanged);
                    RaisePropertyChanged("Name", oldValue, m_name);
                }
            }
        }

        protected virtual void OnCaptionChanging()
        {

        }
        protected virtual void OnCaptionChanged()
        {

        }

        /// <summary>
        /// A subclass returns false to store captions exactly as they are assigned.
        /// </summary>
        protected virtual bool ShouldNormalizeCaption
        {
            get { return true; }
        }

        public virtual string Caption
        {
            get
            {
                return m_caption;
            }
            set
            {
                string normalized = ShouldNormalizeCaption
                    ? System.TypeExtensions.NormalizeCaption(value)
                    : value;

                // No change is reported if the current caption equals either the raw or the
                // normalized value. If the stored caption equals the raw text but normalization
                // alters it, the normalized text is still stored, but no hooks or events run.
                bool bChanged = !(m_caption == normalized || m_caption == value);
                var oldValue = m_caption;


                if (bChanged)
                {
                    OnCaptionChanging();
                }

                m_caption = normalized;

                if (bChanged)
                {
                    OnCaptionChanged();
                    RaiseChanged(ChangeCategory.CaptionChanged);
                    RaisePropertyChanged("Caption", oldValue, m_caption);
                }
            }
        }

        /// <summary>
        /// Können Objekte dieses Typs normalerweise gelöscht werden?
        /// </summary>
        public virtual bool CanDelete
        {
            get { return true; }
        }


        public static bool ShouldTraceDeleted
        {
            get { return _TraceDeleted.TraceInfo || _TraceDefaultLevel.TraceVerbose; }
        }

        /// <summary>
        /// Setzen Sie diese Property um ein Objekt zu löschen.
        /// </summary>
        public virtual bool Deleted
        {
            get { return m_deleted; }
            // The flag is stored before any event fires, so listeners already see the new state.
            // When Deleted becomes true, RaiseChanged's deleted filter lets the DeleteStateChanged
            // event through, while the following Deleted property event passes only if its
            // category is exactly DeleteStateChanged. When Deleted becomes false, neither event is
            // filtered for deletion.
            set
            {
                bool bChange = !(m_deleted == value);
                var oldValue = m_deleted;

                m_deleted = value;

                // Traces only the transition from not deleted to deleted, and only when
                // ShouldTraceDeleted is on.
                if (bChange & value)
                {
                    if (ShouldTraceDeleted) Trace.TraceInformation("Delete: {0}, Name: {1}, Caption: {2}", GetType().Name, m_name, m_caption);
                }

                if (bChange)
                {
                    RaiseChanged(ChangeCategory.DeleteStateChanged);
                    RaisePropertyChanged("Deleted", oldValue, m_deleted);
                }
            }
        }

        #endregion

        #region "Textumwandlung"

        /// <summary>
        /// Returns the Caption. If a Caption override calls ToString on the same instance, the
        /// nested call returns the type name instead of recursing without end.
        /// </summary>
        public override string ToString()
        {
            if (m_bInToString)
            {
                return GetType().ToString();
            }
            else
            {
                m_bInToString = true;
                var ret = Caption;
                m_bInToString = false;
                return ret;
            }
        }
        #endregion

        #region "XML-Überladungen"

        /// <summary>
        /// Writes only the Name and Caption attributes, and throws ObjectDisposedException after
        /// disposal. Overrides can add further content.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            VerifyNotDisposed();
            Xml.LTXmlWriterHelper w = new Xml.LTXmlWriterHelper(writer);

            w.WriteAttributeString("Name", Name);
            w.WriteAttributeString("Caption", Caption);
        }


        /// <summary>
        /// No schema is supplied, which the IXmlSerializable contract permits.
        /// </summary>
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Assigns Name and Caption through their setters, so caption normalization and Changed
        /// events apply while reading unless events are suspended. Throws after disposal.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            VerifyNotDisposed();
            Xml.LTXmlReaderHelper r = new Xml.LTXmlReaderHelper(reader);

            Name = r.GetAttribute("Name");
            Caption = r.GetAttribute("Caption");

            r.ReadElements(null);
        }

        #endregion

        #region "IDisposable"

        /// <summary>
        /// Throws ObjectDisposedException, with the Caption as object name, once Dispose or
        /// MarkDisposed has run.
        /// </summary>
        protected void VerifyNotDisposed()
        {
            if (m_Disposed)
            {
                Logging.TraceHelper.Assert();
                throw new ObjectDisposedException(Caption);
            }
        }

        public static bool ShouldTraceDispose
        {
            get { return _TraceDispose.TraceInfo || _TraceDefaultLevel.TraceVerbose; }
        }

        protected bool m_Disposed = false;
        public bool IsDisposed
        {
            get { return m_Disposed; }
        }

        /// <summary>
        /// Lets a subclass flag the object as disposed without running the cleanup in Dispose.
        /// </summary>
        protected void MarkDisposed()
        {
            m_Disposed = true;
        }

        /// <summary>
        /// Raised at the end of Dispose and then cleared, so a repeated Dispose does not fire it
        /// again.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>Cleanup allocated resources.</summary>
        public virtual void Dispose()
        {

            // The object is marked disposed before cleanup, so any Changed event raised during
            // cleanup is dropped. A warning is traced if listeners are still attached, and then
            // they are detached. Dispose may be called again: it repeats the trace and the wrapper
            // check, but Disposed does not fire a second time.
            TraceDispose();

            m_Disposed = true;

            if (Changed != null && Changed.GetInvocationList().Length != 0 && _TraceDefaultLevel.TraceWarning)
            {
                Trace.TraceWarning("Dispose für Objekt, dessen Changed-Event noch benutzt wird!");
            }
            Changed = null;

            // A wrapper that implements IDisposable is disposed with this component and then
            // unlinked; any other wrapper stays attached.
            System.Object wrapper = ((IWrapperObject)this).Wrapper;

            if (wrapper != null && wrapper is IDisposable)
            {
                ((IDisposable)wrapper).Dispose();
                ((IWrapperObject)this).Wrapper = null;
            }

            if (Disposed != null)
            {
                Disposed(this, EventArgs.Empty);
                Disposed = null;
            }

        }
        #endregion

        #region IWrapperObject Members

        /// <summary>
        /// Explicit interface implementation, so the wrapper is reachable only through an
        /// IWrapperObject cast.
        /// </summary>
        object IWrapperObject.Wrapper
        {
            get;
            set;
        }

        #endregion
    }
}
