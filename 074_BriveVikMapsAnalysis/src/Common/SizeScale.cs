namespace BriveVik.Maps.Analysis.Common
{
	public struct SizeScale
	{
	}
}
