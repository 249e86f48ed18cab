using System;
using BriveVik.Charts;

namespace BriveVik.Charts {
    /// <summary>
    /// Helferlein für die Negativwertbehandlung
    /// </summary>
    public static class NegativeValueHandlingHelper {
        /// <summary>
        /// Negativ-Wert-Handling
        /// </summary>
        /// <param name="d">Potentielle Zahl</param>
        /// <param name="nvh">Behandlungsart</param>
        /// <returns>Der 'fixxierte' Wert</returns>
        public static double? DoNegativeValueHandling(double? d, BriveVik.Charts.NegativeValueHandling nvh) {
            // Null, zero and positive values pass through unchanged. NaN fails the ">= 0" test and
            // reaches the switch, where SetTo0 turns it into 0.
            if (!d.HasValue || d >= 0) { return d; }
            switch (nvh) {
                case NegativeValueHandling.UseAbsoluteValues: {
                        // For example, -3.5 becomes 3.5.
                        return Math.Abs(d.Value);
                    }
                case NegativeValueHandling.SetTo0: {
                        return 0;
                    }
            }
            // Leave, and any mode not handled above, keeps the negative value as it is.
            return d;
        }
    }
    /// <summary>
    /// Charttypen. die "nur" sizeperc/Proportionen zeigen, lassen die Behandlung negativer Werte zu.
    /// </summary>
    public class NegativeValueHandlingTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter {
        /// <summary>
        /// ctor
        /// </summary>
        public NegativeValueHandlingTypeConverter()
            : base(new object[] { NegativeValueHandling.UseAbsoluteValues, NegativeValueHandling.SetTo0 },
                    new string[] { Charts.AbsolutwerteBetrachten, Charts.Wie0Behandeln }) {
        }
    }
    /// <summary>
    /// Charttypen, die kein WachstumNach_H haben
    /// </summary>
    public class NegativeValueHandlingTypeConverter2 : BriveVik.Common.TypeConverter.KlartextTypeConverter {
        /// <summary>
        /// ctor
        /// </summary>
        public NegativeValueHandlingTypeConverter2()
            : base(new object[] { NegativeValueHandling.Leave, NegativeValueHandling.UseAbsoluteValues, NegativeValueHandling.SetTo0 },
                    new string[] { Charts.Zulassen, Charts.AbsolutwerteBetrachten, Charts.Wie0Behandeln }) {
        }
    }

}
