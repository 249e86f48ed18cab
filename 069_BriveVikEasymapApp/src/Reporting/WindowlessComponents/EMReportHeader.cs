using System;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Reporting.WindowlessComponents.PropertyPages;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Reporting.WindowlessComponents
{
	[WindowlessComponentEditor((Type)null)]
	[System.ComponentModel.Editor(typeof(EMReportHeaderEditor), typeof(WinformsPropertyPageEditor))]
	[DefaultResourceClass(typeof(Reports_WindowlessComponents_Resources))]

	public class EMReportHeader : EMTextElement
	{
		/// <summary>
		/// Registration runs once per type before the first instance, so the property grid uses the
		/// custom specs.
		/// </summary>
		static EMReportHeader()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(EMReportHeader));
		}

		private string m_macroText = string.Empty;
		public EMReportHeader()
			: base()
		{
			// Default caption is the resource text followed by " 1".
			this.Caption = string.Format("{0} 1", Reports_WindowlessComponents_Resources.ReportUeberschrift);
		}

		/// <summary>
		/// A header may only be placed inside a report frame.
		/// </summary>
		public override bool CanInsertInto(WindowlessContainer container)
		{
			return container is EMReportWindowlessComponent;
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		public EMReportComponent Report
		{
			get
			{
				// A parent of any other type makes the cast throw; no parent gives null.
				EMReportWindowlessComponent emRM = (EMReportWindowlessComponent)base.Parent;
				if (emRM == null)
				{
					return null;
				}
				return emRM.Report;
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			helper.ReadElements(base.ReadXml);
		}
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteBaseClass(base.WriteXml);
		}

		protected override string GetObjectDescription()
		{
			return Reports_WindowlessComponents_Resources.ReportUeberschriftDescription;
		}

		protected override string GetObjectEditHints()
		{
			return Reports_WindowlessComponents_Resources.ReportUeberschriftEditHint;
		}
	}
}
