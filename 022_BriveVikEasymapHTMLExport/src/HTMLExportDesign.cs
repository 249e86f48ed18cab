/*
 * Holds an export design's settings as strings in a PropertyBag, copies some of them onto an
 * HTMLExport in Init, and runs a fixed export pipeline. DoExport numbers and prepares each layer
 * definition, then turns every layer's polygon coordinates into area tags from a template, filling
 * in href, target and event text supplied by subclasses. It then writes image.png, fills the page
 * template into index.htm and copies the listed support files next to it. ReadXml and WriteXml
 * store the properties as attributes, except "type", followed by the layer definition list.
 * m_Export must be assigned before Init or DoExport, because both read it.
 */
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Schema;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Easymap.HTMLExport.Properties;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Resources = BriveVik.Easymap.HTMLExport.Properties.Resources;
using System.Globalization;
using System.Windows.Forms;
using System.Text;
using BriveVik.Common;
using BriveVik.Common.Serialization;

namespace BriveVik.Easymap.HTMLExport;

/// <summary>
/// Subclasses supply the layer definition factory, the wizard pages and the per-area href, target
/// and mouse or click script text; the pipeline steps are virtual so they can be replaced.
/// </summary>
public abstract class HTMLExportDesign : IXmlSerializable
{
	/// <summary>
	/// Every setting is kept as a string; the typed properties below parse on read and apply their
	/// own defaults when a key is absent or empty.
	/// </summary>
	protected PropertyBag m_Properties = new PropertyBag();
	protected HTMLExport m_Export;
	/// <summary>
	/// True only after an Init call has finished, so the HTMLExport setter re-applies settings only
	/// to a design that was already initialised.
	/// </summary>
	private bool m_Initialized;
	private string m_DesignPath;
	/// <summary>
	/// Cache for the settings page built once from the "SettingsControl" type name.
	/// </summary>
	private WizardPage m_SettingsControl;
	/// <summary>
	/// Filled by BuildImageMap and inserted by BuildHtml at [imagemapshapes]; it stays null until
	/// DoExport has run.
	/// </summary>
	protected string m_ImageMap;
	private List<LayerDefinition> m_LayerDefinitions = new List<LayerDefinition>();

	public bool Initialized => m_Initialized;

	public virtual void Init(bool reset)
	{
		// Cleared first, so if InitSettings or a layer's Init throws, Initialized stays false.
		m_Initialized = false;
		InitSettings();
		foreach (LayerDefinition layerDefinition in m_LayerDefinitions)
		{
			layerDefinition.Init(reset);
		}
		m_Initialized = true;
	}

	protected virtual void InitSettings()
	{
		m_Export.ImageHeight = ImageHeight;
		if (!string.IsNullOrEmpty(TargetName))
		{
			// The target is replaced only when a component with that name is found; the as-cast
			// leaves Target null if the component is not a WindowlessComponent.
			BriveVik.Common.ComponentModel.ILTComponent lTComponent = m_Export.Root.Items.Find(TargetName);
			if (lTComponent != null)
			{
				m_Export.Target = lTComponent as BriveVik.WindowlessComponents.WindowlessComponent;
			}
		}
		m_Export.ExportPaper = ExportSheetBackground;
	}

	public abstract LayerDefinition CreateLayerDefinition();

	public abstract WizardPage[] GetLayerDefinitionPages(LayerDefinition layerDefinition);

	public HTMLExport HTMLExport
	{
		get
		{
			return m_Export;
		}
		internal set
		{
			m_Export = value;
			// Passes reset false, so layer definitions keep their state while the settings are
			// pushed onto the new export.
			if (m_Initialized)
			{
				Init(false);
			}
		}
	}

	public PropertyBag Properties => m_Properties;

	public string Name => m_Properties["Name"];

	public string Caption
	{
		get
		{
			return m_Properties["Caption"];
		}
		set
		{
			// Null or empty values are ignored and the old caption is kept; ReadXml then falls
			// back to Name.
			if (!string.IsNullOrEmpty(value))
			{
				m_Properties["Caption"] = value;
			}
		}
	}

	public string Title
	{
		get
		{
			return m_Properties["Title"];
		}
		set
		{
			m_Properties["Title"] = value;
		}
	}

	public string Description
	{
		get
		{
			return m_Properties["Description"];
		}
		set
		{
			m_Properties["Description"] = value;
		}
	}

	public string Language => Properties["Language", "de"];

