/*
 * Palette choices: single hues, a rainbow in either direction, and three fixed variants.
 */
namespace BriveVik.Classify {
    public enum PaletteSetting {
        paGreen,
        paRed,
        paBlue,
        paYellow,
        paGrey,
        paRainbowUp,
        paRainbowDown,
        paLightRed,
        paFixed8,
        paFixed9,
        paFixed10,
    }
}
