/*
 * Category record, plus a rename variant that adds a new name and description. Equality and the
 * hash code use only Name, so ID, sort order and date are ignored when comparing.
 */
using System;
using System.Runtime.Serialization;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class RenameCategoryEntryModel : CategoryEntryModel
    {
        [DataMember]
        public string NewName { get; set; }
        [DataMember]
        public string NewDescription { get; set; }
    }

    [DataContract]
    public class CategoryEntryModel
    {
        public CategoryEntryModel() { }
        [DataMember]
        public Guid CategoryID { get; set; }
        [DataMember]
        public DateTime Modified { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int SortOrder { get; set; }
        [DataMember]
        public string Description { get; set; }
        /// <summary>
        /// A RenameCategoryEntryModel equals a plain entry with the same Name, and two null Names
        /// are equal. Any other type falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CategoryEntryModel )
                return this.Name == ((CategoryEntryModel)obj).Name;

            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // A null Name just hashes the prefix, so no exception occurs. Equal Names give equal
            // hashes, as Equals requires.
            return ("CategoryEntryModel: " + this.Name).GetHashCode();
        }
    }
}
