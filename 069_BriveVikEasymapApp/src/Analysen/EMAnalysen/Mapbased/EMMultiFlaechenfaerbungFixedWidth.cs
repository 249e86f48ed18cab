/*
 * Defines an area-colouring map analysis over two data columns whose hatching uses one width for
 * all classes. It supplies its own editor, property object and implementation stub. The
 * constructor reduces the hatch-width classification and aligns its residual class. The nested
 * property object edits that single width through a back-reference to the analysis, which both
 * CreateProperties and ReadXml set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Easymap.App.CalculatedData.Geographic.Editors;
using BriveVik.Projection;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased
{
	public class EMMultiFlaechenfaerbungFixedWidth : MultiFlaechenfarbung
	{
		public EMMultiFlaechenfaerbungFixedWidth()
		{

			// SaveColors and RestoreColors bracket the regeneration, so the width classes keep the
			// colours they had before it.
			KlassifizierungHatchWidths.SaveColors();
			KlassifizierungHatchWidths.GenAequidistant(1, 0, 1);
			KlassifizierungHatchWidths.RestoreColors();

			// The residual class takes class 0's width so every area is hatched alike; the
			// FixedHatchWidth setter keeps the two equal afterwards.
			KlassifizierungHatchWidths.Restklasse.Symbolsize = KlassifizierungHatchWidths[0].Symbolsize;
			MffProperties.Duplicates = false;
		}

		public override string TypeDescription
		{
			get
			{
				return Analysen_EMAnalysen_Mapbased_Resources.EMMultiFlaechenFaerbungFixedWidthTypeDescription;
			}
		}

		protected override AnalysisEditor InternalGetEditor()
		{
			return new EMMultiFlaechenfarbungFixedWidthEditor(this);
		}

		protected override MultiFlaechenfarbungProperties CreateProperties()
		{
			var mffp = new EMMultiFlaechenfarbungFixedWidthProperties();
			mffp.Analyse = this;
			return mffp;
		}

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// After the base has read the elements, the properties are pointed back at this
			// analysis; the cast requires MffProperties to be the type CreateProperties builds.
			helper.ReadElements(base.ReadXml);
			((EMMultiFlaechenfarbungFixedWidthProperties)MffProperties).Analyse = this;
		}

		protected override IKlassifizierteAnalyseImplementation CreateAnalysisImplementationStub()
		{
			return new EMMultiFlaechenfarbungFixedWidthImplementationStub(this);
		}

		[DefaultResourceClass(typeof(Analysen_EMAnalysen_Mapbased_Resources))]
		public class EMMultiFlaechenfarbungFixedWidthProperties : MultiFlaechenfarbungProperties
		{
			public EMMultiFlaechenfaerbungFixedWidth Analyse;

			[CategoryRes("Schraffur")]
			[LTPropertyRes("Breite", Order = 11)]
			[TypeConverter(typeof(SizePixelConverter))]
			public double FixedHatchWidth
			{
				get
				{
					// With no analysis attached, the reported width is 1.
					if (Analyse != null)
						return Analyse.KlassifizierungHatchWidths[0].Symbolsize;
					return 1;
				}
				set
				{
					// An unchanged value or a detached property object returns early, so no change
					// events are raised.
					if (FixedHatchWidth == value)
						return;
					if (Analyse == null)
						return;
					RaisePropertyChanging("FixedHatchWidth");
					Analyse.KlassifizierungHatchWidths[0].Symbolsize = value;
					Analyse.KlassifizierungHatchWidths.Restklasse.Symbolsize = value;
					// The change is reported under the Color category, between the property's
					// changing and changed notifications.
					Analyse.RaiseChanged(new LTComponentChangedEventArgs(ChangeCategory.Color));
					RaisePropertyChanged("FixedHatchWidth");
				}
			}
		}
	}
}
