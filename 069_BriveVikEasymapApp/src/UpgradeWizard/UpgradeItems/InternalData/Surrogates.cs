/*
 * Plain value records for the upgrade wizard's internal data: type conversions with search
 * patterns, macro updates and legend type updates. Because they are structs, their string and
 * sequence fields are null in a default instance.
 */
using System.Collections.Generic;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.InternalData {
#pragma warning disable IDE1006 // Benennungsstile

    struct _TypeConversion {
        public string OldType;
        public string NewType;
        public IEnumerable<_SearchPattern> SearchPatterns;
    }

    struct _SearchPattern {
        public string Pattern;
        public string AttributName;
    }

    struct _MacroUpdateInfo {
        public string Alt;
        public string Neu;
        public string Verwendung;
        public string Provider;
    }

    struct _LegendeEM112Update {
        public string OldType;
        public string NewType;
    }
#pragma warning restore IDE1006 // Benennungsstile
}
