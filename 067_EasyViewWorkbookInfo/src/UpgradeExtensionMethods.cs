/*
 * XPath helpers for the V5 upgrade; each acts only on the first node the query selects, relative
 * to the navigator's current node.
 */
using System.Xml.XPath;

namespace EasyView.WorkbookInfo;

internal static class UpgradeExtensionMethods {
    /// <summary>
    /// Retrieves the value of the element that is specified by elementQuery.
    /// </summary>
    public static string? GetElementValue(this XPathNavigator nav, string elementQuery, string? defaultValue = null) {
        // An element's Value is all its descendant text joined; defaultValue comes back only when
        // nothing matches, not when the match is empty.
        var it = nav.Select(elementQuery);
        if (it.MoveNext()) {
            return it.Current!.Value;
        }
        return defaultValue;
    }

    /// <summary>
    /// Does nothing when the query matches no node.
    /// </summary>
    public static void SetElementValue(this XPathNavigator nav, string elementQuery, string value) {
        var it = nav.Select(elementQuery);
        if (it.MoveNext()) {
            it.Current!.SetValue(value);
        }
    }

    public static XPathNavigator? GetElement(this XPathNavigator nav, string elementQuery) {
        var it = nav.Select(elementQuery);
        if (it.MoveNext()) {
            return it.Current;
        }
        return default;
    }
}
