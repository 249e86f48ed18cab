/*
 * Decides whether an analysis supplies tooltips, and adds the tooltip texts for a set of keys to a
 * tooltip event, splitting each text at the analysis's separator character.
 */
using BriveVik.WindowlessComponents;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis
{
    public class TooltipDefaultProcessing
    {
        /// <summary>
        /// True only for analyses that implement ITooltipProvidingAnalysis, have tooltips enabled
        /// and do not have all tooltips empty.
        /// </summary>
        public static bool ShouldProcessTooltips(Analysis a)
        {
            ITooltipProvidingAnalysis tpa = a as ITooltipProvidingAnalysis;
            if (tpa == null)
                return false; // nicht unser Thema

            if (!tpa.TooltipsEnabled)
                return false;

            if (tpa.AllTooltipsEmpty)
                return false;

            return true;
        }

        public static void ProcessTooltip(TooltipEventArgsF e, Analysis a, IEnumerable<object> keys)
        {
            ITooltipProvidingAnalysis tpa = a as ITooltipProvidingAnalysis;
            if (tpa == null)
                return; // nicht unser Thema

            if (!tpa.TooltipsEnabled)
                return;

            // An event already handled elsewhere gets no extra entries.
            if (e.Handled)
                return;

            foreach (var r in keys)
            {
                if (r == null)
                    continue;
                string text = tpa.GetTooltipText(r);
                if (string.IsNullOrWhiteSpace(text))
                    continue;
                // A separator of '\0' adds the whole text as one entry; otherwise each non-blank
                // part is added untrimmed, so with ';' the text 'Berlin;; 12' adds 'Berlin' and '
                // 12'.
                if (tpa.GetTooltipSeparator() == '\0')
                    e.AddTooltip(text);
                else
                {
                    string[] parts = text.Split(tpa.GetTooltipSeparator());
                    foreach (var part in parts)
                    {
                        if (string.IsNullOrWhiteSpace(part))
                            continue;
                        e.AddTooltip(part);
                    }
                }
            }
        }
    }
}
