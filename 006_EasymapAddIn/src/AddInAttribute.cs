/*
 * Exports the marked class as an IAddIn through MEF and carries its name and description as export
 * metadata, which AddInLoader reads back through IAddInDescription when it traces each add-in it
 * initializes.
 */
using System;
using System.ComponentModel.Composition;

namespace Easymap.AddIn
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AddInAttribute : ExportAttribute, IAddInDescription
    {
        public AddInAttribute(string name, string description)
            : base(typeof(IAddIn))
        {
            Name = name;
            Description = description;
        }

        public string Name { get; set; }

        public string Description { get; set; }
    }

}
