/*
 * Context handed to IStyleTemplate.CreateStyle, combining scripting, service lookup and scripting
 * data with a read-only map of the feature's properties.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public interface IStyleGeneratorScriptingContext : IScriptingContext, IServiceProvider, IScriptingContextData
    {
		IReadOnlyDictionary<string, object> FeatureProperties { get; }
    }
}
