using System.Drawing.Design;
using System.ComponentModel;

namespace BriveVik.Drawing.Winforms.Design.Generic
{
    /// <summary>
    /// Interaction with an <see cref="UITypeEditor"/> set as Editor- and Converter-Type.
    /// </summary>
    /// <typeparam name="T">UITypeEdior to use</typeparam>
    public class LTOnUITypeEditor<T> : LTOnUITypeEditor where T : UITypeEditor, new()
    {
        /// <summary>
        /// Creates the inner <see cref="UITypeEditor"/> instance for use with the 
        /// container base class.
        /// </summary>
        /// <returns>A new UITypeEditor of Type T</returns>
        private static UITypeEditor CreateInnerInstance()
        {
            // TypeDescriptor.CreateInstance is used instead of new T() so a registered
            // TypeDescriptionProvider can supply a substitute instance; with no provider it falls
            // back to the type's constructor.
            var tAll = TypeDescriptor.CreateInstance(null, typeof(T), null, null);
            // The cast throws InvalidCastException if a provider returns an object that is not a
            // UITypeEditor.
            var tUITE = (UITypeEditor)tAll;

            return tUITE;
        }

        /// <summary>
        /// Default constructor to create a new LTOnUITypeEditor based on UITypeEditor Type T.
        /// </summary>
        public LTOnUITypeEditor() : base(CreateInnerInstance()) { }
    }
}
