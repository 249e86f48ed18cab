/*
 * Label content made of OGC expressions, plain text strings, or both; the expression list is
 * replaced only through SetExpression.
 */
using System.Collections.ObjectModel;
using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;

namespace BriveVik.Maps.Layout.Styles.SLD.Common {
    internal interface IUnionValueOrExpression {
        Collection<ExpressionType> Expression { get; }
        void SetExpression(Collection<ExpressionType> value);
        string[] Text { get; set; }
    }
}
