using System.Xml;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Reporting.Internal;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using Veränderungen = BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal.Veränderungen;

namespace BriveVik.Easymap.App.Reporting.IterationController
{
	/// <summary>
	/// Filterreport: one page per filter value of the table. With UseEinheitsklassifizierung the
	/// classifications of the report's analyses are frozen before a page is filtered, so all pages
	/// share the legend of the unfiltered table. ZoomOnFilteredAnalyses is kept with the report
	/// (an extended setting).
	/// </summary>
	public class EMDataFilterIterationController : DataFilterIterationController, IEditingMetaDescription
	{
		public EMDataFilterIterationController()
		{
		}

		public bool UseEinheitsklassifizierung { get; set; }

		public bool ZoomOnFilteredAnalyses { get; set; }

		public string ObjectDescription => IterationController_Resources.Filterreport;

		public string EditHints => IterationController_Resources.FilterreportDesc;

		protected override void InternalPreparePage(PreparePageArgs args, Veränderungen v)
		{
			if (UseEinheitsklassifizierung)
			{
				WindowlessContainer master = args.GetReport(this)?.Master;
				if (master != null)
				{
					ReportKlassifizierungHelper.SetKlassifizierungenToBenutzerdefiniert(master, null, v);
				}
			}
			base.InternalPreparePage(args, v);
		}

		public override void ReadXml(XmlReader reader)
		{
			var ext = new LTXmlReaderHelper(reader);
			UseEinheitsklassifizierung = ext.GetAttribute(nameof(UseEinheitsklassifizierung), UseEinheitsklassifizierung);
			ZoomOnFilteredAnalyses = ext.GetAttribute(nameof(ZoomOnFilteredAnalyses), ZoomOnFilteredAnalyses);
			ext.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var ext = new LTXmlWriterHelper(writer);
			ext.WriteAttributeString(nameof(UseEinheitsklassifizierung), UseEinheitsklassifizierung);
			ext.WriteAttributeString(nameof(ZoomOnFilteredAnalyses), ZoomOnFilteredAnalyses);
			ext.WriteBaseClass(base.WriteXml);
		}
	}
}
