/*
 * Exposes a stroke only as a sequence of CSS parameters.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common {
    internal interface IStroke {
        IEnumerable<ICssParameter> CssParameters { get; }
    }
}
