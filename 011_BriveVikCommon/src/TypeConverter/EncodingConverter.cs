/*
 * Klartext converter whose values are Encoding objects and whose descriptions read
 * "codepage<TAB>display name". Both arrays come from the same code-page ordering, so index i of
 * one matches index i of the other.
 */
using System.Linq;
using System.Text;

namespace BriveVik.Common.TypeConverter
{
  public class EncodingConverter : KlartextTypeConverter
  {
    public EncodingConverter()
      : base(EncodingConverter.GetEncodings(), EncodingConverter.GetEncodingDescriptions())
    {
    }

    public static EncodingInfo[] GetEncodingInfosSorted()
    {
      // Ordering by code page keeps every array built from this list parallel.
      return Encoding.GetEncodings().OrderBy<EncodingInfo, int>((_encInfo => _encInfo.CodePage)).ToArray<EncodingInfo>();
    }

    public static object[] GetEncodings()
    {
      return EncodingConverter.GetEncodingInfosSorted().Select<EncodingInfo, Encoding>((_encInfo => _encInfo.GetEncoding())).Cast<object>().ToArray<object>();
    }

    public static string[] GetEncodingDescriptions()
    {
      return EncodingConverter.GetEncodingInfosSorted().Select<EncodingInfo, string>((_encInfo => string.Format("{0}\t{1}", (object) _encInfo.CodePage, (object) _encInfo.DisplayName))).ToArray<string>();
    }
  }
}
