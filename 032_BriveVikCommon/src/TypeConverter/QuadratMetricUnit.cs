/*
 * Explicit, non-consecutive values: 7, 8 and the default 0 match no member.
 */
namespace BriveVik.Common.TypeConverter {
	public enum QuadratMetricUnit {
		QCm = 1,
		QMm = 2,
		QPt = 3,
		QM = 4,
		QInch = 5,
		QKm = 6,
		QUsMile = 9,
		QYard = 10,
		QFoot = 11
	}
}
