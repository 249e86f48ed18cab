/*
 * Area units. QCm to QKm are 0 to 5, then QUsMile 8, QYard 9 and QFoot 10, which match the numbers
 * of the same units in SizeFloatConverterMeasurementUnit.
 */
using System.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter {
    public enum QuadratSizeFloatConverterMeasurementUnit {
        QCm,

        QMm,

        QPt,

        QM,

        QInch,

        QKm,

        QUsMile = 8,

        QYard,

        QFoot
    }
}
