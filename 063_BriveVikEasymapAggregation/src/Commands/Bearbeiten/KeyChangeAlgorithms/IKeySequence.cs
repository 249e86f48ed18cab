using System.Collections;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms
{
	/// <summary>
	/// Source of new district keys for the renumbering: Reset starts it again, MoveNext steps to the
	/// next key (false when the sequence has run out) and Current is that key.
	/// </summary>
	public interface IKeySequence : IEnumerator
	{
	}
}
