using System;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Matching;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Reporting.WindowlessComponents.PropertyPages;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Providers;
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

		/// <summary>
		/// The header text with its macros ([Makro]); Text shows it until ExpandMacros puts in the
		/// values of one page.
		/// </summary>
		public string MacroText
		{
			get
			{
				return m_macroText;
			}
			set
			{
				m_macroText = value ?? string.Empty;
				this.Text = m_macroText;
			}
		}

		/// <summary>
		/// Puts the macro text of the report's area (e.g. the area name) in place.
		/// </summary>
		public void SetMacroTextToDefault()
		{
			MacroText = GetDefaultMacroText();
		}

		/// <summary>
		/// The default macro of the areas the report runs over; empty without such areas.
		/// </summary>
		public string GetDefaultMacroText()
		{
			IMacroSupport inner = GetInnerMacroSupport(Report?.IterationController);
			return inner?.DefaultMacro ?? string.Empty;
		}

		/// <summary>
		/// Sets Text to the macro text with the macros resolved for the element (area) key of one
		/// page of the iteration. Without macro support Text is the macro text unchanged.
		/// </summary>
		public void ExpandMacros(IIterationController controller, object key)
		{
			IMacroSupport inner = GetInnerMacroSupport(controller);
			if (inner == null || string.IsNullOrEmpty(m_macroText))
			{
				this.Text = m_macroText;
				return;
			}
			IMacroSupport macroSupport = inner is IAreaBasedMacroSupport areaBased
				? new _MacroSupportDelegator(this, areaBased)
				: inner;
			this.Text = macroSupport.ResolveMacros(m_macroText, key);
		}

		/// <summary>
		/// The macro support of the iteration: the controller's own, else that of the layer it
		/// runs over.
		/// </summary>
		private static IMacroSupport GetInnerMacroSupport(IIterationController controller)
		{
			object source = controller;
			if (controller is BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.InseldarstellungIterationController insel)
			{
				source = insel.IteratedLayer;
			}
			if (source is IMacroSupportProvider provider)
			{
				return provider.MacroSupport;
			}
			return source as IMacroSupport;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			m_macroText = helper.GetAttribute("MacroText", string.Empty);
			helper.ReadElements(base.ReadXml);
			// Older files without the attribute keep their plain text as macro text.
			if (string.IsNullOrEmpty(m_macroText))
			{
				m_macroText = this.Text ?? string.Empty;
			}
		}
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("MacroText", m_macroText);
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
