using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.App.Analysen
{
	///<summary>
	///Ein Grundtyp von Analysen (z.B. Symbolanalyse) mit seinen Derivaten (Dimension und Verarbeitungstyp).
	///</summary>
	[System.Diagnostics.DebuggerDisplay("Name={Name}, Type={GetType()}")]
	public class AnalyseGrundtyp : IIconProvider
	{
		XmlNode m_node;
		public const string NodeName = "base_type";

		internal AnalyseGrundtyp(XmlNode node, AnalyseGrundtypGruppe gruppe)
		{
			Analyseninformation.CheckNodeType(node, AnalyseGrundtyp.NodeName);
			this.m_node = node;
			Gruppe = gruppe;
		}

		public AnalyseGrundtypGruppe Gruppe { get; private set; }

		public Analyseninformation Analyseninformation
		{
			get { return Gruppe.Analyseninformation; }
		}

		///<summary>
		///Der interne Name des Grundtyps.
		///</summary>
		public string Name
		{
			get
			{
				XmlNode nm = m_node.Attributes.GetNamedItem("name");
				return nm?.Value;
			}
		}

		///<summary>
		///Die Bezeichnung für den Endanwender (RES:Schlüssel wird als Ressource geladen).
		///</summary>
		public string Caption
		{
			get
			{
				XmlNode nm = m_node.Attributes.GetNamedItem("caption");
				if (nm == null)
					return Name;
				return MacroResolver.ResolveMacros(ResourceValueHelper.GetString(nm.Value), m_node);
			}
		}

		///<summary>
		///Die Derivate dieses Grundtyps.
		///</summary>
		public IEnumerable<AnalyseDerivat> Derivate
		{
			get
			{
				foreach (XmlNode nd in m_node.SelectNodes(AnalyseDerivat.NodeName))
				{
					yield return new AnalyseDerivat(nd, this);
				}
			}
		}

		///<summary>
		///Das Standardderivat (Attribut default) oder das erste.
		///</summary>
		public AnalyseDerivat DefaultDerivat
		{
			get
			{
				var all = Derivate.ToArray();
				return all.FirstOrDefault(_d => _d.IsDefault) ?? all.FirstOrDefault();
			}
		}

		///<summary>
		///Das Icon aus image_resource, sonst das Icon des Standardderivats.
		///</summary>
		public IImage GetIcon(IconProviderArgs args)
		{
			XmlNode resNode = m_node.Attributes.GetNamedItem("image_resource");
			if (resNode != null)
				return ResourceValueHelper.GetImage(resNode.Value, args, args.DrawingFactory);
			return DefaultDerivat?.GetIcon(args);
		}

		public override bool Equals(object obj)
		{
			AnalyseGrundtyp g = obj as AnalyseGrundtyp;
			return g != null && m_node.Equals(g.m_node);
		}

		public override int GetHashCode()
		{
			return m_node.GetHashCode();
		}
	}
}
