/*
 * Supplies a fixed list of anchor values for display and gives each one its readable text. The two
 * arrays are matched by position, so each array must keep the same order and the same number of
 * entries, ten here.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Layers
{
    public class AnchorStylesExtTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Four corner combinations are listed besides the single sides. None is paired with the
        /// Zentriert text and Default with the Standard text.
        /// </summary>
        public AnchorStylesExtTypeConverter():base(new object[] {
            AnchorStylesExt.Default,
            AnchorStylesExt.Left,
            AnchorStylesExt.Right,
            AnchorStylesExt.Top,
            AnchorStylesExt.Bottom,
            AnchorStylesExt.Top | AnchorStylesExt.Left,
            AnchorStylesExt.Bottom | AnchorStylesExt.Left,
            AnchorStylesExt.Top | AnchorStylesExt.Right,
            AnchorStylesExt.Bottom | AnchorStylesExt.Right,
            AnchorStylesExt.None},
            new string[] {AnchorStylesExt_Resources.Standard,
				AnchorStylesExt_Resources.Links,
				AnchorStylesExt_Resources.Rechts,
				AnchorStylesExt_Resources.Oberhalb,
				AnchorStylesExt_Resources.Unterhalb,
				AnchorStylesExt_Resources.LinksOberhalb,
				AnchorStylesExt_Resources.LinksUnterhalb,
				AnchorStylesExt_Resources.RechtsOberhalb,
				AnchorStylesExt_Resources.RechtsUnterhalb,
				AnchorStylesExt_Resources.Zentriert})
        {
        }
    }
}
