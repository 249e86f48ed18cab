using System;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Common.Registry;

namespace BriveVik.Common.Controls.TypeEditors.Helper
{
    using Registry = BriveVik.Common.Registry.Registry;

    /// <summary>
    /// Manages recently used colors for a <see cref="ColorDialog"/>.
    /// </summary>
    public static class ColorDialogRecentColorManager
    {
        /// <summary>
        /// A ColorDialog has 16 custom colour slots, so a larger stored count is clamped to this.
        /// </summary>
        private const int MaxColors = 16;

        // The default seeded colors.
        public static int[] DefaultColors = new[]
        {
            2704457, 8210719, 12419407, 5066944,
            5880731, 10642560, 13020235, 4626167,
            5474707, 13929812, 14136213, 9737945,
            10213059, 13083314, 14470546, 9421050
        };

        // For selecting the registry folder to save recent colors.
        public static string RegistryFolder { get; set; } = "RecentColorsDlg";

        /// <summary>
        /// Entry names run "RecentColor0" to "RecentColor15".
        /// </summary>
        private static string EntryName(int i) => "RecentColor" + i.ToString();

        /// <summary>
        /// Initializes the color dialog with the MRU colors (or the defaults if none).
        /// </summary>
        public static void InitDialog(ColorDialog cd)
        {
            if (cd == null)
            {
                throw new ArgumentNullException();
            }

            // A missing Count reads as 0, which falls through to the default colours.
            int count = Registry.Default.ReadValue(RegistryFolder, "Count", 0);
            count = Math.Min(count, MaxColors);

            int[] colors = new int[count];

            // Entries are stored as HTML strings but CustomColors takes Win32 BGR ints. For
            // example, "#FF0000" becomes Color red, and ToWin32 gives 0x0000FF = 255.
            for (int i = 0; i < count; i++)
            {
                // Read the stored color in #RRGGBB format.
                var colorString = Registry.Default.ReadValue(RegistryFolder, EntryName(i), string.Empty);

                // Convert from "#RRGGBB" to .NET Color, then from Color to Win32 BGR int.
                var size = ColorTranslator.FromHtml(colorString);
                colors[i] = ColorTranslator.ToWin32(size);
            }

            if (count == 0)
            {
                // If there's nothing in MRU, seed with the default custom colors.
                colors = DefaultColors;
            }

            cd.CustomColors = colors;
        }

        /// <summary>
        /// Saves the custom colors of the dialog into the MRU.
        /// </summary>
        /// <param name="cd">The <see cref="ColorDialog"/> in question.</param>
        public static void SaveDialog(ColorDialog cd)
        {
            if (cd == null)
            {
                throw new ArgumentNullException();
            }

            // Trailing white slots are dropped. With 16 slots of which the last 10 are white,
            // count becomes 6.
            int count = cd.CustomColors.Length;

            // Trim trailing white entries so that we don't accumulate extraneous white entries.
            for (; count > 0 && cd.CustomColors[count - 1] == White; count--) { }

            // Count is written before the entries. Entries beyond count left from earlier saves
            // stay in the registry but are not read back.
            Registry.Default.WriteValue(RegistryFolder, "Count", count);

            for (int i = 0; i < count; i++)
            {
                Color c = ColorTranslator.FromWin32(cd.CustomColors[i]);
                string aColor = ColorTranslator.ToHtml(c);

                Registry.Default.WriteValue(RegistryFolder, EntryName(i), aColor);
            }
        }

        /// <summary>
        /// 0xFFFFFF, white in Win32 BGR form.
        /// </summary>
        const int White = 16777215;
    }
}
