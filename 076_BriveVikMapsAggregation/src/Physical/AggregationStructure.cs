using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Physical
{
    public partial class AggregationStructure
    {
    }
}
