/*
 * Builds the choices and dialog setup for editing a multi-column legend row label. The converter
 * looks for a macro-part filter, first on the instance being edited and then as a service of the
 * type-descriptor context. If it finds one, it offers only those fixed predefined macro parts that
 * the filter accepts, each turned into its macro text; if not, it falls back to the base class
 * list. After the base class creates the selector control, the editor sets its user-macro option
 * and takes the dialog caption and description from resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Data.Common.Winforms.Scripting.UI;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors
{
    public class MultiColumnLegendRowConverter : BaseClassLabelConverter
    {
        private IWellKnownMacroPartFilter GetFilter(ITypeDescriptorContext context)
        {
            // The edited instance takes precedence and the context service is only the fallback. A
            // null context makes both steps give null, which sends GetStandardValues to the base
            // list.
            var filter = (context?.Instance as IWellKnownMacroPartFilter);
            if (filter != null)
                return filter;

            var f = context?.GetService<IWellKnownMacroPartFilter>();
            return f;
        }

        protected StandardValuesCollection FilterStandardValues(IWellKnownMacroPartFilter filter)
        {
            var flt = new List<string>();
            // The result keeps the order of Predefs, minus the parts the filter rejects. If the
            // filter accepts none, an empty collection comes back and the base list is not used.
            foreach (var p in Predefs)
            {
                if(filter.IsApplicable(p))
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
            WellKnownMacroParts.MusterAnfang, 
            WellKnownMacroParts.ShowKlassengrenzen, 
            WellKnownMacroParts.ShowBezeichnungen,
            WellKnownMacroParts.ShowBelegungGeklammert, 
            WellKnownMacroParts.ShowKlassensummeAbsolutGeklammert,
            WellKnownMacroParts.ShowKlassensummeProzentualGeklammert,
            WellKnownMacroParts.Von,
            WellKnownMacroParts.Bis
        };
    }

    public class MultiColumnLegendRowEditor : ScriptSelectorWithDefaultsEditor
    {
        protected override void OnControlCreated(ScriptSelectorWithDefaults control, ITypeDescriptorContext context)
        {
            // The base setup runs first, so the option, caption and description set below are the
            // values left on the control.
            base.OnControlCreated(control, context);
            control.UserDefinedOption = UserDefinedOptions.DefinedUserMacroChange;
            control.DialogCaption = Scripting_Resources.DlgEditClassLabelTitle;
            control.DialogDescription = Scripting_Resources.DlgEditClassLabelDescription;
        }

        private IEnumerable<WellKnownMacroParts> GetPredefinedMacroInsertion()
        {
            yield return WellKnownMacroParts.MusterAnfang;
            yield return WellKnownMacroParts.ShowKlassengrenzen;
            yield return WellKnownMacroParts.ShowBezeichnungen;
            yield return WellKnownMacroParts.ShowBelegung;
            yield return WellKnownMacroParts.ShowKlassensummeAbsolut;
            yield return WellKnownMacroParts.ShowKlassensummeProzentual;
        }
    }
}
