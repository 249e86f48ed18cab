using BriteRo;


namespace BriveVik.Drawing.Interop
{
	/// <summary>
	/// Factory
	/// </summary>
	public class LTDrawingGraphicsFactory
	{
	}
}
