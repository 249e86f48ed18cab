namespace BriveVik.Data.AbstractTables
{
	/// <summary>
	/// Display style of a table cell (GetStyle, GetDefaultStyle of the tables).
	/// </summary>
	public interface IAbstractStyleProvider
	{
	}

	/// <summary>
	/// Empty is the style of a cell without a style of its own.
	/// </summary>
	public class AbstractStyleProvider : IAbstractStyleProvider
	{
		public static readonly IAbstractStyleProvider Empty = new AbstractStyleProvider();
	}
}
