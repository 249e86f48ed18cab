/*
 * Carries the reason for a failed optimization as the exception message.
 */
using System;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class OptimizationException : Exception
    {
        public OptimizationException(string grund)
            : base(grund)
        {
        }
    }
}
