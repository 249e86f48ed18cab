/*
 * One progress report: a percentage and optional status text.
 */
namespace MapManager.Model
{
	class ProgressEntry
	{
		public int Value;

		public string Status;
	}
}
