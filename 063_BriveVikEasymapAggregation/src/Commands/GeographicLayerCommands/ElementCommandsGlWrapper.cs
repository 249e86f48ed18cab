/*
 * Exposes element-level lock commands on a geographic layer by wrapping each LayerElementCommands
 * command in ElementCommandWrapper, with the layer and document passed to the base. CommandOrdinal
 * orders the entries and Category groups them: assignment locks in 01_Bestandsschutz, area
 * protection in 02_Flaechenschutz, full district locks in 03_Vollsperrung. Only the two
 * upward-assignment wrappers take a destination structure, pass it to the base as an extra
 * argument and override CreateInnerCommand to build their inner command from it. The remaining six
 * wrappers pass just document and layer and define nothing else.
 */
using BriveVik.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands
{
	[CommandOrdinal(80)]
	[System.ComponentModel.Category("01_Bestandsschutz")]
	public class CommandEbeneZuordnungNachObenSperren : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandZuordnungNachObenSperren>
    {
		public CommandEbeneZuordnungNachObenSperren(GeographicLayer gl, Maps.Aggregation.Physical.AggregationStructure destAssign, EMDocument doc) : base(doc, gl, destAssign)
		{
		}


		/// <summary>
		/// Builds the inner command from the wrapper's SomeElement, the structure read from the
		/// first construction argument and the document; a non-structure argument throws
		/// InvalidCastException.
		/// </summary>
		protected override LayerElementCommands.CommandZuordnungNachObenSperren CreateInnerCommand(object[] constructionArgs)
		{
			return new LayerElementCommands.CommandZuordnungNachObenSperren(this.SomeElement, (Maps.Aggregation.Physical.AggregationStructure)constructionArgs[0], this.Document);
		}
	}

	[CommandOrdinal(81)]
	[System.ComponentModel.Category("01_Bestandsschutz")]
	public class CommandEbeneZuordnungNachObenFreigeben : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandZuordnungNachObenFreigeben>
    {
		public CommandEbeneZuordnungNachObenFreigeben(GeographicLayer gl, Maps.Aggregation.Physical.AggregationStructure destAssign, EMDocument doc) : base(doc, gl, destAssign)
		{
		}


		protected override LayerElementCommands.CommandZuordnungNachObenFreigeben CreateInnerCommand(object[] constructionArgs)
		{
			// Same construction as the locking counterpart, producing the command that releases
			// the upward assignment.
			return new LayerElementCommands.CommandZuordnungNachObenFreigeben(this.SomeElement, (Maps.Aggregation.Physical.AggregationStructure)constructionArgs[0], this.Document);
		}
	}

	[CommandOrdinal(82)]
	[System.ComponentModel.Category("01_Bestandsschutz")]

	public class CommandEbeneZuordnungVonUntenSperren : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandZuordnungVonUntenSperren>
    {
		/// <summary>
		/// Without a destination structure, only document and layer reach the base constructor.
		/// </summary>
		public CommandEbeneZuordnungVonUntenSperren(GeographicLayer gl, EMDocument doc) : base(doc, gl)
		{
		}
	}


	[CommandOrdinal(83)]
	[System.ComponentModel.Category("01_Bestandsschutz")]
	public class CommandEbeneZuordnungVonUntenFreigeben : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandZuordnungVonUntenFreigeben>
    {
		public CommandEbeneZuordnungVonUntenFreigeben(GeographicLayer gl, EMDocument doc) : base(doc, gl)
		{
		}
	}

	[CommandOrdinal(90)]
	[System.ComponentModel.Category("03_Vollsperrung")]
	public class CommandEbeneDistriktSperren : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandDistriktSperren>
    {
		public CommandEbeneDistriktSperren(GeographicLayer gl, EMDocument doc) : base(doc, gl)
		{
		}
	}


	[CommandOrdinal(91)]
	[System.ComponentModel.Category("03_Vollsperrung")]
	public class CommandEbeneDistriktFreigeben : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandDistriktFreigeben>
    {
		public CommandEbeneDistriktFreigeben(GeographicLayer gl, EMDocument doc) : base(doc, gl)
		{
		}
	}

	[CommandOrdinal(100)]
	[System.ComponentModel.Category("02_Flaechenschutz")]
	public class CommandEbeneDistriktFlachenschutzSetzen : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandDistriktFlachenschutzSetzen>
    {
		public CommandEbeneDistriktFlachenschutzSetzen(GeographicLayer gl, EMDocument doc) : base(doc, gl)
		{
		}
	}


	[CommandOrdinal(101)]
	[System.ComponentModel.Category("02_Flaechenschutz")]
	public class CommandEbeneDistriktFlachenschutzEntfernen : ElementCommandWrapper<Easymap.Aggregation.Commands.LayerElementCommands.CommandDistriktFlachenschutzEntfernen>
    {
		public CommandEbeneDistriktFlachenschutzEntfernen(GeographicLayer gl, EMDocument doc) : base(doc, gl)
		{
		}
	}
}