	public string DesignPath
	{
		get
		{
			return m_DesignPath;
		}
		internal set
		{
			m_DesignPath = value;
		}
	}

	public string SavedOutputPathRoot
	{
		get
		{
			return Properties["SavedOutputPathRoot", ""];
		}
		protected internal set
		{
			Properties["SavedOutputPathRoot"] = value;
		}
	}

	public string SavedOutputPathName
	{
		get
		{
			return Properties["SavedOutputPathName", ""];
		}
		private set
		{
			Properties["SavedOutputPathName"] = value;
		}
	}

	public bool ShowInNewWindow
	{
		get
		{
			// Convert.ToBoolean accepts "True" or "False" in any case; any other stored text
			// throws a FormatException.
			return Convert.ToBoolean(m_Properties["ShowInNewWindow", false.ToString()]);
		}
		set
		{
			m_Properties["ShowInNewWindow"] = value.ToString();
		}
	}

	public bool ShowInsertColumnCaption
	{
		get
		{
			return Convert.ToBoolean(m_Properties["ShowInsertColumnCaption", false.ToString()]);
		}
		set
		{
			m_Properties["ShowInsertColumnCaption"] = value.ToString();
		}
	}

	public string NewLineCharacter
	{
		get
		{
			return m_Properties["NewLineCharacter"];
		}
		set
		{
			m_Properties["NewLineCharacter"] = value;
		}
	}

	public string LayerDefinitionSettingsCaption
	{
		get
		{
			return m_Properties["LayerDefinitionSettingsCaption"];
		}
		set
		{
			m_Properties["LayerDefinitionSettingsCaption"] = value;
		}
	}

	public string LayerDefinitionSettingsDescription
	{
		get
		{
			return m_Properties["LayerDefinitionSettingsDescription"];
		}
		set
		{
			m_Properties["LayerDefinitionSettingsDescription"] = value;
		}
	}

	public float LayerGeneralisierung
	{
		get
		{
			string text = m_Properties["LayerGeneralisierung"];
			if (string.IsNullOrEmpty(text))
			{
				// Defaults to 10 when unset. Invariant culture is used both ways, so a value such
				// as 2.5 is stored as "2.5" on any system locale.
				return 10f;
			}
			return Convert.ToSingle(text, CultureInfo.InvariantCulture);
		}
		set
		{
			m_Properties["LayerGeneralisierung"] = Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	public int ImageHeight
	{
		get
		{
			string s = m_Properties["ImageHeight"];
			if (!string.IsNullOrEmpty(s))
			{
				// Parsed with the current culture; defaults to 500 when unset.
				return Convert.ToInt32(s);
			}
			return 500;
		}
		set
		{
			m_Properties["ImageHeight"] = value.ToString();
		}
	}

	public string TargetName
	{
		get
		{
			return m_Properties["TargetName"];
		}
		set
		{
			m_Properties["TargetName"] = value;
		}
	}

	public bool ExportSheetBackground
	{
		get
		{
			string text = m_Properties["ExportSheetBackground"];
			if (!string.IsNullOrEmpty(text))
			{
				return Convert.ToBoolean(text);
			}
			// Defaults to true when unset, whereas ExportOptimized defaults to false.
			return true;
		}
		set
		{
			m_Properties["ExportSheetBackground"] = value.ToString();
		}
	}

	public bool ExportOptimized
	{
		get
		{
			string s = m_Properties["ExportOptimized"];
			if (!string.IsNullOrEmpty(s))
			{
				return Convert.ToBoolean(s);
			}
			return false;
		}
		set
		{
			m_Properties["ExportOptimized"] = value.ToString();
		}
	}

	public string[] CopyFiles
	{
		get
		{
			string text = m_Properties["CopyFiles"];
			if (string.IsNullOrEmpty(text))
			{
				return new string[0];
			}
			// Semicolon-separated paths relative to the template folder, e.g. "a.js;css/b.css"
			// gives two entries; a trailing ";" yields an empty entry.
			return text.Split(';');
		}
	}

	public virtual WizardPage SettingsControl
	{
		get
		{
			string text = m_Properties["SettingsControl"];
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			// A cached page is returned only while the type-name property is still set.
			if (m_SettingsControl != null)
			{
				return m_SettingsControl;
			}
			try
			{
				Type type = Type.GetType(text);
				// The named type must implement IHTMLExportDesignProperty and derive from
				// WizardPage; it gets a back-reference to this design before it is cached.
				IHTMLExportDesignProperty designProperty = (IHTMLExportDesignProperty)Activator.CreateInstance(type);
				designProperty.HTMLExportDesign = this;
				m_SettingsControl = (WizardPage)designProperty;
				return (WizardPage)designProperty;
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, throwException: true);
				// Reached only if TraceError returns instead of throwing.
				return null;
			}
		}
	}

	public List<LayerDefinition> LayerDefinitions => m_LayerDefinitions;

	public virtual void DoExport()
	{
		// Remembers the current output location so WriteXml and later sessions can restore it.
		SavedOutputPathRoot = m_Export.OutputPathRoot;
		SavedOutputPathName = m_Export.Title;
		int layerIndex = 0;
		foreach (LayerDefinition layerDefinition in m_LayerDefinitions)
		{
			// Count receives the zero-based position, e.g. the third layer gets 2. PrepareData
			// must run before BuildImageMap because that step reads each layer's Coords.
			layerDefinition.Count = layerIndex;
			layerDefinition.PrepareData();
			layerIndex++;
		}
		BuildImageMap();
		BuildOutput();
	}

	protected virtual void BuildImageMap()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (LayerDefinition layerDefinition in m_LayerDefinitions)
		{
			// One area tag is added per Coords entry, each on its own line, in layer order.
			foreach (KeyValuePair<string, PointF[]> coord in layerDefinition.Coords)
			{
				stringBuilder.AppendLine(BuildAreaTag(layerDefinition, coord.Key, coord.Value));
			}
		}
		m_ImageMap = stringBuilder.ToString();
	}

