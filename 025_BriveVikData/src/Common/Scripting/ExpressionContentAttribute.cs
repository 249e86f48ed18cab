using System;
using System.Linq;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Gibt an, welche Art von <see cref="ExpressionContentTypes" /> in einem <see cref="IExpressionContainer" /> enthalten ist. Der <see cref="ExpressionContentAttribute" />
    /// kann an Methoden und Eigenschaften übergeben werden.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class ExpressionContentAttribute : Attribute
    {
        /// <summary>Erstellt eine Instanz des <see cref="ExpressionContentAttribute" />.</summary>
        /// <param name="expressionContentType">Der Typ des Inhalts.</param>
        public ExpressionContentAttribute(ExpressionContentTypes expressionContentType)
        {
            ExpressionContentType = expressionContentType;
        }

        /// <summary>Ruft den Typ des Inhalts ab.</summary>
        public ExpressionContentTypes ExpressionContentType { get; private set; }

        /// <summary>Gibt an, welcher <see cref="ExpressionContentTypes" /> in den Attributen enthalten ist.</summary>
        /// <param name="attributes">Die Liste der Attribute.</param>
        /// <returns>Der <see cref="ExpressionContentTypes" /> oder <see cref="ExpressionContentTypes.None" />, falls kein Attribut enthalten ist.</returns>
        public static ExpressionContentTypes GetExpressionContentType(System.Collections.IEnumerable attributes)
        {
            // The first matching attribute wins, in the enumeration order of the list. If the list
            // has no ExpressionContentAttribute, the result is None, never an exception. A null
            // list is not handled here.
            ExpressionContentTypes result = attributes.OfType<ExpressionContentAttribute>()
                .Select(_a => _a.ExpressionContentType).FirstOrDefault(ExpressionContentTypes.None);
            return result;
        }
    }
}
