namespace BriveVik.Common.ComponentModel
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using BriveVik.Common.Logging;
    using BriveVik.Common.Xml;

    public class LTComponentIComponent : Component, ILTComponent
    {
        protected int m_RaiseChangedEvent;
        protected string m_caption;
        protected bool m_deleted;

        // anfangs einen Namen (Guid).
        private string m_Name = Guid.NewGuid().ToString();

        public LTComponentIComponent()
                    : base()
        {
            this.TraceCreation();
        }

        protected virtual void TraceCreation()
        {
            if (LTComponent.ShouldTraceCreation)
            {
                System.Diagnostics.Trace.TraceInformation("LTComponent.Create: {0}", this.GetType().Name);
            }
        }

        protected virtual void TraceFinalize()
        {
            System.Diagnostics.Trace.TraceInformation(
                "LTComponent.Finalize: {0}, Caption: {1}, Name: {2}, Deleted: {3}",
                this.GetType().Name,
                this.m_caption,
                this.m_Name,
                this.m_deleted);
        }

        protected virtual void TraceDispose()
        {
            if (LTComponent.ShouldTraceDispose)
            {
                System.Diagnostics.Trace.TraceInformation(
                    "LTComponent.Dispose: {0}, Caption: {1}, Name: {2}, Deleted: {3}",
                    this.GetType().Name,
                    this.m_caption,
                    this.m_Name,
                    this.m_deleted);
            }
        }

        protected void TraceInformation(string info)
        {
            System.Diagnostics.Trace.TraceInformation(info);
        }

        public void DisableChangedEvent()
        {
            this.m_RaiseChangedEvent++;
        }

        public void EnableChangedEvent()
        {
            this.m_RaiseChangedEvent--;
            if (this.m_RaiseChangedEvent < 0)
            {
                this.m_RaiseChangedEvent = 0;
            }
        }

        protected void RaiseChanged(ChangeCategory changeCategory)
        {
            this.RaiseChanged(new LTComponentChangedEventArgs(changeCategory));
        }

        protected virtual void RaiseChanged(LTComponentChangedEventArgs args)
        {
            if (this.m_RaiseChangedEvent > 0)
            {
                return;
            }

            // Wenn das Item gelöscht ist, sollte es im Normalfall nicht mehr geändert werden
            // die einzige Ausnahme ist das LöschenFlag selbst.
            if (this.m_deleted && args.Category != ChangeCategory.DeleteStateChanged)
            {
                return;
            }

            if (this.Changed == null)
            {
                return;
            }

            // ueber eine Kopie der Aufrufliste iterieren, falls sich diese
            // waehrend des Aufrufs aendert.
            foreach (LTComponentChangedEventHandler del in this.Changed.GetInvocationList())
            {
                try
                {
                    del(this, args);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                }
            }
        }

        protected virtual void RaisePropertyChanged(LTComponentPropertyChangedEventArgs args)
        {
            this.RaiseChanged(args);
        }

        public virtual void RaiseChangedExternal(LTComponentChangedEventArgs args)
        {
            this.RaiseChanged(args);
        }

        public string Name
        {
            get
            {
                return this.m_Name;
            }

            set
            {
                var changed = this.m_Name != value;
                this.m_Name = value;
                if (changed)
                {
                    this.RaiseChanged(ChangeCategory.NameChanged);
                }
            }
        }

        public virtual string Caption
        {
            get
            {
                return this.m_caption;
            }

            set
            {
                var changed = this.m_caption != value;
                this.m_caption = value;
                if (changed)
                {
                    this.RaiseChanged(ChangeCategory.CaptionChanged);
                }
            }
        }

        public virtual bool Deleted
        {
            get
            {
                return this.m_deleted;
            }

            set
            {
                var changed = !this.m_deleted.Equals(value);
                this.m_deleted = value;
#if TRACE
                if (changed && value)
                {
                    System.Diagnostics.Trace.TraceInformation(
                        "Delete: {0}, Name: {1}, Caption: {2}",
                        this.GetType().Name,
                        this.m_Name,
                        this.m_caption);
                }
#endif
                if (changed)
                {
                    this.RaiseChanged(ChangeCategory.DeleteStateChanged);
                }
            }
        }

        // implementing event
        public event LTComponentChangedEventHandler Changed;

        // Implement IXmlSerializable interface methods
        public virtual void WriteXml(XmlWriter writer)
        {
            var xmlWriterHelper = new LTXmlWriterHelper(writer);
            xmlWriterHelper.WriteAttributeString("Name", this.Name);
            xmlWriterHelper.WriteAttributeString("Caption", this.Caption);
        }

        public virtual XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            var xmlReaderHelper = new LTXmlReaderHelper(reader);
            this.Name = xmlReaderHelper.GetAttribute("Name");
            this.Caption = xmlReaderHelper.GetAttribute("Caption");
            xmlReaderHelper.ReadElements(null);
        }

        public bool IsDisposed { get; private set; }

        protected override void Dispose(bool disposing)
        {
            this.IsDisposed = true;
            this.Changed = null;
            base.Dispose(disposing);
            this.TraceDispose();
        }
    }
}