	protected abstract string BuildHref(LayerDefinition ldef, object key, PointF[] coords);

	protected abstract string BuildTarget(LayerDefinition ldef, object key, PointF[] coords);

	protected abstract string BuildOnClick(LayerDefinition ldef, object key, PointF[] coords);

	protected abstract string BuildMouseEnter(LayerDefinition ldef, object key, PointF[] coords);

	protected abstract string BuildMouseLeave(LayerDefinition ldef, object key, PointF[] coords);

	protected virtual string BuildAreaTag(LayerDefinition ldef, object key, PointF[] coords)
	{
		// A missing template comes back from PropertyBag as an empty string, so each area line is
		// empty. Shape is always "poly" and alt and title are blanked; coordinates are substituted
		// last.
		string areaTag = Properties["AreaTagTemplate"];
		areaTag = areaTag.Replace("[shapetype]", "poly");
		areaTag = areaTag.Replace("[alt]", "");
		areaTag = areaTag.Replace("[areatitle]", "");
		areaTag = areaTag.Replace("[href]", BuildHref(ldef, key, coords));
		areaTag = areaTag.Replace("[target]", BuildTarget(ldef, key, coords));
		areaTag = areaTag.Replace("[onclick]", BuildOnClick(ldef, key, coords));
		areaTag = areaTag.Replace("[onmouseover]", BuildMouseEnter(ldef, key, coords));
		areaTag = areaTag.Replace("[onmouseout]", BuildMouseLeave(ldef, key, coords));
		return areaTag.Replace("[coords]", BuildCoordsString(coords));
	}

