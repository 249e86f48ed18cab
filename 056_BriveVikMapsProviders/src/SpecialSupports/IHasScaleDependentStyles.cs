/*
 * Reports whether scale-dependent styles exist and lists their descriptions. It raises
 * ScaleDependentStylesChanged, carrying ScaleDependentStylesChangedArgs, when they change.
 */
using BriveVik.Drawing;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IHasScaleDependentStyles
    {
        #region Interface IHasScaleDependentStyles

        event EventHandler<ScaleDependentStylesChangedArgs> ScaleDependentStylesChanged;
        bool HasScaleDependentStyles();

        IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions();

        #endregion
    }
}
