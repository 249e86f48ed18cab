/*
 * Formats bool values, centred and with no options: the state strings are empty, LoadState and
 * Clear do nothing, and no settings page is offered.
 */
using System;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
    public class BooleanFormatSetting : BaseFormatSetting
    {
        public BooleanFormatSetting()
        {
        }


        public override void Clear()
        {
        }
        public override string Name
        {
            get { return FormatSettings_Resources.JaNein; }
        }

        public override Type[] SupportedTypes
        {
            get { return new Type[] { typeof(bool) }; }
        }


        /// <summary>
        /// A bool? type is Nullable&lt;bool&gt;, which neither equals nor derives from bool, so it
        /// is rejected.
        /// </summary>
        public override bool IsTypeSupported(Type t)
        {
            foreach (Type st in this.SupportedTypes)
                if (t.IsSubclassOf(st) || st == t)
                    return true;
            return false;
        }

        public override Type DefaultType
        {
            get { return typeof(bool); }
        }

        public override FormatAllignment FormatAllignment
        {
            get { return FormatAllignment.Center; }
        }

        /// <summary>
        /// bool does not implement IFormattable, so InternalFormat ignores this empty string and
        /// uses ToString, giving "True" or "False".
        /// </summary>
        public override string FormatString
        {
            get
            {
                string format = "";

                return format;
            }
        }

        public override void LoadState(string val)
        {
        }

        public override string SaveState()
        {
            return "";
        }


        /// <summary>
        /// Returning Name lets lists of settings show the display text.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        public override WizardPage SettingsControl
        {
            get { return null; }
        }
    }
}
