using System;

namespace BriveVik.Data.Common.Indexing
{
    /// <summary>
    /// An index each of whose keys are associated with only one record.
    /// </summary>
    public class UniqueIndex : Index<object, int>, IIndex
    {
        /// <summary>
        /// Constructor to create an empty index.
        /// </summary>
        /// <param name="name"></param>
        public UniqueIndex(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Constructor to create an empty index that will hold the specified number of
        /// entries.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="capacity"></param>
        public UniqueIndex(string name, int capacity)
            : base(name, capacity)
        {
        }

        /// <summary>
        /// Read-only lookup: it exposes only a getter, so positions cannot be assigned through this
        /// indexer.
        /// </summary>
        public int this[object key]
        {
            // Returns the record position that the base index holds for this key.
            get { return base[key]; }
        }
    }
}
