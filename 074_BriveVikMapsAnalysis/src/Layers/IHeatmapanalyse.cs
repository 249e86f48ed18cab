/*
 * Two-step heatmap image supply: a preparation call and an image getter, both taking
 * HeatmapImageArgs.
 */
namespace BriveVik.Maps.Analysis.Layers
{
	public interface IHeatmapanalyse
	{
		void PrepareGetImages(Common.HeatmapImageArgs e);
		Drawing.IImage GetImage(Common.HeatmapImageArgs e);
	}
}
