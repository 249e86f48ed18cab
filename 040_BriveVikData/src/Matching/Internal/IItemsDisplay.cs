/*
 * Declares the event handler delegate for requests of aggregation modes for a tag.
 */
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Matching.Internal
{
	public delegate void AggregationModesForTagRequestedHandler(object sender, AggregationModesForTagRequestedArgs e);
}
