/*
 * Two type converters pair enum values with display texts from ImageProcessingOptions_Resources.
 * Each one passes the KlartextTypeConverter base constructor a value array and a text array listed
 * in the same order.
 */
using System.ComponentModel;
using BriveVik.PTVConnector.Structs;
using BriveVik.Common.TypeConverter;
using System.Drawing.Design;
using BriveVik.Common.TypeEditors;
using BriveVik.PTVConnector;


namespace BriveVik.PTVConnector
{
    /// <summary>
    /// Typkonverter mit Klartextnamen für <see cref="ImageProcessingOptions"/>.
    /// </summary>
    public class ImageProcessingOptionsTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Offers only Automatic, Mixed and PureMetafile, so PureBitmap has no entry. Texts line up
        /// by position: the second text, Normal, stands beside Mixed, and SehrHochLangsam stands
        /// beside PureMetafile.
        /// </summary>
        public ImageProcessingOptionsTypeConverter()
            : base(
            new object[] 
            { 
                ImageProcessingOptions.Automatic,
                ImageProcessingOptions.Mixed,
                ImageProcessingOptions.PureMetafile },
              new string[] 
              {
                  Structs.ImageProcessingOptions_Resources.Automatisch,
                  Structs.ImageProcessingOptions_Resources.Normal,
                  Structs.ImageProcessingOptions_Resources.SehrHochLangsam }
              )
        {
        }
    }


    /// <summary>
    /// Typkonverter mit Klartextnamen für die Bildqualität auf dem Bildschirm.
    /// </summary>
    public class ScreenImageProcessingOptionsTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Offers the two ScreenImageProcessingOptions values Low and High, with the texts Niedrig
        /// and Hoch at the same positions.
        /// </summary>
        public ScreenImageProcessingOptionsTypeConverter()
            : base(
            new object[] 
            { 
                ScreenImageProcessingOptions.Low,
                ScreenImageProcessingOptions.High },
              new string[] 
              {
                  Structs.ImageProcessingOptions_Resources.Niedrig,
                  Structs.ImageProcessingOptions_Resources.Hoch }
              )
        {
        }
    }
}
