using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace BriveVik.Easymap.App.Analysen
{
	///<summary>
	///Liest die Definition der Analysentypen (Analysis_Defs.xml): Gruppen, Grundtypen und ihre Derivate,
	///Verarbeitungstypen und Dimensionen.
	///</summary>
	public class Analyseninformation
	{
		///<summary>
		///Manifestname der eingebetteten Definitionsdatei.
		///</summary>
		public const string ResourceName = "BriveVik.Easymap.App.Analysen.XmlDefs.Analysis_Defs.xml";

		static Analyseninformation s_default;

		///<summary>
		///Initialisiert die Klasse mit einem geladenen Definitionsdokument.
		///</summary>
		public Analyseninformation(XmlDocument xmlDoc)
		{
			if (xmlDoc == null)
				throw new ArgumentNullException(nameof(xmlDoc));
			XmlDoc = xmlDoc;
		}

		///<summary>
		///Die Analyseninformation aus der mit dem Programm ausgelieferten Definitionsdatei.
		///</summary>
		public static Analyseninformation Default
		{
			get
			{
				if (s_default == null)
					s_default = new Analyseninformation(LoadDefaultDocument());
				return s_default;
			}
		}

		static XmlDocument LoadDefaultDocument()
		{
			Assembly assy = typeof(Analyseninformation).Assembly;
			Stream s = assy.GetManifestResourceStream(ResourceName);
			if (s == null)
			{
				string name = assy.GetManifestResourceNames().FirstOrDefault(_n => _n.EndsWith("Analysis_Defs.xml", StringComparison.OrdinalIgnoreCase));
				if (name != null)
					s = assy.GetManifestResourceStream(name);
			}
			if (s == null)
				throw new InvalidOperationException("Die Analysendefinition " + ResourceName + " ist nicht eingebettet.");
			using (s)
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(s);
				return doc;
			}
		}

		///<summary>
		///Das Definitionsdokument.
		///</summary>
		public XmlDocument XmlDoc { get; private set; }

		///<summary>
		///Alle Gruppen von Grundtypen in der Reihenfolge der Definition.
		///</summary>
		public IEnumerable<AnalyseGrundtypGruppe> GrundtypGruppen
		{
			get
			{
				foreach (XmlNode nd in XmlDoc.SelectNodes("/analysis_defs/groups/" + AnalyseGrundtypGruppe.NodeName))
				{
					yield return new AnalyseGrundtypGruppe(nd, this);
				}
			}
		}

		///<summary>
		///Alle Grundtypen aller Gruppen.
		///</summary>
		public IEnumerable<AnalyseGrundtyp> Grundtypen
		{
			get
			{
				return GrundtypGruppen.SelectMany(_g => _g.Grundtypen);
			}
		}

		///<summary>
		///Der Grundtyp mit dem angegebenen Namen oder null.
		///</summary>
		public AnalyseGrundtyp this[string grundtyp]
		{
			get
			{
				return Grundtypen.FirstOrDefault(_g => _g.Name == grundtyp);
			}
		}

		///<summary>
		///Prüft, ob der Knoten den erwarteten Namen hat.
		///</summary>
		public static void CheckNodeType(XmlNode node, string nodeName)
		{
			if (node == null)
				throw new ArgumentNullException(nameof(node));
			if (node.Name != nodeName)
				throw new ArgumentException(string.Format("Knoten {0} erwartet, {1} gefunden.", nodeName, node.Name), nameof(node));
		}
	}
}
