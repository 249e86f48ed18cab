/*
 * Hands the base KlartextTypeConverter two parallel lists for ServerBmpSizeCalculationModes:
 * thirteen enum values and thirteen German display names. The modes fall into the classic mode, a
 * calculated mode with three steps each of more and fewer details, and five fixed pixel sizes from
 * 500 to 8000. The class adds no logic of its own; the base class receives both lists.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.PTVConnector
{
    /// <summary>
    /// Typkonverter mit Klartextnamen für <see cref="ServerBmpSizeCalculationModes"/>.
    /// Values and display names are paired by index, so both lists must keep the same order and
    /// length.
    /// </summary>
    public class ServerBmpSizeCalculationModesTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Index 2 pairs Fixed_500 with "Fest 500 Pixel". Adding an entry to only one array would
        /// shift every later name onto the neighbouring value.
        /// </summary>
        public ServerBmpSizeCalculationModesTypeConverter()
            : base(
            new object[]
            {
                ServerBmpSizeCalculationModes.Classic,
                ServerBmpSizeCalculationModes.Calculated,
                ServerBmpSizeCalculationModes.Fixed_500,
                ServerBmpSizeCalculationModes.Fixed_1000,
                ServerBmpSizeCalculationModes.Fixed_2000,
                ServerBmpSizeCalculationModes.Fixed_4000,
                ServerBmpSizeCalculationModes.Fixed_8000,
                ServerBmpSizeCalculationModes.Calculated_MehrDetails1,
                ServerBmpSizeCalculationModes.Calculated_MehrDetails2,
                ServerBmpSizeCalculationModes.Calculated_MehrDetails3,
                ServerBmpSizeCalculationModes.Calculated_WenigerDetails1,
                ServerBmpSizeCalculationModes.Calculated_WenigerDetails2,
                ServerBmpSizeCalculationModes.Calculated_WenigerDetails3 },
              new string[]
              {
                  "Klassisch",
                  "Berechnet",
                  "Fest 500 Pixel",
                  "Fest 1000 Pixel",
                  "Fest 2000 Pixel",
                  "Fest 4000 Pixel",
                  "Fest 8000 Pixel",
                  "Berechnet, mehr Details (1)",
                  "Berechnet, mehr Details (2)",
                  "Berechnet, mehr Details (3)",
                  "Berechnet, weniger Details (1)",
                  "Berechnet, weniger Details (2)",
                  "Berechnet, weniger Details (3)" }
              )
        {
        }
    }
}
