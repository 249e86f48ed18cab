/*
 * Tracks a minimum and its owner, starting at double.MaxValue and uint.MaxValue.
 */
namespace BriveVik.Maps.Aggregation.Algorithms {
	class ThreadWinner
	{
		public ThreadWinner() {
			Min = double.MaxValue;
			Gewinner = uint.MaxValue;
		}

		public double Min;
		public uint Gewinner;
	}
}
