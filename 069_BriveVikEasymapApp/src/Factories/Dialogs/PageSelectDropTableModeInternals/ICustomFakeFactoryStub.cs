using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals {

    /// <summary>
    /// Placeholder factory entry shown in table drop mode; it builds the real factory on request.
    /// </summary>
    public interface ICustomFakeFactoryStub {

        /// <summary>
        /// Key identifies the entry; Caption and Category are shown to the user.
        /// </summary>
        string Key { get; }

        string Caption { get; }

        string Category { get; }

        ElementFactory CreateFactory(EMDocument docuemnt, IGeocoderKopplungDefinition kopplungDef, ILTComponent dataSource, IEnumerable<string> preselectedColumns);

        /// <summary>
        /// Whether the entry is offered for this data source and these columns.
        /// </summary>
        bool IsAvailable(EMDocument document, ILTComponent dataSource, IEnumerable<string> preselectedColumns);

        /// <summary>
        /// Whether a link definition is needed, and whether only a map-bound one, or any but a
        /// map-bound one, is allowed.
        /// </summary>
        RequiresKopplungDefinitionResults RequiresKopplungDefinition(EMDocument docuemnt, ILTComponent dataSource, IEnumerable<string> preselectedColumns);

        /// <summary>
        /// Filters the layers offered in the link definition.
        /// </summary>
        bool CanUseLayerInKopplungDefinition(GeographicLayer gl);
    }

    public enum RequiresKopplungDefinitionResults {
        No = 0,
        Yes = 1,
        YesMapBoundOnly = 2,
        YesExceptMapBound = 3,
        /// <summary>
        /// No link definition is needed (same as No).
        /// </summary>
        None = No,
        /// <summary>
        /// A link definition is needed; its page is the last one (OK).
        /// </summary>
        ShowOk = 4,
        /// <summary>
        /// A link definition is needed; further pages follow (Next).
        /// </summary>
        ShowNext = 5
    }
}
