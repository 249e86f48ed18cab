/*
 * Lets an exception class declare how its error message should be shown, and reads that choice
 * back for a type or an exception instance.
 */
using System;
using System.Linq;

namespace BriveVik.Common.Logging
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DisplayErrorMessageAttribute : Attribute
    {
        /// <summary>
        /// Applying the attribute without arguments selects MessageBox.
        /// </summary>
        public DisplayErrorMessageAttribute()
          : this(DisplayErrorMessageModes.MessageBox)
        {
        }

        public DisplayErrorMessageAttribute(DisplayErrorMessageModes mode) => DisplayErrorMessageMode = mode;

        public DisplayErrorMessageModes DisplayErrorMessageMode { get; private set; }

        /// <summary>
        /// Inherited attributes count, so a derived exception takes its base class's mode; with no
        /// attribute anywhere the result is Default.
        /// </summary>
        public static DisplayErrorMessageModes GetDisplayErrorMessageMode(Type t) => !(t.GetCustomAttributes(typeof(DisplayErrorMessageAttribute), true).FirstOrDefault() is DisplayErrorMessageAttribute messageAttribute) ? DisplayErrorMessageModes.Default : messageAttribute.DisplayErrorMessageMode;

        public static DisplayErrorMessageModes GetDisplayErrorMessageMode(Exception ex)
        {
            if (ex == null)
                throw new ArgumentNullException(nameof(ex));
            return DisplayErrorMessageAttribute.GetDisplayErrorMessageMode(ex.GetType());
        }
    }
}
