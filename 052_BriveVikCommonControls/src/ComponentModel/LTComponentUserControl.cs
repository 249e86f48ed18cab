/*
 * Base UserControl for components that report changes through a Changed event, can be marked
 * deleted, and round-trip their Name and Caption as XML attributes. Every notification path ends
 * in the virtual RaiseChanged. It drops events while a suspend counter is above zero, and once the
 * control is deleted it lets through only Deleted ones. Each instance starts with a new GUID as
 * its Name. Dispose clears the event, disposes an IDisposable wrapper and then traces.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Common.Registry;

using ComponentChangedEventHandler = BriveVik.Common.ComponentModel.LTComponentChangedEventHandler;

namespace BriveVik.Common.Controls.ComponentModel
	{
    public class LTComponentUserControl : UserControl, ILTComponent, IXmlSerializable, IWrapperObject
		{
        /// <summary>
        /// Shared by every instance; its level is read from the registry in the static constructor.
        /// </summary>
        protected internal static TraceSwitch _TraceDefaultLevel;
        /// <summary>
        /// Nesting depth of SuspendChangedEvent calls; while it is above zero, Changed is not
        /// raised.
        /// </summary>
        protected int m_SuspendChangedEvent;
        protected string m_caption;
        protected bool m_deleted;
        private System.ComponentModel.IContainer components;

        public LTComponentUserControl()
            {
            TraceCreation();
            InitializeComponent();
            // A fresh GUID gives each instance a distinct Name until ReadXml or a caller replaces
            // it.
            Name = Guid.NewGuid().ToString();
            }

        protected virtual void TraceCreation()
            {
            if (LTComponent.ShouldTraceCreation)
                {
                Trace.TraceInformation("LTComponent.Create: {0}", GetType().Name);
                }
            }

        protected virtual void TraceFinalize()
            {
            }

        protected virtual void TraceDispose()
            {
            if (LTComponent.ShouldTraceDispose)
                {
                Trace.TraceInformation("LTComponent.Dispose: {0}, Caption: {1}, Name: {2}, Deleted: {3}", GetType().Name, m_caption, Name, m_deleted);
                }
            }

        static LTComponentUserControl()
			{
			_TraceDefaultLevel = new TraceSwitch("TraceLevel", "TraceLevel");
			// If reading the registry value fails, the exception is swallowed and the switch keeps
			// the level it was created with.
			try
				{
				_TraceDefaultLevel.Level = Registry.Registry.DefaultTraceLevel.Value;
				}
			catch
				{
				}
            }

        protected void TraceInformation(string info)
            {
            if (_TraceDefaultLevel.TraceInfo || _TraceDefaultLevel.TraceVerbose)
                {
                Trace.TraceInformation(info);
                }
            }

        public event ComponentChangedEventHandler Changed;

        public void SuspendChangedEvent()
            {
            m_SuspendChangedEvent++;
            }

        public void ResumeChangedEvent()
            {
            // Calls nest, so two suspends need two resumes. Extra resumes are clamped: suspending
            // twice and resuming three times leaves the counter at 0, not -1, so the next suspend
            // takes effect at once.
            m_SuspendChangedEvent--;
            if (m_SuspendChangedEvent < 0)
                {
                m_SuspendChangedEvent = 0;
                }
            }

        protected void RaisePropertyChanged(LTComponentPropertyChangedEventArgs args)
            {
            RaisePropertyChanged(this, args);
            }

        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
            {
            LTComponentPropertyChangedEventArgs d = new LTComponentPropertyChangedEventArgs(propertyName, oldValue, newValue);
            RaisePropertyChanged(this, d);
            }

        protected void RaisePropertyChanged(ChangeCategory category, string propertyName, object oldValue, object newValue)
            {
            LTComponentPropertyChangedEventArgs d = new LTComponentPropertyChangedEventArgs(propertyName, oldValue, newValue);
            // The given category is added to whatever the args already carry, not put in its
            // place.
            d.Category = d.Category | category;
            RaisePropertyChanged(this, d);
            }

        /// <summary>
        /// Property changes travel the same path as other changes, so they too are blocked while
        /// suspended and by the deleted filter.
        /// </summary>
        protected virtual void RaisePropertyChanged(object sender, LTComponentPropertyChangedEventArgs args)
            {
            RaiseChanged(sender, args);
            }

        /// <summary>
        /// Raise change notification to notify parent components externally.
        /// </summary>
        /// <param name="args"></param>
        public virtual void RaiseChangedExternal(LTComponentChangedEventArgs args)
            {
            RaiseChanged(args);
            }

        protected void RaiseChanged(LTComponentChangedEventArgs args)
            {
            RaiseChanged(this, args);
            }

        protected void RaiseChanged(ChangeCategory changeCategory)
            {
            RaiseChanged(this, new LTComponentChangedEventArgs(changeCategory));
            }

        protected virtual void RaiseChanged(object sender, LTComponentChangedEventArgs args)
            {
            if (m_SuspendChangedEvent > 0)
                {
                return;
                }

            if (m_deleted)
                {
                // The comparison is exact, so once deleted, an event whose category combines
                // Deleted with other values is dropped too.
                if (args.Category != ChangeCategory.Deleted)
                    {
                    return;
                    }
                }

            if (Changed == null)
                {
                return;
                }

            // Each handler is called on its own and any exception it throws is traced, so one
            // failing subscriber does not stop the rest. Handlers always receive this as sender,
            // whatever sender was passed in.
            foreach (ComponentChangedEventHandler h in Changed.GetInvocationList())
                {
                try
                    {
                    h(this, args);
                    }
                catch (Exception e)
                    {
                    TraceHelper.TraceError(e, true);
                    }
                }
            }

        [Localizable(true)]
        public virtual string Caption
            {
            get { return m_caption; }
            set
                {
                // The old value is captured before assignment so the event can report both;
                // setting an equal caption raises nothing.
                bool changed = m_caption != value;
                string oldValue = m_caption;
                m_caption = value;
                if (changed)
                    {
                    OnCaptionChanged(oldValue);
                    }
                }
            }

        protected virtual void OnCaptionChanged(string oldValue)
            {
            // Listeners get two Changed calls: first a DisplayInfo change, then the Caption
            // property change.
            RaiseChanged(ChangeCategory.DisplayInfo);
            RaisePropertyChanged("Caption", oldValue, m_caption);
            }

        public virtual bool CanDelete
            {
            get
                {
                return true;
                }
            }

        [DefaultValue(false)]
        public virtual bool Deleted
            {
            get
                {
                return m_deleted;
                }
            set
                {
                bool changed = !(m_deleted == value);
                bool oldValue = m_deleted;
                // The flag is set before the events fire, so when marking deleted, the
                // Deleted-category notification passes the deleted filter in RaiseChanged.
                m_deleted = value;
                if (changed && value)
                    {
                    Trace.TraceInformation("Delete: {0}, Name: {1}, Caption: {2}", GetType().Name, Name, m_caption);
                    }
                if (changed)
                    {
                    RaiseChanged(ChangeCategory.Deleted);
                    RaisePropertyChanged("Deleted", oldValue, m_deleted);
                    }
                }
            }

        #region IXmlSerializable Members

        public virtual void WriteXml(XmlWriter writer)
            {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Only Name and Caption are written as attributes, and ReadXml reads the same two
            // back.
            helper.WriteAttributeString("Name", Name);
            helper.WriteAttributeString("Caption", Caption);
            }

        public virtual System.Xml.Schema.XmlSchema GetSchema()
            {
            return null;
            }

        public virtual void ReadXml(System.Xml.XmlReader reader)
            {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            Name = helper.GetAttribute("Name");
            // Assigning Caption goes through its setter and so raises change events unless they
            // are suspended; the helper's ReadElements is then called with null.
            Caption = helper.GetAttribute("Caption");
            helper.ReadElements(null);
            }

        #endregion

        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            // Clearing the event drops the references to all subscribers, whether or not disposing
            // is true.
            Changed = null; // avoid memory leaks

			// The wrapper is an explicit interface member, so it is reached through an
			// IWrapperObject reference. It is disposed and cleared only when it implements
			// IDisposable; any other wrapper stays set.
			IWrapperObject @this = this;
			if (@this.Wrapper != null && @this.Wrapper is IDisposable)
				{
				((IDisposable)@this.Wrapper).Dispose();
				@this.Wrapper = null;
				}

			base.Dispose(disposing);
            // Traced last, after the base class has been disposed.
            TraceDispose();
            }

		#region IWrapperObject Members

		/// <summary>
		/// Auto-property holding the wrapper object, reachable only through IWrapperObject.
		/// </summary>
		object IWrapperObject.Wrapper
			{
			get;
			set;
			}

		#endregion



		#region Component Designer generated code
		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
			{
			this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			}
		#endregion

        #region ILTComponent Members

        /// <summary>
        /// ILTComponent's Name and IsDisposed map straight onto the Control members of the same
        /// names.
        /// </summary>
        string ILTComponent.Name
            {
            get { return Name; }
            set { Name = value; }
            }

        bool ILTComponent.IsDisposed
            {
            get { return IsDisposed; }
            }
        #endregion
        }
	}