	protected virtual string BuildCoordsString(PointF[] coords)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (PointF point in coords)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(",");
			}
			// Coordinates are truncated toward zero, e.g. (10.7, 20.2) and (30.9, 5.5) give
			// "10,20,30,5".
			stringBuilder.AppendFormat("{0},{1}", (int)point.X, (int)point.Y);
		}
		return stringBuilder.ToString();
	}

	protected virtual void BuildOutput()
	{
		BuildImage();
		// Support files are copied only if index.htm was written; a user Cancel skips them.
		if (BuildIndexHtm())
		{
			CopySupportFiles();
		}
	}

	protected virtual void BuildImage()
	{
		// Existence is checked on OutputPathRoot, while the image is written under OutputPath.
		if (!Directory.Exists(m_Export.OutputPathRoot))
		{
			throw new FileNotFoundException(Resources.ErrorFolderName);
		}
		string filename = Path.Combine(m_Export.OutputPath, "image.png");
		m_Export.CurrentExportImage.Save(filename);
	}

	protected virtual bool BuildIndexHtm()
	{
		// The page template name is resolved relative to DesignPath.
		string pageHtml = File.ReadAllText(Path.Combine(DesignPath, Properties["PageTemplate"]));
		pageHtml = BuildHtml(pageHtml);
		DialogResult dialogResult = DialogResult.Retry;
		// Retries the write until it succeeds or the user picks Cancel in the error box; the
		// method returns false on Cancel.
		while (dialogResult == DialogResult.Retry)
		{
			try
			{
				File.WriteAllText(Path.Combine(m_Export.OutputPath, "index.htm"), pageHtml, Encoding.UTF8);
				// IndexHtmPath is set only after a successful write, and CopySupportFiles takes
				// its target folder from it.
				m_Export.IndexHtmPath = Path.Combine(m_Export.OutputPath, "index.htm");
				dialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				string caption = string.Format(Resources.RetryMsg, ex.Message);
				dialogResult = MessageBox.Show(null, caption, Application.ProductName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
			}
		}
		return dialogResult == DialogResult.OK;
	}

	protected virtual string BuildHtml(string html)
	{
		html = html.Replace("[title]", Properties["Title"]);
		html = html.Replace("[bgcolor]", Properties["BGColor"]);
		// Must match the file name that BuildImage writes; width and height come from the exported
		// image itself.
		html = html.Replace("[imageurl]", "image.png");
		html = html.Replace("[imagewidth]", m_Export.CurrentExportImage.Width.ToString());
		html = html.Replace("[imageheight]", m_Export.CurrentExportImage.Height.ToString());
		html = html.Replace("[imagemapshapes]", m_ImageMap);
		return html;
	}

	protected virtual void CopySupportFiles()
	{
		// Files are copied beside index.htm and keep their relative subfolders from the template
		// folder.
		string outputDirectory = Path.GetDirectoryName(m_Export.IndexHtmPath);
		string templateDirectory = Path.GetDirectoryName(Path.Combine(DesignPath, Properties["PageTemplate"]));
		string[] copyFiles = CopyFiles;
		foreach (string path in copyFiles)
		{
			try
			{
				string sourceFile = Path.Combine(templateDirectory, path);
				// Missing source files are skipped without error, existing target files are never
				// overwritten, and a failure on one file is passed to TraceError with
				// throwException true.
				if (File.Exists(sourceFile))
				{
					string targetFile = Path.Combine(outputDirectory, path);
					if (!Directory.Exists(Path.GetDirectoryName(targetFile)))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
					}
					if (!File.Exists(targetFile))
					{
						File.Copy(sourceFile, targetFile);
					}
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, throwException: true);
			}
		}
	}

	public XmlSchema GetSchema()
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public virtual void ReadXml(XmlReader reader)
	{
		LTXmlReaderHelper lTXmlReaderHelper = new LTXmlReaderHelper(reader);
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			// Every attribute except "type" (in any case) becomes a property and overwrites an
			// existing value; MoveToElement then returns the reader to the element so the layer
			// list can be read.
			if (reader.Name.ToLowerInvariant() != "type")
			{
				Properties[reader.Name] = reader.Value;
			}
		}
		reader.MoveToElement();
		if (string.IsNullOrEmpty(Caption))
		{
			Caption = Name;
		}
		SerializableList<LayerDefinition> serializableList = new SerializableList<LayerDefinition>();
		lTXmlReaderHelper.AddCustomHandler("LayerDefinitions", serializableList.ReadXml);
		serializableList.ReadXml(reader);
		// The loaded list replaces the current layers, and each one gets a back-reference to this
		// design.
		m_LayerDefinitions.Clear();
		m_LayerDefinitions.AddRange(serializableList);
		foreach (LayerDefinition layerDefinition in m_LayerDefinitions)
		{
			layerDefinition.Design = this;
		}
	}

	public void WriteXml(XmlWriter writer)
	{
		LTXmlWriterHelper lTXmlWriterHelper = new LTXmlWriterHelper(writer);
		// Refreshes the saved output location from the attached export, if any, before the
		// properties are written.
		if (m_Export != null)
		{
			SavedOutputPathRoot = m_Export.OutputPathRoot;
			SavedOutputPathName = m_Export.Title;
		}
		foreach (KeyValuePair<string, string> property in Properties)
		{
			// "type" is skipped, matching ReadXml.
			if (property.Key.ToLowerInvariant() != "type")
			{
				lTXmlWriterHelper.WriteAttributeString(property.Key, property.Value);
			}
		}
		SerializableList<LayerDefinition> serializableList = new SerializableList<LayerDefinition>();
		serializableList.AddRange(m_LayerDefinitions);
		serializableList.WriteXml(writer);
	}
}
