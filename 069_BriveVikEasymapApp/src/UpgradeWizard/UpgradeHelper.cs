using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard
{
    /// <summary>
    /// XML edits the document upgrade items make on the document before it is read: type names,
    /// attributes, bindings and child nodes, all through editable XPathNavigators of the
    /// XmlDocument.
    /// </summary>
    public static class UpgradeHelper
    {
        #region XPath
        /// <summary>
        /// A string as XPath literal; a text with both quote kinds is built with concat().
        /// </summary>
        internal static string Literal(string s)
        {
            if (s == null)
            {
                return "''";
            }
            if (!s.Contains("'"))
            {
                return "'" + s + "'";
            }
            if (!s.Contains("\""))
            {
                return "\"" + s + "\"";
            }
            return "concat('" + s.Replace("'", "', \"'\", '") + "')";
        }

        /// <summary>
        /// All elements at or below path whose attribute has the value; the result is a list, so
        /// the document may be changed while going through it.
        /// </summary>
        private static List<XPathNavigator> SelectByAttribute(XPathNavigator nav, string path, string attributeName, string value)
        {
            string root = string.IsNullOrEmpty(path) ? string.Empty : path.TrimEnd('/');
            string filter = "[@" + attributeName + "=" + Literal(value) + "]";
            List<XPathNavigator> result = new List<XPathNavigator>();
            // The element named by the path itself counts too.
            if (root.Length > 0)
            {
                result.AddRange(Select(nav, root + "[@" + attributeName + "=" + Literal(value) + "]"));
            }
            result.AddRange(Select(nav, (root.Length > 0 ? root : string.Empty) + "//*" + filter));
            return result;
        }

        private static List<XPathNavigator> Select(XPathNavigator nav, string xpath)
        {
            List<XPathNavigator> result = new List<XPathNavigator>();
            XPathNodeIterator it = nav.Select(xpath);
            while (it.MoveNext())
            {
                result.Add(it.Current.Clone());
            }
            return result;
        }
        #endregion

        #region Types and attributes
        /// <summary>
        /// Replaces the type name oldType by newType in every Type attribute at or below path.
        /// </summary>
        public static void ChangeType(XPathNavigator nav, string path, string oldType, string newType)
        {
            ChangeAttribute(nav, path, "Type", oldType, newType);
        }

        /// <summary>
        /// Replaces the value oldValue of the named attribute by newValue at or below path.
        /// </summary>
        public static void ChangeAttribute(XPathNavigator nav, string path, string attributeName, string oldValue, string newValue)
        {
            foreach (XPathNavigator n in SelectByAttribute(nav, path, attributeName, oldValue))
            {
                SetAttribute(n, attributeName, newValue);
            }
        }

        /// <summary>
        /// Replaces a calculated column type at or below path: in the Type attribute of the column
        /// objects and where views name a column type (CustomColumnType).
        /// </summary>
        public static void ChangeColumnType(XPathNavigator nav, string path, string oldType, string newType)
        {
            ChangeAttribute(nav, path, "Type", oldType, newType);
            ChangeAttribute(nav, path, "CustomColumnType", oldType, newType);
        }

        /// <summary>
        /// Adds the attribute to every element of the type at or below path that does not have it
        /// yet.
        /// </summary>
        public static void AppendAttributeForType(XPathNavigator nav, string path, string type, string attributeName, string value)
        {
            foreach (XPathNavigator n in SelectByAttribute(nav, path, "Type", type))
            {
                if (n.GetAttribute(attributeName, string.Empty).Length == 0 && !HasAttribute(n, attributeName))
                {
                    n.CreateAttribute(string.Empty, attributeName, string.Empty, value);
                }
            }
        }

        private static bool HasAttribute(XPathNavigator nav, string attributeName)
        {
            XPathNavigator n = nav.Clone();
            return n.MoveToAttribute(attributeName, string.Empty);
        }

        /// <summary>
        /// Sets the attribute of the element, creating it when missing.
        /// </summary>
        public static void SetAttribute(XPathNavigator nav, string attributeName, string value)
        {
            XPathNavigator n = nav.Clone();
            if (n.MoveToAttribute(attributeName, string.Empty))
            {
                n.SetValue(value ?? string.Empty);
            }
            else
            {
                nav.CreateAttribute(string.Empty, attributeName, string.Empty, value ?? string.Empty);
            }
        }

        /// <summary>
        /// Sets an existing attribute to the value; a missing attribute stays missing.
        /// </summary>
        public static void ChangeAttributeValue(XPathNavigator nav, string attributeName, string value)
        {
            ChangeAttributeValue(nav, attributeName, _ => value);
        }

        /// <summary>
        /// Replaces the value of an existing attribute by what transform makes of it.
        /// </summary>
        public static void ChangeAttributeValue(XPathNavigator nav, string attributeName, Func<string, string> transform)
        {
            XPathNavigator n = nav.Clone();
            if (n.MoveToAttribute(attributeName, string.Empty))
            {
                n.SetValue(transform(n.Value) ?? string.Empty);
            }
        }

        public static void RemoveAttribute(XPathNavigator nav, string attributeName)
        {
            XPathNavigator n = nav.Clone();
            if (n.MoveToAttribute(attributeName, string.Empty))
            {
                n.DeleteSelf();
            }
        }

        /// <summary>
        /// Copies all attributes of source onto target (existing ones are overwritten).
        /// </summary>
        public static void CopyAttributes(XPathNavigator source, XPathNavigator target)
        {
            XPathNavigator a = source.Clone();
            if (!a.MoveToFirstAttribute())
            {
                return;
            }
            do
            {
                SetAttribute(target, a.LocalName, a.Value);
            }
            while (a.MoveToNextAttribute());
        }

        /// <summary>
        /// Copies the attributes of source whose name passes the filter onto target (existing ones
        /// are overwritten).
        /// </summary>
        public static void CopyAttributes(XPathNavigator source, XPathNavigator target, Func<string, bool> filter)
        {
            XPathNavigator a = source.Clone();
            if (!a.MoveToFirstAttribute())
            {
                return;
            }
            do
            {
                if (filter == null || filter(a.LocalName))
                {
                    SetAttribute(target, a.LocalName, a.Value);
                }
            }
            while (a.MoveToNextAttribute());
        }
        #endregion

        #region Nodes
        /// <summary>
        /// Appends copies of the child elements of source to target.
        /// </summary>
        public static void CopyChildNodes(XPathNavigator source, XPathNavigator target)
        {
            CopyChildNodes(source, target, null);
        }

        /// <summary>
        /// Appends copies of the child elements of source whose name passes the filter to target.
        /// </summary>
        public static void CopyChildNodes(XPathNavigator source, XPathNavigator target, Func<string, bool> filter)
        {
            foreach (XPathNavigator child in Select(source, "*"))
            {
                if (filter == null || filter(child.LocalName))
                {
                    target.AppendChild(child);
                }
            }
        }

        /// <summary>
        /// Deletes the child elements whose name passes the filter.
        /// </summary>
        public static void RemoveChilds(XPathNavigator nav, Func<string, bool> filter)
        {
            foreach (XPathNavigator child in Select(nav, "*"))
            {
                if (filter == null || filter(child.LocalName))
                {
                    child.DeleteSelf();
                }
            }
        }

        /// <summary>
        /// Deletes the child elements with the name.
        /// </summary>
        public static void RemoveChild(XPathNavigator nav, string name)
        {
            RemoveChilds(nav, n => n == name);
        }

        /// <summary>
        /// Deletes all child nodes of the element (its attributes stay).
        /// </summary>
        public static void RemoveAllChilds(XPathNavigator nav)
        {
            foreach (XPathNavigator child in Select(nav, "node()"))
            {
                child.DeleteSelf();
            }
        }

        /// <summary>
        /// Deletes every node the XPath matches.
        /// </summary>
        public static void RemoveMatched(XPathNavigator nav, string xpath)
        {
            foreach (XPathNavigator n in Select(nav, xpath))
            {
                n.DeleteSelf();
            }
        }

        /// <summary>
        /// Renames the child elements oldName of the element to newName, keeping attributes and
        /// content.
        /// </summary>
        public static void RenameNode(XPathNavigator nav, string oldName, string newName)
        {
            foreach (XPathNavigator child in Select(nav, "*"))
            {
                if (child.LocalName != oldName)
                {
                    continue;
                }
                XmlElement element = child.UnderlyingObject as XmlElement;
                if (element == null)
                {
                    continue;
                }
                XmlElement renamed = element.OwnerDocument.CreateElement(element.Prefix, newName, element.NamespaceURI);
                while (element.Attributes.Count > 0)
                {
                    renamed.Attributes.Append(element.Attributes[0]);
                }
                while (element.HasChildNodes)
                {
                    renamed.AppendChild(element.FirstChild);
                }
                element.ParentNode.ReplaceChild(renamed, element);
            }
        }

        /// <summary>
        /// Runs init on the collection item the XPath finds below nav; when there is none, a new
        /// child named prefix + number (the next free one) is appended first.
        /// </summary>
        public static void SetCollectionItem(XPathNavigator nav, string xpath, string prefix, Action<XPathNavigator> init)
        {
            XPathNavigator item = nav.SelectSingleNode(xpath);
            if (item == null)
            {
                int n = 0;
                while (nav.SelectSingleNode(prefix + n.ToString(System.Globalization.CultureInfo.InvariantCulture)) != null)
                {
                    n++;
                }
                string name = prefix + n.ToString(System.Globalization.CultureInfo.InvariantCulture);
                nav.AppendChildElement(string.Empty, name, string.Empty, null);
                item = nav.SelectSingleNode(name);
            }
            init?.Invoke(item);
        }
        #endregion

        #region Bindings
        /// <summary>
        /// Gives the bindings of type fromType in the DataBindingManager that match the condition
        /// (an XPath predicate on the binding element) the type toType; action then changes each
        /// further.
        /// </summary>
        public static void ReplaceBinding(XPathNavigator nav, string fromType, string toType, string condition, Action<XPathNavigator> action)
        {
            string xpath = "/EMDocument/DataBindingManager//*[@Type=" + Literal(fromType) + "]";
            if (!string.IsNullOrEmpty(condition))
            {
                xpath += "[" + condition + "]";
            }
            foreach (XPathNavigator binding in Select(nav, xpath))
            {
                SetAttribute(binding, "Type", toType);
                action?.Invoke(binding);
            }
        }

        /// <summary>
        /// Swaps the ends of a binding element: BindFrom with BindTo and BindFromProp with
        /// BindToProp.
        /// </summary>
        public static void BindingSwitchFromToHandler(XPathNavigator binding)
        {
            SwapAttributes(binding, "BindFrom", "BindTo");
            SwapAttributes(binding, "BindFromProp", "BindToProp");
        }

        private static void SwapAttributes(XPathNavigator nav, string a, string b)
        {
            bool hasA = HasAttribute(nav, a);
            bool hasB = HasAttribute(nav, b);
            string valueA = nav.GetAttribute(a, string.Empty);
            string valueB = nav.GetAttribute(b, string.Empty);
            if (hasB)
            {
                SetAttribute(nav, a, valueB);
            }
            else
            {
                RemoveAttribute(nav, a);
            }
            if (hasA)
            {
                SetAttribute(nav, b, valueA);
            }
            else
            {
                RemoveAttribute(nav, b);
            }
        }
        #endregion

        #region Status
        /// <summary>
        /// Notes a message of the upgrade item for the status list shown after loading.
        /// </summary>
        public static void AddXmlStatusInfo(XmlDocUpgradeItem item, XmlStatusInfoType type, string title, string message, Exception exception)
        {
            if (item == null)
            {
                return;
            }
            item.StatusInfos.Add(new XmlStatusInfo(type, title, message, exception));
        }
        #endregion
    }
}
