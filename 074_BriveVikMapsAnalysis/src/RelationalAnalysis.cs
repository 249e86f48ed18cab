using BriveVik.Classify;
using BriveVik.Common.Reflection;
using BriveVik.Common.Serialization;
using System;

namespace BriveVik.Maps.Analysis
{
    /// <summary> Use this to mark a query or table that runs relational analysis</summary>
    public class RelationalAnalysis : System.Attribute
    {
    }
}
