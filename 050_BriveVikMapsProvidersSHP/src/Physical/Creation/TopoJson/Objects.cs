/*
 * Data contract wrapper whose single serialized member holds a Layer.
 */
using System.Runtime.Serialization;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson
{
	[DataContract]
	public class Objects
	{
		[DataMember]
		public Layer layer { get; internal set; }
	}
}
