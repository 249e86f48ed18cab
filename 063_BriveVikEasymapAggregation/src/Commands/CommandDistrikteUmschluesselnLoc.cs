/*
 * The same district re-keying command, offered under the locations category. It replaces only the
 * command text and the image, and inherits the wizard and the three-pass re-keying unchanged.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands {
	[CommandOrdinalAttribute(21)]
	[Category("04m_Bearbeiten_Standorte")]
	public class CommandDistrikteUmschluesselnLoc : CommandDistrikteUmschluesseln {
		public CommandDistrikteUmschluesselnLoc(EMAggregationStructureComponent astSrc, EMDocument doc)
			: base(astSrc, doc) {
			this.Text = Command_Resources.CommandDistrikteUmschluesselnLocDesc;
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.StandorteNummerieren;
		}
	}
}
