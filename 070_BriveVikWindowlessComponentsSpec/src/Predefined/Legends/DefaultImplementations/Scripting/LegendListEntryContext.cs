using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting
{
	/// <summary>
	/// Erzeugt ein Makrolookup anhand des gegebenen <see cref="ILegendListEntry"/>.
	/// </summary>
	[DefaultResourceClass(typeof(Scripting_Resources))]
	public class LegendListEntryContext : BaseLegendScriptingContext
	{
		/// <summary>
		/// Registering the type description provider once per type lets the property grid read the
		/// macro attributes below.
		/// </summary>
		static LegendListEntryContext() => LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendListEntryContext));

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="LegendListEntryContext"/> Klasse.
		/// </summary>
		/// <param name="entry">Ein <see cref="ILegendListEntry"/>-Element. Dieses erzeugte Element wird als Parameter verwendet, um ein Makrolookup zu generieren.</param>
		/// <param name="lc">Die <see cref="LegendComponent"/>, die u. a. für die behandelte Symbolklasse zuständig ist.</param>
		public LegendListEntryContext(ILegendListEntry entry, LegendComponent lc) : base(lc)
		{
			Entry = entry;
		}

		/// <summary>
		/// Gets the <see cref="ILegendListEntry"/> on which the context works.
		/// </summary>
		/// <value>The ILegendListEntry on which the context works.</value>
		public ILegendListEntry Entry { get; private set; }

		/// <summary>
		/// repräsentiert ein Muster z.B. ein Muster bei einer Legendentabelle
		/// </summary>
		[CategoryThis]
		[LTPropertyRes("P_Pattern", "P_Pattern_Description")] // Muster, In dieses Makro wird die Inhaltsgrafik injiziert, z. B. bei einer Legendentabelle.
		[Syntax("Muster")]
		[SyntaxEn("Patch")]
		public string Patch => "###";

		/// <summary>
		/// repräsentiert ein Muster 
		/// </summary>
		public string Muster => Patch;

		/// <summary>
		/// repräsentiert die Bezeichnung der Symbolklasse, die in ihrem <see cref="ILegendListEntry"/> ParentLegendComponent verwendet wird.
		/// </summary>
		[CategoryThis]
		[LTPropertyRes("P_Label", "P_Label_Description")] // Bezeichnung, Dieses Makro liefert die Bezeichnung der zugehörigen Symbolklasse.
		[Syntax("Bezeichnung")]
		[SyntaxEn("Label")]
		public string Label => Entry?.Label;

		/// <summary>
		/// repräsentiert die Bezeichnung der Symbolklasse
		/// </summary>
		public string Bezeichnung => Label;
	}
}
