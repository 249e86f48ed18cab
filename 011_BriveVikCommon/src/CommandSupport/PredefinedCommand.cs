/*
 * Defines a Command variant whose constructors each pass their arguments to the matching Command
 * constructor and then set ShouldSerializeProperties to false, so every instance ends with that
 * flag off however it was built, including through the text-only constructor, which chains through
 * the name-and-text one.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace BriveVik.Common.CommandSupport
{
    public class PredefinedCommand : Command
    {
        public PredefinedCommand() {
            // This runs after the base constructor, so it replaces any value the base constructor
            // assigned to the flag.
            this.ShouldSerializeProperties = false;
        }

        public PredefinedCommand(System.ComponentModel.IComponent component) : base(component) {
            this.ShouldSerializeProperties = false;
        }

        public PredefinedCommand(string Name, string Text) : base(Name, Text) {
            this.ShouldSerializeProperties = false;
        }

        public PredefinedCommand(string Name, string Text, bool bSupportsMultiselect) : base(Name, Text, bSupportsMultiselect) {
            this.ShouldSerializeProperties = false;
        }

        public PredefinedCommand(string Name, string Text, bool bSupportsMultiselect, System.EventHandler onClick) : base(Name, Text, bSupportsMultiselect, onClick) {
            this.ShouldSerializeProperties = false;
        }

        /// <summary>
        /// Constructor for creating a simple Command when a Name is not required.
        /// </summary>
        /// <param name="text">the command text property to set</param>
        public PredefinedCommand(string text) : this(null, text) { }
    }
}
