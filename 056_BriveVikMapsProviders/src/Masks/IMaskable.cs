/*
 * Two levels of mask support: ISimpleMaskable holds a settable mask, and IMaskable adds a
 * MaskChanged weak event that is itself a settable property.
 */
using BriveVik.Common.EventsHandling;
using System.Xml.Serialization;


namespace BriveVik.Maps.Providers.Masks
{
    public delegate void MaskChangedEventHandler(object sender, MaskChangedEventArgs e);

    public interface IMaskable: ISimpleMaskable
    {
        #region Interface IMaskable

        WeakEvent<MaskChangedEventHandler> MaskChanged
        {
            get;
            set;
        }

        #endregion
    }

    public interface ISimpleMaskable
    {
        #region Interface ISimpleMaskable

        IMask Mask { get; set; }
        
        #endregion
    }
}
