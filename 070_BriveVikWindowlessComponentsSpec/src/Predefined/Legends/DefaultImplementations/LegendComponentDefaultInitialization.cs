/*
 * Extension method that gives a legend component a new LegendEntryListBuilder as its builder,
 * replacing any existing builder; a null component throws ArgumentNullException.
 */
#nullable enable
using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;

public static class LegendComponentDefaultInitialization
{
    public static void SetDefaultBuilder(this LegendComponent legendComponent)
    {
        if (legendComponent == null)
        {
            throw new ArgumentNullException(nameof(legendComponent));
        }

        legendComponent.LegendBuilder = new LegendEntryListBuilder();
    }
}
