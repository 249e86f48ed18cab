namespace BriveVik.WindowlessComponents 
{
	public enum DrawingModeEnum {
		High,
		Low
	}
}
