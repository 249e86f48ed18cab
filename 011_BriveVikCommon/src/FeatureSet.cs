/*
 * Numbered feature levels, plus a Default member at Int32.MaxValue.
 */
using System;

namespace BriveVik.Common
{
    [System.ComponentModel.DefaultValue(FeatureSet.Default)]
    public enum FeatureSet
    {
        EM91=91,
        EM92=92,
        EM93=93,
        Default=Int32.MaxValue,
    }
}
