/*
 * Wraps one group node of the analysis definition XML: the display name comes from its name
 * attribute via ResourceValueHelper, and each enumeration of Grundtypen wraps every base_type
 * child in a new AnalyseGrundtyp.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BriveVik.Easymap.App.Analysen
{
	///<summary>
	///Eine Gruppe von Grundtypen (z.B. Flächenfärbungen, Symbolanalysen).
	///</summary>
	[System.Diagnostics.DebuggerDisplay("Name={Name}, Type={GetType()}")]
	public class AnalyseGrundtypGruppe
	{
		XmlNode m_node;
		public const string NodeName = "group";

		internal AnalyseGrundtypGruppe(XmlNode node, Analyseninformation info)
		{
			Analyseninformation.CheckNodeType(node, AnalyseGrundtypGruppe.NodeName);
			this.m_node = node;
			Analyseninformation = info;
		}

		public Analyseninformation Analyseninformation { get; private set; }

		///<summary>
		///Der Anzeigename der Gruppe (RES:Schlüssel wird als Ressource geladen).
		///</summary>
		public string Name
		{
			get
			{
				XmlNode nm = m_node.Attributes.GetNamedItem("name");
				return nm == null ? null : ResourceValueHelper.GetString(nm.Value);
			}
		}

		public IEnumerable<AnalyseGrundtyp> Grundtypen
		{
			get
			{
				// Wrappers are rebuilt on every enumeration, so identity comparisons fail; use
				// Equals.
				foreach (XmlNode nd in m_node.SelectNodes(AnalyseGrundtyp.NodeName))
				{
					yield return new AnalyseGrundtyp(nd, this);
				}
			}
		}

		/// <summary>
		/// Equality follows the wrapped node, so separate wrappers of one group match, as the
		/// menu's separator logic needs.
		/// </summary>
		public override bool Equals(object obj)
		{
			AnalyseGrundtypGruppe g = obj as AnalyseGrundtypGruppe;
			return g != null && m_node.Equals(g.m_node);
		}

		public override int GetHashCode()
		{
			return m_node.GetHashCode();
		}
	}
}
