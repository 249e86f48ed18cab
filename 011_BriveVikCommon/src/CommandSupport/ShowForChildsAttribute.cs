using System;

namespace BriveVik.Common.CommandSupport
{
    /// <summary>
    ///     Attribute to define if this command has to be shown as a <see cref="ParentCommandModes">Dropdown of all
    ///     subcommands or as a collection of buttons</see>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ShowForChildsAttribute : Attribute
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ShowForChildsAttribute" /> class.
        /// </summary>
        public ShowForChildsAttribute()
            : this(ParentCommandModes.ShowAsChildsCommand)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ShowForChildsAttribute" /> class.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public ShowForChildsAttribute(ParentCommandModes mode)
        {
            Mode = mode;
        }

        /// <summary>
        ///     Gets or sets the mode.
        /// </summary>
        /// <value>The mode.</value>
        public ParentCommandModes Mode { get; set; }

        /// <summary>
        ///     Gets the mode.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="defaultIfMissing">The default if missing.</param>
        /// <returns></returns>
        public static ParentCommandModes GetMode(object obj, ParentCommandModes defaultIfMissing)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            // Inherited attributes count, so a base class mark applies to derived commands.
            object[] attrs = obj.GetType().GetCustomAttributes(typeof (ShowForChildsAttribute), true);
            // Returns the first attribute found; AttributeUsage allows only one per class.
            foreach (ShowForChildsAttribute a in attrs)
            {
                return a.Mode;
            }
            return defaultIfMissing;
        }

        /// <summary>
        ///     Gets the mode.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static ParentCommandModes GetMode(object obj)
        {
            // A class without the attribute is treated as Hide.
            return GetMode(obj, ParentCommandModes.Hide);
        }
    }
}
