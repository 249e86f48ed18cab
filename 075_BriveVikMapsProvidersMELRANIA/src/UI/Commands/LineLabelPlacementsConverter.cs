/*
 * Lets a property grid show and parse LineLabelPlacements as resource texts. The base
 * KlartextTypeConverter receives the three values and their display strings as parallel arrays.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.UI.Commands;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
    {
    internal class LineLabelPlacementsConverter : KlartextTypeConverter
        {
        /// <summary>
        /// The two arrays pair by position, so a new value needs its text at the same index.
        /// </summary>
        public LineLabelPlacementsConverter()
            : base(
            new object[] { LineLabelPlacements.OnLine, LineLabelPlacements.AboveLine, LineLabelPlacements.BelowLine },
            new string[] { MelraniaCommand_Resources.LineLabelPlacementsConverter_OnLine, MelraniaCommand_Resources.LineLabelPlacementsConverter_AboveLine, MelraniaCommand_Resources.LineLabelPlacementsConverter_BelowLine }
            )
            {
            }
        }
    }
