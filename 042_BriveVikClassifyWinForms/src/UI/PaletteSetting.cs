/*
 * Eleven palette choices with default values 0 to 10, from paGreen to paFixed10.
 */
namespace BriveVik.Classify.WinForms.UI
{
	public enum PaletteSetting { paGreen, paRed, paBlue, paYellow, paGrey, paRainbowUp, paRainbowDown, paLightRed, paFixed8, paFixed9, paFixed10
	}
}
