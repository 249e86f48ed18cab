using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Providers.Creation;

/// <summary>
/// Klasse, aus der die IFilebasedPhysicalMapCreator abgeleitet sein sollten.
/// </summary>
/// <remarks>
/// Über den Ableitungsmechanismus wird erstens die Schnittstelle implementiert dazu
/// noch folgende zusätzliche Interfaces, um eine korrekte Behandlung in der Oberfläche
/// zu ermöglichen:
/// IXmlElem
/// </remarks>
/// <seealso cref="BasePhysicalMapCreator"/>
public abstract class BaseFileBasedPhysicalMapCreator : BasePhysicalMapCreator, IFileBasedPhysicalMapCreator
{
	/// <summary>
	/// .Ctor
	/// </summary>
	static BaseFileBasedPhysicalMapCreator()
	{
		// Registers the type with the property grid description provider once per AppDomain,
		// before any instance is shown in the UI.
		BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseFileBasedPhysicalMapCreator));
	}

	/// <summary>
	/// Constructor 
	/// </summary>
	public BaseFileBasedPhysicalMapCreator()
	{
	}

	/// <summary>
	/// Gets or sets the filename of this ones exported map.
	/// </summary>
	public string Filename { get; set; }

	/// <summary>
	/// Ruft einen vorgeschlagenen Dateinamen ausgehend von einem gegeben.
	/// </summary>
	public string SuggestFilename(string filename)
	{
		return GetSuggestFilename(filename);
	}

	/// <summary>
	/// Returns a suggested filename based on a given one.
	/// </summary>
	protected virtual string GetSuggestFilename(string filename)
	{
		// Default keeps the given name unchanged; derived creators can adjust it, for example by
		// extension.
		return filename;
	}

	/// <summary>
	/// Reads the Xmlfilename attribute
	/// </summary>
	/// <param name="reader">Xml source.</param>
	public override void ReadXml(XmlReader reader)
	{
		LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
		// The current Filename is passed as the default, so a missing attribute leaves the value
		// unchanged.
		Filename = helper.GetAttribute("Filename", Filename);
		// Nested elements are handed to the base class reader after the attribute has been taken.
		helper.ReadElements(base.ReadXml);
	}


	/// <summary>
	/// Writes the Xmlfilename attribute
	/// </summary>
	/// <param name="writer">The Xml Target.</param>
	public override void WriteXml(XmlWriter writer)
	{
		LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
		// The attribute is written before the base class content, matching the order ReadXml
		// expects.
		helper.WriteAttributeString("Filename", this.Filename);
		helper.WriteBaseClass(base.WriteXml);
	}
}
