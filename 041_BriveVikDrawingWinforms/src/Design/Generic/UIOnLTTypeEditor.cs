/*
 * Lets any LTTypeEditor type with a parameterless constructor serve as a WinForms UITypeEditor:
 * the parameterless constructor creates the inner editor of type T and hands it to the wrapping
 * base class.
 */
using System.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Drawing.Winforms.Design.Generic
{
    /// <summary>
    /// Type-Editor auf Lt-Type-Editor-Basis.
    /// Generic-Block.
    /// </summary>
    public class UIOnLTTypeEditor<T> : UIOnLTTypeEditor
        where T : LTTypeEditor, new()
    {
        /// <summary>
        /// Static because it runs inside the base constructor call, before the instance exists.
        /// </summary>
        private static LTTypeEditor CreateInnerInstance()
        {
            var inst = (LTTypeEditor)TypeDescriptor.CreateInstance(
                null,
                typeof(T),
                null,
                null);
            return inst;
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public UIOnLTTypeEditor() : base(CreateInnerInstance())
        {
        }
    }
}
