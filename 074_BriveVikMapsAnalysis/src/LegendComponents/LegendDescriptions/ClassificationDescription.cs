/*
 * A classification legend: a fixed list of class entries plus the shared classification settings,
 * also exposed as an ILegendEntryListDescription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    [DebuggerDisplay ("Entries={Entries}, Type{GetType()}")]
    public class ClassificationDescription : BaseClassificationDescription, ILegendEntryListDescription {

        public ClassificationDescription (IEnumerable<ClassEntry> entries) {
            // Copies the sequence into a new list, so later changes to the source do not reach
            // Entries; a null sequence throws ArgumentNullException.
            this.Entries = new List<ClassEntry>(entries);
        }

        public IReadOnlyList<ClassEntry> Entries {
            get;
        }

        IReadOnlyList<ILegendListEntry> ILegendEntryListDescription.Entries => this.Entries;

        public override DescriptionType DescriptionType {
            get {
                return ClassificationDescription.DescriptionType_ClassificationDescription;
            }
        }


        /// <summary>
        /// Keyed by the class name; DescriptionConverter compares description types against this
        /// instance.
        /// </summary>
        public static readonly DescriptionType DescriptionType_ClassificationDescription = new DescriptionType(typeof(ClassificationDescription).Name);
    }
}
