using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased
{
	/// <summary>
	/// Reports the analysis's two classifications as its base does (colour, then hatch width), one for each of
	/// its two data columns; the editor leaves the page of hatch widths out, the one width being a detail.
	/// </summary>
	class EMMultiFlaechenfarbungFixedWidthImplementationStub : MultiFlaechenfaerbungImplementationStub
	{
		public EMMultiFlaechenfarbungFixedWidthImplementationStub(EMMultiFlaechenfaerbungFixedWidth mf)
			: base(mf)
		{
		}
	}
}
