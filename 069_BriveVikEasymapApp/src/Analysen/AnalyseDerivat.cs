using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Analysen
{
	///<summary>
	///Diese Klasse repräsentiert einen Analysetyp.
	///</summary>
	[System.Diagnostics.DebuggerDisplay("Grundtyp={AnalyseGrundtyp.Name}, Verarbeitungstyp={Verarbeitungstyp.Name}, Dimension={Dimension.Name}, Type={GetType()}")]
	public class AnalyseDerivat : IIconProvider
	{
		XmlNode m_node;
		AnalyseGrundtyp m_grundtyp;
		public const string NodeName = "analysis";

		///<summary>
		///Initialisiert die Klasse.
		///</summary>
		internal AnalyseDerivat(XmlNode node, AnalyseGrundtyp grundtyp)
		{
			Analyseninformation.CheckNodeType(node, AnalyseDerivat.NodeName);
			this.m_node = node;
			this.m_grundtyp = grundtyp;
			AnalyseGrundtyp = grundtyp;
		}

		///<summary>
		///Überladung
		///</summary>
		public override bool Equals(Object obj)
		{
			AnalyseDerivat ad = obj as AnalyseDerivat;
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
		///Der Analysengrundtyp, zu dem dieses Derivat gehört.
		///</summary>
		public AnalyseGrundtyp AnalyseGrundtyp { get; private set; }

		///<summary>
		///Der Verarbeitungstyp der Analyse.
		///</summary>
		public AnalyseVerarbeitungstyp Verarbeitungstyp
		{
			get
			{
				string verarb = m_node.Attributes["data_processing_type"].Value;
				XmlNode nodeVt = m_grundtyp.Analyseninformation.XmlDoc.SelectSingleNode(string.Format("/analysis_defs/data_processing_types/data_processing_type[@name=\"{0}\"]", verarb));
				if (nodeVt != null)
				{
					return new AnalyseVerarbeitungstyp(nodeVt, m_node);
				}
				else
				{
					return null;
				}
			}
		}
		///<summary>
		///Die Dimension der Analyse.
		///</summary>
		public AnalyseDimension Dimension
		{
			get
			{
				string dim = m_node.Attributes["dimension_type"].Value;
				string xp = string.Format("//analysis_defs/dimension_types/dimension_type[@name='{0}']", dim);
				XmlNode nd = m_grundtyp.Analyseninformation.XmlDoc.SelectSingleNode(xp);
				if (nd != null)
				{
					return new AnalyseDimension(nd, m_node);
				}
				else
				{
					return null;
				}
			}
		}

		///<summary>
		///Kennzeichnet, ob es sich um den Standardtyp des jeweiligen Grundtyps handelt.
		///</summary>
		public bool IsDefault
		{
			get
			{
				foreach (XmlNode attr in m_node.Attributes)
				{
					try
					{
						if (attr.Name == "default")
							return System.Xml.XmlConvert.ToBoolean(attr.Value);
					}
					catch (Exception ex)
					{
						TraceHelper.TraceAndReportError(@"Fehler in BriveVik.Easymap.Application\Analysen\XmlDefs\Analysis_Defs.xml", ex);
					}
				}
				return false;
			}
		}

		///<summary>
		///Der Datentyp der Implementierung der Analyse (Mapbased/Recordbased).
		///</summary>
		public Type ImplementingType
		{
			get
			{
				XmlNode nd = m_node.SelectSingleNode("implementation");
				if (nd == null)
					return null;
				nd = nd.Attributes.GetNamedItem("type");
				if (nd == null)
					return null;

				Type t = Type.GetType(nd.Value);
				return t;
			}
		}

		///<summary>
		///Erstellt eine neue Instanz der Analyse.
		///</summary>
		public object CreateInstance()
		{
			if (ImplementingType == null)
				throw new Exception("ImplementingType nicht vorhanden");
			object o = Activator.CreateInstance(ImplementingType);
			if (o == null)
				return null;

			InitAnalysis(o);
			return o;
		}

		///<summary>
		///Initialisiert diese Analyse mit allen angegebenen Eigenschaften, wie <see cref="PropertyInitialisierungen"/>.
		///</summary>
		///<param name="analysis">Die zu initialisierende Instanz der Analyse.</param>
		///<remarks>
		///<para>Falls eine Exception auftritt, ist analysis dafür nicht garantiert korrekt initialisiert.</para>
		///</remarks>
		public void InitAnalysis(object analysis)
		{
			if (analysis == null)
				return;
			if (!LTComponentHelper.MatchType(analysis.GetType(), ImplementingType))
				throw new ArgumentException("Die Analyse ist vom falschen Typ", NodeName);
			foreach (PropertyInitialisierung p in PropertyInitialisierungen)
			{
				PropertyInfo pi = ImplementingType.GetProperty(p.PropertyName);
				if (pi == null)
					throw new Exception("Die angegebene Eigenschaft wurde nicht gefunden: " + p.PropertyName);
				if (p.Action == PropertyInitialisierung.Actions.InitializeWithValue)
				{
					pi.SetValue(analysis, Convert.ChangeType(p.PropertyValue, pi.PropertyType), null);
				}
				else if (p.Action == PropertyInitialisierung.Actions.CreateObject)
				{
					pi.SetValue(analysis, Activator.CreateInstance(p.CreateObjectType), null);
				}
			}
		}

		///<summary>
		///Liest alle Eigenschaften der Implementierung der Analyse ein, die auf bestimmte Weise Initialisiert werden sollen.
		///</summary>
		///<value>Die mit ein- bzw. auszulesenden Eigenschaften der Implementierung der Analyse.</value>
		public IEnumerable<PropertyInitialisierung> PropertyInitialisierungen
		{
			get
			{
				foreach (XmlNode nd in m_node.SelectNodes("implementation/initialization/property"))
				{
					yield return new PropertyInitialisierung(nd, this);
				}
			}
		}

		static int GetXmlConstraintValue(string s, int defaultResult)
		{
			if (string.IsNullOrEmpty(s))
				return defaultResult;

			if (s.StartsWith("GlobalSettings."))
			{
				try
				{
					s = typeof(GlobalSettings).GetProperty(s.Substring("GlobalSettings.".Length)).GetValue(GlobalSettings.Current)?.ToString();
				}
				catch (Exception ex)
				{
					TraceHelper.TraceAndReportError(ex);
					return defaultResult;
				}
			}

			int result = defaultResult;
			if (!int.TryParse(s, out result))
				return defaultResult;
			return result;
		}

		static int GetMaxDataSize(XmlNode n)
		{
			int iResult = GetXmlConstraintValue(n.Attributes["value"]?.Value, int.MaxValue);
			return iResult;
		}

		class _SettingsErrors : IErrorState
		{
			public List<ErrorStateItem> Errors { get; private set; } = new List<ErrorStateItem>();

			public bool HasErrors()
			{
				return Errors.Count > 0;
			}

			public IEnumerable<ErrorStateItem> GetErrors()
			{
				return Errors;
			}
		}

		///<summary>
		///Gibt per XmlBeschreibung falls Einstellungen fehlerhaft sind, eine Liste mit Fehlern zurück.
		///</summary>
		///<param name="settings"></param>
		///<returns></returns>
		public IErrorState GetSettingErrors(AnalysisEditSettings settings)
		{
			_SettingsErrors se = new _SettingsErrors();
			foreach (XmlNode n in m_node.SelectNodes("constraints/constraint"))
			{
				if (n.Attributes["name"]?.Value == "max_data_count")
				{
					int iMaxDataCount = GetMaxDataSize(n);
					var ds = settings.DataSource.ToDataSource();
					if (ds != null && ds.Count > iMaxDataCount)
					{
						se.Errors.Add(new ErrorStateItem(this,
							ErrorSeverity.Warning,
							Analysen_Resources.Err_TabelleUngeeignet,
							string.Format(Analysen_Resources.Fmt_TabelleZuLangAnalyseTrotzdemEinfuegen, settings.DataSource.Caption, ds.Count, iMaxDataCount)));
					}
				}
			}
			return se;
		}

		BriveVik.Drawing.IImage m_lastImage;
		bool m_bNoImage;

		public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
		{
			if (this.ImplementingType == null)
				return null;

			if (m_bNoImage)
				return null;

			if (m_lastImage != null && m_lastImage.Size == args.Size)
				return m_lastImage;

			IDisposable dobj = null;
			m_lastImage = null;
			try
			{
				var o = CreateInstance();
				dobj = o as IDisposable;
				var ia = o as BriveVik.Maps.Analysis.IAnalysisTypeIconProvider;
				m_lastImage = ia?.GetTypeIconProvider()?.GetIcon(args);
			}
			finally
			{
				if (dobj != null)
					dobj.Dispose();
			}
			m_bNoImage = m_lastImage == null;
			return m_lastImage;
		}

		public string ResolveMacro(string macro)
		{
			return MacroResolver.ResolveMacros(macro, m_node);
		}
	}

	///<summary>
	///Eigenschaften von <see cref="AnalyseDerivat"/> zum Initialisieren der Implementierung der Analyse
	///</summary>
	///<example>
	///Folgende Block bestimmt, dass die Eigenschaften Tabelle, Kartenebene und Metadatenbank der Implementierung von Emb_Exp mit dem vom Benutzer ausgewählten Provider bzw. Layer initialisiert werden sollen.
	///<para><code>
	///<![CDATA[
	/// <property name="Table" value="${table}"/>
	/// <property name="Layer" value="${layer}"/>
	/// <property name="MetadataProvider" value="${metadata}" />
	///]]></code>
	/// </para>
	/// </example>
	[System.Diagnostics.DebuggerDisplay("PropertyName={PropertyName}, Action={Action}, Type={GetType()}")]
	public class PropertyInitialisierung
	{
		XmlNode m_node;
		AnalyseDerivat m_derivat;
		public const string NodeName = "property";

		internal PropertyInitialisierung(XmlNode node, AnalyseDerivat derivat)
		{
			Analyseninformation.CheckNodeType(node, PropertyInitialisierung.NodeName);
			this.m_node = node;
			this.m_derivat = derivat;
		}


		///<summary>
		///Enthält den Namen der Eigenschaft so wie er in der Programmiersprache verwendet wird.
		///</summary>
		public string PropertyName
		{
			get
			{
				return m_node.Attributes["name"].Value;
			}
		}

		///<summary>
		///Gibt die auszuführende Aktion an.
		///</summary>
		public Actions Action
		{
			get
			{
				if (m_node.Attributes.GetNamedItem("value") != null)
				{
					return Actions.InitializeWithValue;
				}
				else if (m_node.Attributes.GetNamedItem("create_object") != null)
				{
					return Actions.CreateObject;
				}
				else
					return Actions.None;
			}
		}
		///<summary>
		///Enthält den mit <see cref="PropertyName"/> zu setzenden Wert.
		///</summary>

		public string PropertyValue
		{
			get
			{
				return m_node.Attributes["value"].Value;
			}
		}

		///<summary>
		///Enthält den Typ, der der mit <see cref="PropertyName"/> bestimmten Eigenschaft zugewiesen werden soll.
		///</summary>
		///<remarks>Ist eines der Attribute "create_object" bzw "value" nicht vorhanden ergibt dieser Wert nicht immer den Typ.</remarks>
		public Type CreateObjectType
		{
			get
			{
				return Type.GetType(m_node.Attributes["create_object"].Value);
			}
		}

		///<summary>
		///Gibt die auszuführende Aktion an.
		///</summary>
		public enum Actions
		{
			///<summary>
			///Keine Aktion, wenn das Attribut "value" und "create_object" nicht vorhanden sind.
			///</summary>
			None,
			///<summary>
			///Setzt die mit <see cref="PropertyName"/> bestimmte Eigenschaft auf den Wert <see cref="PropertyValue"/>.
			///</summary>
			InitializeWithValue,
			///<summary>
			///Erstellt eine Instanz des Typs, der mit <see cref="CreateObjectType"/> angegeben ist, und setzt die mit <see cref="PropertyName"/> bestimmte Eigenschaft darauf.
			///</summary>
			CreateObject,
		};
	}
}
