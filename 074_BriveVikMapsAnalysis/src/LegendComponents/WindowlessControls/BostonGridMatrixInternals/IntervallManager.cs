/*
 * Turns intervals and values into fractional positions from 0 to 1 for a grid legend. Callers
 * register distinct intervals with AddIntervall and optionally set Minimum and Maximum, which also
 * cache a numeric double. GetRange then gives a Range in one of two ways. The rank-based way
 * counts registered intervals below or above the bounds. The scaled way places the bounds linearly
 * between the cached numeric minimum and maximum.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.BostonGridMatrixInternals
{
    using System.Diagnostics;
    using System.Collections.Generic;
    using BriveVik.Classify;
    using BriveVik.Common;
    using System.Data;
    using System.Linq;
    using BriveVik.Geometry;
    using System;

    [DebuggerDisplay("Intervalle={Intervalle}, Type{GetType()}")]
    class IntervallManager
    {
        [DebuggerDisplay("Von={Von}, Bis={Bis}, Type{GetType()}")]
        public class Intervall
        {
            public System.IComparable Von;
            public System.IComparable Bis;
            public override bool Equals(object obj)
            {
                // Equality is by value on both ends, so two separately built intervals with the
                // same Von and Bis are the same entry.
                var i = (Intervall)obj;
                return object.Equals(Von, i.Von) && object.Equals(Bis, i.Bis);
            }
            public override int GetHashCode()
            {
                // Identical ends cancel in the XOR, so every single-value interval such as 5..5
                // hashes to 0.
                var hc1 = Von?.GetHashCode() ?? 0;
                var hc2 = Bis?.GetHashCode() ?? 0;
                return hc1 ^ hc2;
            }
        }

        [DebuggerDisplay("AnteilVon={AnteilVon}, AnteilBis={AnteilBis}, Type{GetType()}")]
        public class Range
        {
            public float AnteilVon = 0;
            public float AnteilBis = 1;

            /// <summary>
            /// Mirrors both fractions, so 0.2..0.7 becomes 0.8..0.3.
            /// </summary>
            public Range GetInverted()
            {
                return new Range()
                {
                    AnteilVon = 1 - AnteilVon,
                    AnteilBis = 1 - AnteilBis
                };
            }
        }
        private List<Intervall> _intervalle = new List<Intervall>();

        public void Clear()
        {
            _intervalle.Clear();
        }

        static public Intervall ToIntervall(IComparable von, IComparable bis)
        {
            return new Intervall()
            {
                Von = von,
                Bis = bis
            };
        }

        static public Intervall ToIntervall(IComparable value)
        {
            return new Intervall()
            {
                Von = value,
                Bis = value
            };
        }

        public void AddIntervall(Intervall i)
        {
            if (i == null)
            {
                throw new ArgumentNullException(nameof(i));
            }
            // Duplicates by value are ignored, which keeps each interval counted once in the rank
            // fractions.
            if (_intervalle.Contains(i))
            {
                return;
            }
            _intervalle.Add(i);
        }

        public System.Collections.Generic.IEnumerable<Intervall> Intervalle
        {
            get { return _intervalle; }
        }

        /// <summary>
        /// Maps NaN, meaning no numeric value, to null so the scaled path can fall back to its
        /// default.
        /// </summary>
        static double? ToNullable(double d)
        {
            if (double.IsNaN(d))
            {
                return null;
            }
            return d;
        }

        public IComparable Minimum
        {
            get { return _min; }
            // Setting a bound also recomputes its cached double, so both properties must be set
            // before scaled ranges are meaningful.
            set
            {
                _min = value;
                _numMin = _min != null
                    ? ToNullable(NumericSimulation.ForceToDouble(_min, _min.GetType()))
                    :(double?)null;
            }
        }

        public IComparable Maximum
        {
            get { return _max; }
            set
            {
                _max = value;
                _numMax = _max != null
                    ? ToNullable(NumericSimulation.ForceToDouble(_max, _max.GetType()))
                    : (double?)null; ;
            }
        }
        IComparable _min;
        double? _numMin;
        IComparable _max;
        double? _numMax;

        /// <summary>
        /// Gives the share of intervals that lie below von: those with a null Von or a Von smaller
        /// than von. With intervals 1..2, 3..4 and 5..6 and von 3, only the first counts, which
        /// gives 1/3.
        /// </summary>
        float GetAnteilVonQualitativ(IComparable von)
        {
            if (von == null)
            {
                return 0;
            }
            if (_intervalle.Count == 0)
            {
                return 0;
            }
            var iZuklein = _intervalle.Where(_i => _i.Von == null || _i.Von.CompareTo(von) < 0).Count();
            return ((float)iZuklein) / _intervalle.Count;
        }

        /// <summary>
        /// Counts the intervals that reach past bis, meaning a null Bis or a Bis greater than bis,
        /// and returns the share of the rest. With the same three intervals and bis 4, only 5..6
        /// reaches past it, so the result is (3-1)/3 = 2/3.
        /// </summary>
        float GetAnteilBisQualitativ(IComparable bis)
        {
            if (bis == null)
            {
                return 1;
            }
            if (_intervalle.Count == 0)
            {
                return 1;
            }

            var iNotTooBig = _intervalle.Where(_i => (_i.Bis == null || _i.Bis.CompareTo(bis) > 0)).Count();
            iNotTooBig = _intervalle.Count - iNotTooBig;
            return ((float)iNotTooBig) / _intervalle.Count;
        }

        float GetAnteilQualitativ(IComparable value, float defaultResult)
        {
            // Missing bounds or a zero-width range would make the division meaningless, so the
            // caller's default is returned instead.
            if (_numMin == null || _numMax == null || value == null || _numMax == _numMin)
            {
                return defaultResult;
            }

            var d = ToNullable(NumericSimulation.ForceToDouble(value, value.GetType()));

            if (d == null)
            {
                return defaultResult;
            }

            // This is the linear position between the cached bounds. With minimum 10, maximum 20
            // and value 15 the result is 0.5; a value of 25 gives 1.5, which MathEx.ForceInto
            // brings into 0..1.
            var nd = d - _numMin;
            var rg = _numMax - _numMin;
            var e = nd / rg;
            return MathEx.ForceInto((float)e.Value, 0f, 1f);
        }

        public Range GetRange(IComparable von, IComparable bis, bool useScaledRanges)
        {
            var rt = new Range();

            // Without scaling, positions come from interval ranks; with scaling, they come from
            // numeric distance. A missing lower bound maps to 0 and a missing upper bound to 1.
            if (!useScaledRanges)
            {
                rt.AnteilVon = GetAnteilVonQualitativ(von);
                rt.AnteilBis = GetAnteilBisQualitativ(bis);
            }
            else
            {
                rt.AnteilVon = GetAnteilQualitativ(von, 0);
                rt.AnteilBis = GetAnteilQualitativ(bis, 1);
            }
            return rt;
        }
    }
}
