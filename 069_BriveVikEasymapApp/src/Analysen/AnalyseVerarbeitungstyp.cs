using System;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Utilities;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Analysen
{
	///<summary>
	///Diese Klasse repräsentiert einen Verarbeitungstypen für <see cref="AnalyseDerivat"/>.
	///</summary>
	///<remarks>
	///Folgende Makros werden im Attribut description aufgelöst:
	///<list type="bullet">
	///<item>
	///<term>${funktion} -> Funktion (Anteile, Indizes)</term>
	///<description>Gibt den Namen des Verarbeitungstyps, also z.B. "Anteile", "Dichte", etc. zurück.</description>
	///</item>
	///</list>
	///</remarks>
	[System.Diagnostics.DebuggerDisplay("Name={Name}, Type={GetType()}")]
	public class AnalyseVerarbeitungstyp : IIconProvider
	{
		XmlNode m_node;
		XmlNode m_nodeMacros;
		public const string NodeName = "data_processing_type";

		///<summary>
		///Initialisiert eine Instanz.
		///</summary>
		///<param name="node">Der Konfigurationsknoten des Verarbeitungstyps.</param>
		internal AnalyseVerarbeitungstyp(XmlNode node)
			: this(node, node)
		{
			Analyseninformation.CheckNodeType(node, AnalyseVerarbeitungstyp.NodeName);
			this.m_node = node;
		}

		///<summary>
		///Initialisiert eine Instanz mit einem übergeordneten Knoten, an dem auch Ersetzungsmakros gesucht werden.
		///</summary>
		///<param name="node">Der Konfigurationsknoten des Verarbeitungstyps. Enthält der Konfigurationsknoten selbst keine Ersetzungsmakros, wird auch in den übergeordneten Knoten gesucht.</param>
		///<param name="nodeMakros">Der übergeordnete Knoten.</param>
		internal AnalyseVerarbeitungstyp(XmlNode node, XmlNode nodeMakros)
		{
			Analyseninformation.CheckNodeType(node, AnalyseVerarbeitungstyp.NodeName);
			this.m_node = node;
			this.m_nodeMacros = nodeMakros;
		}

		///<summary>
		///Überladung
		///</summary>
		public override bool Equals(Object obj)
		{
			AnalyseVerarbeitungstyp ad = obj as AnalyseVerarbeitungstyp;
			return ad != null && m_node.Equals(ad.m_node);
		}

		///<summary>
		///Überladung
		///</summary>
		public override int GetHashCode()
		{
			return m_node.GetHashCode();
		}

		///<summary>
		///Gibt den Namen des Verarbeitungstyps an, welcher immer als interner Name für Programmfunktionen verwendet wird.
		///</summary>
		///<value>Der Name des Verarbeitungstyps.</value>
		public string Name
		{
			get
			{
				XmlNode nm = m_node.Attributes.GetNamedItem("name");
				if (nm != null)
				{
					return nm.Value;
				}
				else
					return null;
			}
		}

		///<summary>
		///Gibt die für den Endanwender zu verwendende Bezeichnung des Verarbeitungstyps an.
		///</summary>
		///<remarks>
		///Die Bezeichnung wird als Ressource geladen, falls diese vom Format RES:ResourceKey ist.
		///</remarks>
		///<value>Die Bezeichnung des Verarbeitungstyps</value>
		public string Description
		{
			get
			{
				XmlNode nm = m_node.Attributes.GetNamedItem("description");
				if (nm != null)
				{
					return MacroResolver.ResolveMacros(ResourceValueHelper.GetString(nm.Value), m_nodeMacros);
				}
				else
					return null;
			}
		}

		public IImage GetIcon(IconProviderArgs args)
		{
			XmlNode resNode = m_node.Attributes.GetNamedItem("image_resource");
			if (resNode == null)
				return null;
			else
				return ResourceValueHelper.GetImage(resNode.Value, args, args.DrawingFactory);
		}

		public string ResolveMacro(string macro)
		{
			return MacroResolver.ResolveMacros(macro, m_nodeMacros);
		}
	}
}
