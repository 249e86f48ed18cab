/*
 * Klartext converter for encoding names. It pairs each name with the EncodingConverter description
 * at the same index, which holds because both lists use the same code-page sort.
 */
using System.Linq;
using System.Text;

namespace BriveVik.Common.TypeConverter
{
  public class EncodingNameConverter : KlartextTypeConverter
  {
    public EncodingNameConverter()
      : base(EncodingNameConverter.GetEncodingNames(), EncodingConverter.GetEncodingDescriptions())
    {
    }

    public static object[] GetEncodingNames()
    {
      object[] objArray = EncodingConverter.GetEncodingInfosSorted().Select<EncodingInfo, string>((_encInfo => _encInfo.Name)).ToArray<string>();
      return objArray;
    }
  }
}
