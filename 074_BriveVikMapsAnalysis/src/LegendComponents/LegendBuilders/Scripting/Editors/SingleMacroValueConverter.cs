/*
 * Offers macro strings as suggestions for a single macro value while still letting the user type
 * any other text. The suggestions come from a macro-part filter, found on the edited instance or
 * else as a context service, applied to a short fixed list of parts. Each accepted part becomes
 * its macro text; with no filter, the base converter's values are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors
{
    public class SingleMacroValueConverter : KlartextTypeConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning false keeps the field open to free text, so the listed macros are only
            // suggestions and not the only allowed values.
            return false;
        }

        private IWellKnownMacroPartFilter GetFilter(ITypeDescriptorContext context)
        {
            var filter = (context?.Instance as IWellKnownMacroPartFilter);
            if (filter != null)
                return filter;

            var f = context?.GetService<IWellKnownMacroPartFilter>();
            return f;
        }

        protected StandardValuesCollection FilterStandardValues(IWellKnownMacroPartFilter filter)
        {
            var flt = new List<string>();
            // If the filter accepts none of the four parts, the collection is empty and the base
            // values are not consulted.
            foreach (var p in Predefs)
            {
                if (filter.IsApplicable(p))
                {
                    flt.Add(p.ToMacro());
                }
            }

            return new StandardValuesCollection(flt);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var filter = GetFilter(context);
            if (filter != null)
                return FilterStandardValues(filter);

            return base.GetStandardValues(context);
        }

        static WellKnownMacroParts[] Predefs = {
            WellKnownMacroParts.ShowBezeichnungen, 
            WellKnownMacroParts.ShowKlassengrenzen2, 
            WellKnownMacroParts.ShowBelegung,
            WellKnownMacroParts.KeinText
        };
    }
}
