using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// The implementing element provides virtual visual childs.
    /// The virtual childs has an internal meaning for the
    /// application.
    /// </summary>
    public interface IVirtualChildProvidingLayer : ILTHasVirtualChilds
    {
        IVirtualChild GetVChild(int index);
        IVirtualChild GetVChild(object key);
        /// <summary>
        /// Valid indices run from 0 to VChildCount - 1.
        /// </summary>
        int VChildCount { get; }
               
        bool ContainsVChild(object key);
        /// <summary>
        /// A child can exist before its visual component has been generated.
        /// </summary>
        bool IsVChildGenerated(object key);
    }
}
