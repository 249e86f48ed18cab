using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders
{
	/// <summary>
	/// Zeigt nur einen Fehlertext an.
	/// </summary>
	internal class ErrorLegendBuilder : BaseLegendBuilder
	{
		public ErrorLegendBuilder(string errorText)
		{
			this.ErrorText = errorText;
		}

		public override bool IsSupported(DescriptionType legendDescriptionTypes)
		{
			return true;
		}

		public override LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType)
		{
			return LegendDescriptionRequirements.NoStatistics;
		}

		public override void Rebuild(ILegendDescription description)
		{
			// An internal action, as the other builders fill their legends: a layout's fill records no step of its own.
			var host = Legende?.Control as IInteractiveWindowlessHost;
			host?.BeginComponentAction("$InsertChildElements: Füllen der Legende");
			try
			{
				this.InsertError();
			}
			finally
			{
				host?.EndComponentAction();
			}
		}

		/// <summary>
		/// No defaults are needed, because the description is never shown.
		/// </summary>
		public override void InitDefaults(ILegendDescription description, InitDefaultsModes mode)
		{
		}
	}
}
