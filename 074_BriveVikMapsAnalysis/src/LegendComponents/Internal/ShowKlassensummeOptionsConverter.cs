/*
 * Offers the four ShowKlassensummeOptions values, Hide, Absolute, Percentual and Both, each with
 * its localized display text. Both arrays list them in the same order, so a text belongs to the
 * value at its position.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class ShowKlassensummeOptionsConverter : KlartextTypeConverter {
        public ShowKlassensummeOptionsConverter()
            : base(
                new object[] {
              ShowKlassensummeOptions.Hide,
              ShowKlassensummeOptions.Absolute,
              ShowKlassensummeOptions.Percentual,
              ShowKlassensummeOptions.Both,
          },
                new string[] {
              ShowKlassensummeOptionsConverter_Resources.ShowKlassensummeOptions_Hide,
              ShowKlassensummeOptionsConverter_Resources.ShowKlassensummeOptions_Absolute,
              ShowKlassensummeOptionsConverter_Resources.ShowKlassensummeOptions_Percentual,
              ShowKlassensummeOptionsConverter_Resources.ShowKlassensummeOptions_Both,
          }
            ) {
        }
    }
}
