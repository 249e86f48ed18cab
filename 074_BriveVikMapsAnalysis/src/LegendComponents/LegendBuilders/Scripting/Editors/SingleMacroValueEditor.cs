/*
 * Script selector editor for a class label made of a single macro. It lets the base class set up
 * the control first. It then limits user-defined input to RowOnly and sets the dialog caption and
 * description from the scripting resources.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms.Scripting;
using BriveVik.Data.Common.Winforms.Scripting.UI;
using BriveVik.Data.Common.Winforms.TypeEditors;

using System.Collections.Generic;


namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors
    {
    public class SingleMacroValueEditor : ScriptSelectorWithDefaultsEditor
        {
        protected override void OnControlCreated(ScriptSelectorWithDefaults control, System.ComponentModel.ITypeDescriptorContext context)
            {
            base.OnControlCreated(control, context);
            // Set after the base call, so these values override whatever the base configured.
            control.UserDefinedOption = UserDefinedOptions.RowOnly;
            control.DialogCaption = Scripting_Resources.DlgEditClassLabelTitle;
            control.DialogDescription = Scripting_Resources.DlgEditClassLabelDescriptionSingleMacro;
            }

        IEnumerable<WellKnownMacroParts> GetPredefinedMacroInsertion()
            {
            yield return WellKnownMacroParts.ShowBezeichnungen;
            yield return WellKnownMacroParts.ShowKlassengrenzen2;
            yield return WellKnownMacroParts.ShowBelegung;
            yield return WellKnownMacroParts.ShowKlassensummeAbsolut;
            yield return WellKnownMacroParts.ShowKlassensummeProzentual;
            }
        }
     }
