/*
 * Abstract base for data bindings that tie a report component, found by the name in BindFrom, to
 * some other object named in BindTo. The sealed Bind and UnBind look the report up on each call,
 * manage the subscription to its Changed event, and pass the real work to the protected overloads.
 * Each changed property name the report reports is forwarded to OnPropertyChanged for subclasses
 * to react to.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Reporting.DataBindings
{
	[BoundProperty("BindFrom", BindingType.forceDeletion)]
	[BoundProperty("BindTo", BindingType.normal)]
	abstract class ReportBinding : BaseDataBinder
	{
		public ReportBinding()
		{
		}

		public ReportBinding(EMDocument doc, EMReportComponent report)
			: base(doc)
		{
			BindFrom = report.Name;
		}

        override protected bool UnbindAtDispose
        {
            get
            {
                return true;
            }
        }

        override protected bool VerifyPropertiesOnSerialization
        {
            get
            {
                return false;
            }
        }

		protected EMReportComponent Report
		{
			get
			{
				// Looked up again on every access, so it follows changes to BindFrom. It yields
				// null when no document is set or the name does not resolve to a report.
				return Document?.FindNamedObject(BindFrom) as EMReportComponent;
			}
		}

		virtual protected void Bind(EMReportComponent r)
		{
		}

		sealed override public void Bind()
		{
			// A BindFrom that is set but no longer resolves is an error, while a null BindFrom
			// lets Bind go on with a null report.
			if (Report == null && BindFrom != null)
				throw new ObjectBindingException(BindFrom);
			// Removing the handler before adding it keeps repeated Bind calls from attaching it
			// twice.
			if (Report != null)
				Report.Changed -= Report_Changed; // BindFrom kann sich geändert haben.
			Bind(Report);
			if (Report != null)
				Report.Changed += Report_Changed;
		}

		virtual protected void UnBind(EMReportComponent r)
		{
		}

		sealed override public void UnBind()
		{
			if (Report == null)
				return;
			if (Report != null)
				Report.Changed -= Report_Changed;
			UnBind(Report);
		}

		virtual protected void OnPropertyChanged(string name)
		{
		}

		void Report_Changed(object sender, LTComponentChangedEventArgs e)
		{
			string prop = e.GetChangedProperty();
			if (prop != null)
				OnPropertyChanged(prop);
		}
	}
}
