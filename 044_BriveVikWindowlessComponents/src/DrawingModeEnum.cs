namespace BriveVik.WindowlessComponents 
{
	public enum DrawingModeEnum {
		High,
		Low,

		// Names used by the drawing quality setting: GDI+ with smoothing, plain GDI speed.
		GdiPlus = High,
		GDI = Low
	}
}
