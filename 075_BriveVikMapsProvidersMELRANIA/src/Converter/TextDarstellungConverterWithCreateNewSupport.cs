/*
 * Extends the text-style converter so that, in a single selection, the value 65535 creates a new
 * text style. The new style is seeded with the one currently set, and its number is returned
 * instead.
 */
using System;
using System.ComponentModel;

using System.Globalization;

using BriveVik.Maps.Providers.MELRANIA.Element.Helper;

namespace BriveVik.Maps.Providers.MELRANIA.Converter
{
    public class TextDarstellungConverterWithCreateNewSupport : TextDarstellungConverter
    {

        /// <summary>
        /// Create-new is offered only when one object is edited.
        /// </summary>
        protected override bool AllowCreateNew(bool multiselect)
        {
            return (!multiselect);
        }

        #region methods
        /// <summary>
        /// Returns the text style stored on the edited instance, or null when the context, layer or
        /// value is missing, the value is not a ushort, or reading it throws.
        /// </summary>
        private BriveVik.BrinoVik.MTextdarstellung? GetCurrentValue(ITypeDescriptorContext context, MelraniaLogicalLayer layer)
        {
            if ((context?.PropertyDescriptor == null) || context == null || (context.Instance == null) || (layer == null))
                return null;

            try
            {
                var tmp = context.PropertyDescriptor.GetValue(context.Instance);
                if (!(tmp is ushort))
                    return null;

                var td = layer.Template.GetTextdarstellung((ushort)tmp);
                return td;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override object? ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var cv = base.ConvertFrom(context, culture, value);

            if (!(cv is ushort))
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false, false);
                return cv;
            }

            ushort retview = (ushort)cv;

            // Any real style number passes through unchanged; only 65535 leads to creation.
            if (retview != 65535)
                return retview;

            //Nachsehen, ob es einen neuen Darstellungsaufruf gibt
            var ll = GetLogLayerFromContext(context);

            // Without a logical layer there is no template to add a style to, so 65535 is returned
            // as it is.
            if (ll == null)
                return retview;

            //Neue erzeugen
            if (retview == 65535)
            {
                var current = GetCurrentValue(context, ll);
                retview = UICreateNewDarstellung.CreateNewTextdarstellung(ll, ll.Template, current, ll);
            }

            return retview;
        }

        #endregion
    }
}
