/*
 * Defines event argument types for style template changes: one carries no data, and the other
 * extends the standard property-changed arguments with the changed object and its values before
 * and after the change.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates {
    public class StyleTemplateChangedEventArgs : EventArgs {
        public StyleTemplateChangedEventArgs() {
        }
    }

    public class StyleTemplatePropertyChangedEventArgs : PropertyChangedEventArgs {
        public StyleTemplatePropertyChangedEventArgs(string propertyName, object target, object oldValue, object newValue)
            : base(propertyName) {
            Target = target;
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// All three values are fixed in the constructor and have private setters, so every handler
        /// sees the same values.
        /// </summary>
        public object Target { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }
}
