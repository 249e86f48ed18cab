/*
 * Joins appended strings with ", " between them, e.g. Append("a") then Append("b") gives "a, b".
 */
using System.Linq;
using System.Text;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
	internal class CommaSeparatedStringBuilder
	{
		private StringBuilder sb = new StringBuilder();
		public void Append( string s )
		{
			// An empty first string leaves the length at 0, so the next string gets no separator.
			if( sb.Length > 0 )
			{
				sb.Append( ", " );
			}
			sb.Append( s );
		}
		public override string ToString()
		{
			return sb.ToString();
		}
	}
}
