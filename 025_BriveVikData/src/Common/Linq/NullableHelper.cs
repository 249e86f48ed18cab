/*
 * Unwraps nullable double, bool, int and uint values, returning 0 or false in place of a missing
 * value, so callers always get a plain value.
 */
namespace BriveVik.Data.Common.Linq {
	internal static class NullableHelper {

		public static double Value(double? val) {
			if (val.HasValue)
				return val.Value;
			else
				return 0;
		}

		public static bool Value(bool? val) {
			if (val.HasValue)
				return val.Value;
			else
				return false;
		}

		public static int Value(int? val) {
			if (val.HasValue)
				return val.Value;
			else
				return 0;
		}

		public static uint Value(uint? val) {
			if (val.HasValue)
				return val.Value;
			else
				return 0;
		}

	}
}
