/*
 * Replaces "{name}" placeholders in text with the macro values defined under the node's
 * macros/macro children. It then repeats this on each ancestor, so definitions on nearer nodes are
 * applied first.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace BriveVik.Easymap.App.Analysen
{
	public static class MacroResolver
	{
		public static string ResolveMacros(string text, XmlNode nodeMacros)
		{
			if (nodeMacros == null)
				return text;

			foreach (XmlNode node in nodeMacros.SelectNodes("macros/macro"))
			{
				string macro = node.Attributes["name"].Value;
				string repl = ResourceValueHelper.GetString(node.Attributes["value"].Value);
				if (!string.IsNullOrEmpty(macro))
				{
					text = text.Replace("{" + macro + "}", repl);
				}
			}


			// Recursion ends at a node whose parent is null.
			return ResolveMacros(text, nodeMacros.ParentNode);
		}
	}
}
