using System;
using BriveVik.Common.ComponentModel;

// ReSharper disable once CheckNamespace
namespace BriveVik.WindowlessComponents
{
	public static class TemporaryComponent
    {
		/// <summary>
		/// Methoden bestimmt, ob eine Componenten als Temporär deklariert, also dynamisch erzeugt wurde
		/// </summary>
        /// <param name="obj">Der Componente</param>
		/// <returns>Sagt aus, ob der Componente dynamisch erzeugt wurde</returns>
        public static bool IsTemporaryComponent(object obj)
        {
            // A null argument yields false. A Type passed statically typed as object lands here
            // and is tested as an instance, so it is never reported as temporary.
            return (obj is ITemporaryComponent);
        }

        /// <summary>
        /// Methoden bestimmt den Typen einer Componenten als Temporär deklariert, also dynamisch erzeugt wurde
        /// </summary>
        /// <param name="t">Der Typ der Componente</param>
        /// <returns>Sagt aus, ob der Typ der Componente dynamisch erzeugt wurde</returns>
        public static bool IsTemporaryComponent(Type t)
        {
            // Tests the type itself, without an instance, so a class can be classified before
            // anything is created.
            return LTComponentHelper.MatchType(t, typeof(ITemporaryComponent));
        }
    }
}
