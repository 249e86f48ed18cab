using System;
using System.Collections.Generic;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace System
{
    /// <summary>
    /// Dieses Modul beinhaltet Argument-prüfende Extension methodes
    /// </summary>
    public static class ConversionExtensions

    {
        /// <summary>
        /// Gibt zurück, ob das Argument einen konstruierten Wert enthält
        /// (Null-neutrale Schreibweise von != null)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNotNull(this object? obj)
        {
            return obj != null;
        }

        public static bool IsNullOrDBNull(this object? obj)
        {
            return obj == null || obj is DBNull;
        }

        public static bool IsNullOrDBNullOrNonFinite(this object? obj)
        {
            // Null, DBNull, NaN and both infinities all count as no usable value.
            if (obj.IsNullOrDBNull())
                return true;
            if ((obj is float) && !MathEx.IsFinite((float)obj))
                return true;
            if ((obj is double) && !MathEx.IsFinite((double)obj))
                return true;

            return false;
        }

        public static bool IsNotNullOrDBNull(this object? obj)
        {
            return !obj.IsNullOrDBNull();
        }

        public static bool IsNullOrDBNullOrEmptyString(this object? obj)
        {
            // Only the exact empty string matches; whitespace does not.
            return obj.IsNullOrDBNull() || string.Empty.Equals(obj);
        }
    }

    /// <summary>
    /// Dieses Modul beinhaltet Extension-Methoden, die nicht in der Cassandra.dll definiert werden können.
    /// </summary>
    public static class ExtensionMethodsCommon
    {
        /// <summary>
        /// Ausrufezeichen, meldet eine Exception wenn die Ausführung des Tasks nicht wie erwünscht 
        /// abgeschlossen wurde.
        /// </summary>
        /// <param name="task"></param>
        public static void AssertCompleted(this System.Threading.Tasks.Task task) => TraceHelper.Assert(task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion, false);

        /// <summary>
        /// Klont ein Clonable, liefert das geclonte Objekt öffentlich abstrahierend als T
        /// zurück, wenn t Null ist, wird Null zurückgegeben.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static T? CloneTyped<T>(this T? t) where T : class, ICloneable
        {
            // Clone may return an object of another type; the cast then throws.
            if (t != null)
                return (T?)(t)?.Clone();
            return null;

        }

        /// <summary>
        /// Vertauscht t1 mit t2. List1 gibt anschließend die ursprüngliche List t2 zurück
        /// und t2 die List t1. Es wird also über die Referenz selbst getauscht
        /// (nicht nur über die Listeninhalte)
        /// </summary>
        /// <remarks>
        /// <para>Der Tausch der physikalischen Instanzen geht nur bei reference-Types.</para>
        /// </remarks>
        /// <example>
        /// In einem TestProgram, dass vor dem Render-Thread das Common.dll instanziiert, gibt eine
        /// Mutation (call by Reference) einer total gecachten verwendeten Statischen Klasse 
        /// Seiteneffekte, die fast unauffindbar sind bzw. Zeit kostet zu finden. Es geht um 
        /// LTComponentHelper.Help.cs, in welchem beim Aufrufen der Methode GetMemberNameOnly ein
        /// Tausch via Swap() stattfindet. Via Swap getauschte als Referenz übergebene Objekte führen 
        /// in C# dazu, dass das einmal gecachte Objekt absichtlich oder unabsichtlich (wie diesmal) auch an 
        /// anderen Stellen im Programm auf selber Weise verändert vorgefunden wird, da nur die Referenzen auf das 
        /// Objekt vertauscht werden nur die Objekte.
        /// </example>
        /// <typeparam name="T"></typeparam>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        public static void Swap<T>(ref T t1, ref T t2) where T : class
        {
            // Swaps the caller's variables, not the objects, so other references to either object
            // see no change.
            var t1Save = t1;
            t1 = t2;
            t2 = t1Save;
        }
        /// <summary>
        /// Ruft die Disposemember auf, falls das Objekt Disposable ist, ansonsten passiert nichts.
        /// </summary>
        /// <param name="mayBeDisposable"></param>
        public static void DisposeIfDisposable(this object mayBeDisposable)
        {
            // Non-disposable objects and null are ignored.
            var disposable = mayBeDisposable as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        /// <summary>
        /// Holt via Clone() bei clonbaren Objekten ein Clone, bestimmt
        /// durch Elementtyp T. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static T? CloneIfClonable<T>(this T? t)
        {
            if (t == null)
                return default(T);
            // Value types that implement ICloneable are boxed and cloned; other values are
            // returned unchanged.
            ICloneable? c = t as ICloneable;
            if (c != null)
                return (T?)c.Clone();
            else
                return t;
        }

        public static string? SingleLineStripped(this string? caption)
        {
            if (caption == null)
                return null;
            // "\r\n" is replaced before "\n" so a Windows line break becomes one space, not two. A
            // lone "\r" stays.
            caption = caption.Replace("\r\n", " ");
            caption = caption.Replace("\n", " ");
            // Longer text is cut to 70 characters plus "...", 73 in all.
            if (caption.Length > 70)
                caption = caption.Substring(0, 70) + "...";
            return caption;
        }

        /// <summary>
        /// Liefert die Eigenschaft ConvertAlways des Converters
        /// </summary>
        /// <param name="converter"></param>
        /// <returns></returns>
        public static BriveVik.Common.TypeConverter.ConvertAlwaysMode ConvertAllways([MaybeNull] this System.ComponentModel.TypeConverter converter)
        {
            if (converter == null)
                return BriveVik.Common.TypeConverter.ConvertAlwaysMode.None;
            // Only the converter's own type is checked; no attribute means None.
            var attrObj = Attribute.GetCustomAttribute(converter.GetType(), typeof(BriveVik.Common.TypeConverter.ConvertAlwaysAttribute));
            var attr = (BriveVik.Common.TypeConverter.ConvertAlwaysAttribute)attrObj;
            if (attr == null)
                return BriveVik.Common.TypeConverter.ConvertAlwaysMode.None;
            return attr.ConvertAlways;
        }

        /// <summary>
        /// Holt die Exceptioninstanz der UnterException <typeparamref name="T"/> (Wrapping von catch (ArgumentException aex) { //... }
        /// Wird in einer Exception aber keine exception des gewünschten Typs oder null gefunden, wird null zurückgegeben.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static T? ExceptionOfType<T>(this Exception exception) where T : Exception
        {
            return TraceHelper.GetExceptionOfType<T>(exception);
        }

        /// <summary>
        /// Liefert einen Enumerator über einer IEnumerable, in welcher jedes Item unique ist, also kein 
        /// Wert doppelt zurückgelifert wird.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        /// <remarks>
        /// Beachte: zu sortierende Items müssen IComparable<> implementieren, ansonsten erfolgt zur Laufzeit
        /// eine Exception beim Aufruf eines IEnumorator, der da "Distinct" in seinem Code hat.
        /// </remarks>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T>? list, IComparer<T>? comparer)
        {
            if (list != null)
            {
                // A null comparer falls back to the default ordering of T.
                if (comparer == null)
                    comparer = Comparer<T>.Default;
                // Sorting brings equal items together so only neighbours need comparing; output
                // comes sorted, not in input order.
                var ordered = list.OrderBy(comparer);
                T last = default!;
                bool first = true;
                foreach (var item in ordered)
                {
                    // Of each group of equal items the first in sorted order is returned.
                    if (first || comparer.Compare(item, last) != 0)
                    {
                        last = item;
                        first = false;
                        yield return item;
                    }
                }
            }
        }
        /// <summary>
        /// Wird initialMaxVal übergeben, dann wird dieser Wert der Maximalvergleichswert
        /// Findet sich jener AttributeMaximumValueAttribute in einer Eigenschaft, wird dieser Wert verwendet.
        /// wird weder initialMaxVal übergeben noch ein Attribut gefunden, dann wird ist
        /// </summary>
        /// <param name="enm"></param>
        /// <param name="selector"></param>
        /// <param name="initialMaxVal"></param>
        /// <param name="comparisonResultToBeBetter">-1 bei Maximum, +1 bei Minimum</param>
        /// <param name="defaultResult"></param>
        /// <returns></returns>
        private static T WhereMinOrMax<T>(this IEnumerable<T> enm, Func<T, IComparable> selector, IComparable initialMaxVal, int comparisonResultToBeBetter, T defaultResult)
        {
            T result = defaultResult;
            // An empty sequence, or one whose first element is null, returns defaultResult at
            // once.
            if (enm.FirstOrDefault() == null)
                return defaultResult;

            // The start value acts as a bound: an item wins only if it is strictly better than it.
            // With null the first non-null selector value wins.
            IComparable? wertMax = initialMaxVal;
            foreach (var item in enm)
            {
                // Items whose selector returns null are skipped.
                var objCmpWert = selector(item);
                if (objCmpWert == null)
                    continue;
                // Strict comparison keeps the first of several equal best items.
                if ((wertMax == null) || wertMax.CompareTo(objCmpWert) == comparisonResultToBeBetter)
                {
                    result = item;
                    wertMax = objCmpWert;
                }
            }
            return result;

        }

        public static T? WhereMax<T>(this IEnumerable<T> enm, Func<T, IComparable> selector, IComparable? minimumSelectorValue = null, T? defaultResult = default)
        {
            // -1 means the current best is less than the candidate, so larger values win.
            var result = enm.WhereMinOrMax(selector, minimumSelectorValue, -1, defaultResult);
            return result;
        }

        /// <summary>
        /// Wird initialMinVal übergeben, dann wird dieser Wert der Minimalungsvergleichswert
        /// Findet sich jener AttributeMaximumValueAttribute in einer Eigenschaft, wird dieser Wert verwendet.
        /// wird weder initialMinVal übergeben noch ein Attribut gefunden, dann wird ist 
        /// </summary>
        /// <param name="enm"></param>
        /// <param name="selector"></param>
        /// <param name="initialMinVal"></param>
        /// <param name="comparisonResultToBeBetter1">-1 bei Maximum, +1 bei Minimum</param>
        /// <param name="defaultResult"></param>
        /// <returns></returns>
        public static T WhereMin<T>(this IEnumerable<T> enm, Func<T, IComparable> selector, IComparable? maximumSelectorValue = null, T? defaultResult = default)
        {
            // +1 means the current best is greater than the candidate, so smaller values win.
            var result = enm.WhereMinOrMax(selector, maximumSelectorValue, +1, defaultResult);
            return result;
        }

        /// <summary>
        /// Führt die Aktion action auf alle Items der enumerierbaren Collection items aus,
        /// im Default (traceAndReportError = false) wird bei Exceptions von action
        /// die Exception weitergeworfen
        /// </summary>
        /// <param name="items"></param>
        /// <param name="action"></param>
        public static void Foreach<T>(this IEnumerable<T>? items, Action<T> action, bool traceAndReportError = false)
        {
            if (items == null || action == null)
                return;
            foreach (var item in items)
            {
                try
                {
                    // Without traceAndReportError the first exception stops the loop; with it, the
                    // error is reported and the loop goes on.
                    action(item);
                }
                catch (Exception ex)
                {
                    if (traceAndReportError)
                        TraceHelper.TraceAndReportError(ex, true, true);
                    else
                        throw;
                }
            }
        }

        /// <summary>
        /// Führt die Aktion action auf alle Items der enumerierbaren Collection items asynchron aus,
        /// im Default (traceAndReportError = false) wird bei diese Methode bei Exceptions von action mit 
        /// einem geworfenen Exception abgebrochen.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="action"></param>
        public static async Task ForeachAsync<T>(this IEnumerable<T>? items, Func<T, Task> action, bool traceAndReportError = false)
        {
            if (items == null || action == null)
                return;
            foreach (var item in items)
            {
                try
                {
                    // ConfigureAwait(false) means later items may run on a thread-pool thread;
                    // items run one after another, not in parallel.
                    await action(item).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    if (traceAndReportError)
                        TraceHelper.TraceAndReportError(ex, true, true);
                    else
                        throw;
                }
            }
        }


        /// <summary>
        /// Die einzige verfügbare Möglichkeit um an debug-Info in Expression-Tree-Dingen zu
        /// kommen.
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static string? GetDebugView(this System.Linq.Expressions.Expression? exp)
        {
            if (exp == null)
                return null;
            // Reads a non-public property by reflection; if it is absent mi1 is null and GetValue
            // throws.
            var mi1 = typeof(System.Linq.Expressions.Expression).GetProperty("DebugView",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var w = mi1.GetValue(exp) as string;
            return w;
        }

        public static T[] ToArrayFromItem<T>(this T item)
        {
            return new[] { item };
        }
    }

}
