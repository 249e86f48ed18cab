/*
 * Adds a settable MaskMode and a method through which the object is told that an inherited mask
 * has changed.
 */
using BriveVik.Projection;
using System.Xml.Serialization;


namespace BriveVik.Maps.Providers.Masks
{
    public interface IMaskableEx: IMaskable
    {
        #region Interface IMaskableEx

        MaskMode MaskMode { get; set; }

        void InformOnInheritedMaskChange(object sender, InheritedMaskChangedEventArgs e);

        #endregion
    }
}
