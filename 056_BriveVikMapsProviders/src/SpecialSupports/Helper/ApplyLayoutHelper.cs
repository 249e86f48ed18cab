/*
 * Copies the look of one geographic structure onto another. It first tries the provider's own
 * layout transfer. That path applies only when both structures have exactly the same type, the
 * destination implements IApplyLayout, and both are logical layers. If the path does not apply or
 * reports false, each source element's brush is copied to the destination element with the same
 * key.
 */
using System;
using System.Threading.Tasks;
using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SpecialSupports.Helper
{
    public class ApplyLayoutHelper
    {
        public static async Task ApplyLayoutAsync(IGeographicStructure source, IGeographicStructure destination, IExecutionContext executionContext)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (destination == null) throw new ArgumentNullException("destination");

            if (await RestoreStateProviderBased(source, destination, executionContext))
            {
                return;
            }

            RestoreStateCommon(source, destination);
        }

        static async Task<bool> RestoreStateProviderBased(IGeographicStructure source, IGeographicStructure destination, IExecutionContext executionContext)
        {
            // Types are compared by assembly-qualified name, so a subclass, or the same type from
            // another assembly, does not qualify.
            string thisTypeName = destination.GetType().AssemblyQualifiedName;
            if (thisTypeName != source.GetType().AssemblyQualifiedName)
            {
                return false;
            }

            var dstApp = destination as IApplyLayout;
            if (dstApp == null)
            {
                return false;
            }

            var srcLayer = source as ILogicalLayer;
            if (srcLayer == null)
            {
                return false;
            }

            // Direct transfer from the single source layer, with the ExecutionContext passed
            // through.
            ApplyLayoutArgs ala = new ApplyLayoutArgs { LayoutSource = new[] { srcLayer }, UniqueDestination = true, LayoutTransferMode = LayoutTransferModes.Direct, ExecutionContext = executionContext };

            var dstLayer = destination as ILogicalLayer;
            if (dstLayer == null)
            {
                return false;
            }

            // The destination's result decides whether the common fallback still runs.
            return await dstApp.ApplyLayoutFromAsync(ala);
        }

        static void RestoreStateCommon(IGeographicStructure source, IGeographicStructure destination)
        {
            // embedded dictionary Brush->List of keys
            System.Collections.Generic.Dictionary<Brush, System.Collections.Generic.List<string>> brush2KeyList = new System.Collections.Generic.Dictionary<Brush, System.Collections.Generic.List<string>>(Common.Graphics.CommonBrushComparer.Instance);

            // First pass: source keys are grouped by brush, and the comparer makes equal brushes
            // share one list. Elements without mutual colouring or without a brush are skipped.
            foreach (ILayerElement lm in source.Elements)
            {
                var ced = lm as IColoredElementMutual;
                if (ced != null)
                {
                    Brush brush = ced.Brush;
                    if (brush != null)
                    {
                        brush2KeyList.AddToList(brush, lm.Key.ToString());
                    }
                }
            }

            // Second pass: each group's brush is set on the destination elements found by key
            // string. A lookup that gives no element with mutual colouring is skipped.
            foreach (var kvp in brush2KeyList)
            {
                Brush brush = kvp.Key;
                System.Collections.Generic.List<string> keyList = kvp.Value;
                foreach (string key in keyList)
                {
                    ILayerElement lm2 = destination.Elements[key];
                    var ced = lm2 as IColoredElementMutual;
                    if (ced != null)
                    {
                        ced.SetBrush(brush);
                    }
                }
            }
        }
    }
}
