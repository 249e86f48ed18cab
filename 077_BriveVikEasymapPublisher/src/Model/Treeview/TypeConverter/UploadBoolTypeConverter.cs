/*
 * Converter for a bool: true and false go with the upload and don't-upload resource texts, in that
 * order, to the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class UploadBoolTypeConverter : KlartextTypeConverter
  {
    public UploadBoolTypeConverter()
        : base(new object[] { true, false },
              new string[] { Resources.UploadEnumUpload, Resources.UploadEnumDontUpload })
    {
    }
  }
}
