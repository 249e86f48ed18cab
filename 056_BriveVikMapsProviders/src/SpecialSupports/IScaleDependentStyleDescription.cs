/*
 * Describes a scale-dependent style by name, caption and category, with visibility that can be
 * switched where it is supported.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public enum ScaleDependentStyleCategories
    {
        /// <summary>
        /// Values run from 0 to 4 by position, and aliases reuse them: Linear equals Line (3), and
        /// Symbols equals Symbol (2).
        /// </summary>
        None,
        Text,
        Symbol,
        Line,
        Border,

        // Other names the callers use for the values above.
        Unknown = None,
        NotSpecifiedScaleDependentStyleCategory = None,
        Textual = Text,
        Punctiform = Symbol,
        Symbols = Symbol,
        Linear = Line
    }

    public interface IScaleDependentStyleDescription: IScaleDependentStyle
    {
        #region Interface IScaleDependentStyleDescription

        string Name
        {
            get;
        }

        string Caption
        {
            get;
        }

        ScaleDependentStyleCategories Category
        {
            get;
        }

        bool VisibilitySupported { get;  }
        bool Visible { get; set; }

        #endregion
    }
}
