namespace BriveVik.Data.Common.Columns.Reference
{
    /// <summary>
    /// Chooses how reference keys are compared: as plain values or as numbers.
    /// </summary>
    public enum ReferenceMatchType
    {
        Normal,
        Numeric,
        /// <summary>Only rows with a matching key are kept.</summary>
        Restricting,
        /// <summary>Rows without a matching key are kept too.</summary>
        Expanding,
        /// <summary>The key must match exactly.</summary>
        ExactMatch,
        /// <summary>The foreign key starts with the local key.</summary>
        StartsWith,
        /// <summary>The nearest key is taken when none matches exactly.</summary>
        NearestMatch,
        /// <summary>Matches on the one key column, as Normal.</summary>
        MatchOnSingleColumn,
        /// <summary>As Normal, but only the first matching foreign row is used.</summary>
        FindFirst,
        /// <summary>Keys are compared as texts, ignoring case ("ab" finds "AB").</summary>
        EqualStringIgnoreCase,
        /// <summary>Matches as Normal; used by the territory planning's lookups of the
        /// structures' own tables.</summary>
        FilterColumnExists,
    }

}
