using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Common.Comparison
{
    /// <summary>
    /// Vergleicht objekte auf Gleichheit, indem alle ihre Properties verglichen werden
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PropertyComparer<T> : IEqualityComparer<T>
    {
        public PropertyComparer()
        {
        }

        /// <summary>
        /// Override this to change which property set is used for a type.
        /// </summary>
        protected virtual PropertyDescriptorCollection GetProperties(Type t)
        {
            return TypeDescriptor.GetProperties(t);
        }

        /// <summary>
        /// Bestimmt, ob ein Property mit verglichen wird.
        /// Normalerweise überschreiben Sie diese Methode
        /// </summary>
        /// <param name="pd"></param>
        /// <returns></returns>
        protected virtual bool UseProperty(PropertyDescriptor pd)
        {
            return true;
        }

        protected virtual bool PropertyEquals(string propertyName, object value1, object value2)
        {
            var r = object.Equals(value1, value2);
            return r;
        }

        /// <summary>
        /// Vergleicht zwei Objekte auf Gleichheit.
        /// Dabei werden ihre öffentlichen Properties verglichen.
        /// Bei ungleichen Typen werden die Objekte als ungleich, unabhängig von ihren Properties, eingestuft.
        /// Wenn Sie Properties mit dieser Methode vergleichen wollen, die keinem Objektvergleich unterliegen sollen
        /// (z.b. GetType()), so überschreiben Sie die Funktion UseProperty
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(T x, T y)
        {
            if (x == null && y == null) return true;
            if (x == null) return false;
            if (y == null) return false;
            // Objects of different runtime types are never equal, whatever their property values.
            if (x.GetType() != y.GetType()) return false;
            var propsX = GetProperties(x.GetType());
            var propsY = GetProperties(y.GetType());
            var dPropsY = propsY.Cast<PropertyDescriptor>().ToDictionary(_pd => _pd.Name);
            // Counts the y properties still unmatched. Skipped properties are subtracted as well,
            // so the final check sees 0 only when every property was handled.
            int searchRestant = dPropsY.Count;
            foreach (PropertyDescriptor pdX in propsX)
            {
                if (!UseProperty(pdX))
                {
                    searchRestant--;
                    continue;
                }
                PropertyDescriptor pdY;
                var suchErgebnis = dPropsY.TryGetValue(pdX.Name, out pdY);
                if (!suchErgebnis) return false;
                var valueX = pdX.GetValue(x);
                var valueY = pdY.GetValue(y);
                // A subclass can override PropertyEquals to loosen the match for a single
                // property.
                var equal = PropertyEquals(pdX.Name, valueX, valueY);
                if (!equal)
                {
                    return false;
                }
                searchRestant--;
            }
            return searchRestant == 0;
        }

        protected virtual int GetPropertyHashCode(string propertyName, object value)
        {
            var valueEnh = (value == null ? 0 : value.GetHashCode());
            return valueEnh;
        }

        /// <summary>
        /// Counter used to reject reentrant calls, for example a property whose getter hashes the
        /// same object through this comparer. This makes the instance unsafe to share between
        /// threads that hash at the same time.
        /// </summary>
        int _intGetHashCode = 0;
        public int GetHashCode(T obj)
        {
            if (_intGetHashCode > 0) throw new StackOverflowException("Reentranter Aufruf von GetHashCode");
            // A null argument throws here, whereas Equals accepts null.
            if (obj == null) throw new ArgumentNullException("obj");
            int hc = 0;
            _intGetHashCode++;
            try
            {
                foreach (PropertyDescriptor pd in GetProperties(obj.GetType()))
                {
                    if (UseProperty(pd))
                    {
                        var valueRoh = pd.GetValue(obj);
                        var valueEnh = GetPropertyHashCode(pd.Name, valueRoh);
                        // The property name is mixed into each value's hash, so identical values
                        // held in different properties contribute differently.
                        valueEnh = HashCodeHelper.Combine(valueEnh, pd.Name.GetHashCode());
                        hc = HashCodeHelper.Combine(hc, valueEnh);
                    }
                }
            }
            finally
            {
                _intGetHashCode--;
            }
            return hc;
        }
    }
}
