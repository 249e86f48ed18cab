using System;
using BriveVik.Classify;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased
{
	/// <summary>
	/// Reports exactly one classification, the analysis's own, edited as colour.
	/// </summary>
	class EMMultiFlaechenfarbungFixedWidthImplementationStub : IKlassifizierteAnalyseImplementation
	{
		EMMultiFlaechenfaerbungFixedWidth m_mf;

		public EMMultiFlaechenfarbungFixedWidthImplementationStub(EMMultiFlaechenfaerbungFixedWidth mf)
		{
			m_mf = mf;
		}


		public int Count
		{
			get {
				return 1;
			}
		}

		public Klassifizierung GetKlassifizierung(int n)
		{
			// Index n is ignored; every call returns the same classification.
			return ((EinfacheFlaechenfarbung)m_mf).Klassifizierung;
		}

		public Type TagType
		{
			// Always throws, so callers must not query TagType.
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public EditedFeature GetEditedFeature(int n)
		{
			return EditedFeature.Color;
		}

		public string GetCaption(EditedFeature ef)
		{
			return KlassifizierteAnalyseImplementationHelper.GetDefaultCaption(ef);
		}

		/// <summary>
		/// Returns null, so no separate editor is offered.
		/// </summary>
		public AnalysisEditor GetEditor()
		{
			return null;
		}
	}
}
