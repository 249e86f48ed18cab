using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.WinApi;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Defines a single control for providing an editor.
    /// </summary>
    /// <remarks>
    /// This intercface is for when you only need to provide one control, 
    /// which is both necessary and sufficient for your object to be edited, 
    /// though more complex implementations are of course possible. 
    /// The caller is expected to know how long to call its PropertyPages, 
    /// as that depends on how widely it uses the object; 
    /// the editor should not dispose it unless it's the only owner and the object is is disposed, 
    /// or there's some other strong reason for it to initiate the disposal.
    /// </remarks>
    public interface ISimplePropertyPageSupport
    {
        /// <summary>
        /// The caller disposes the returned controls unless CallerShouldDisposePropertyPages says
        /// the object owns them.
        /// </summary>
        IEnumerable<Control> CreatePropertyPages();
    } // ISimplePropertyPageSupport
    /// <summary>
    /// Callers should check SupportsCreatePropertyPagesForMultiple with the same objects before
    /// asking for a shared editor for several objects at once.
    /// </summary>
    public interface IExtendedPropertyPageSupport : ISimplePropertyPageSupport
    {
        bool SupportsCreatePropertyPagesForMultiple(IEnumerable<object> objs);
        IEnumerable<Control> CreatePropertyPagesForMultiple(IEnumerable<object> objs);
    } // IExtendedPropertyPageSupport
    public interface IPropertyPageSupport
    {
        /// <summary>
        /// When the user creates a dialog to edit this property, 
        /// this property is created to allow him to assign a value to the object being edited. 
        /// </summary>
        Control PropertyPage { get; }
    } // IPropertyPageSupport
    /// <summary>
    /// Tells the caller whether it must dispose the pages it gets, or must leave them to the
    /// object.
    /// </summary>
    public enum PropertyPageOwnership
    {
        /// <summary>
        /// indicates that the owner of the object is the caller,
        /// and it is the job of the caller to dispose of it when its job is done.
        /// </summary>
        Caller, 
        /// <summary>
        /// indicates thta the owner of the object is the object itself,
        /// and it is the job of the object to dispose of it when the object obtains ownership of it 
        /// (usually the earliest time if multiple instances of it are requested, 
        /// that being the first one it is disposed).
        /// </summary>
        Object
    } // PropertyPageOwnership
    public interface IPropertyPageSupportOwnership
    {
        PropertyPageOwnership GetPropertyPageOwnership();
    } // IPropertyPageSupportOwnership
    public static class SimplePropertyPageSupportExtensions
    {
        /// <summary>
        /// Returns true unless the object implements IPropertyPageSupportOwnership and reports
        /// Object ownership.
        /// </summary>
        public static bool CallerShouldDisposePropertyPages(this ISimplePropertyPageSupport spps)
        {
            IPropertyPageSupportOwnership p = spps as IPropertyPageSupportOwnership;
            // Implementations that don't declare ownership leave disposal to the caller, so only
            // an explicit Object answer keeps the caller from disposing the pages.
            return !(spps is IPropertyPageSupportOwnership) || p.GetPropertyPageOwnership() == PropertyPageOwnership.Caller;
        } // CallerShouldDisposePropertyPages
    } // SimplePropertyPageSupportExtensions
    /// <summary>
    /// Text shown alongside an editor to describe the object and guide the user while editing it.
    /// </summary>
    public interface IEditingMetaDescription
    {
        string ObjectDescription { get; }
        string EditHints { get; }
    } // IEditingMetaDescription
} // BriveVik.Common.Interfaces
