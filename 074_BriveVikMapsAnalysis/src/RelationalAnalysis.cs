using BriveVik.Classify;
using BriveVik.Common.Campaigns;
using BriveVik.Common.Classify.Extendibility;
using BriveVik.Common.Data;
using BriveVik.Common.Reflection;
using BriveVik.Common.Serialization;
using BriveVik.Maps.MapObjects;
using System;

namespace BriveVik.Maps.Analysis
{
    /// <summary> Use this to mark a query or table that runs relational analysis</summary>
    public class RelationalAnalysis : System.Attribute
    {
    }
}
