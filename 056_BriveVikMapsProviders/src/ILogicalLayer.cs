using BriveVik.Common.EventHandlers;
using BriveVik.Common.EventsHandling;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Xml.Serialization;


namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// Base contract of every drawable logical layer.
	/// </summary>
	public interface ILogicalLayer : IGeographicStructure, ICloneable, ISimpleMaskable, IDisposable, IPickSupport, IXmlSerializable
	{
        #region Interface ILogicalLayer

        /// <summary>
        /// Raised when parts of the layer must be redrawn.
        /// </summary>
        event InvalidationHandler Invalidated;
		event ComponentPropertyChangedEventHandler ComponentPropertyChanged;
		/// <summary>
		/// Passes on property changes of child components, kept apart from the layer's own changes.
		/// </summary>
		event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

		/// <summary>
		/// When true, the detail shown depends on the zoom level.
		/// </summary>
		bool UseZoomdependentDetails { get; set; }

        /// <summary>
        /// Runtime type of the elements that this layer returns.
        /// </summary>
        Type ElementType { get; }
		/// <summary>
		/// Identity of this particular layer instance.
		/// </summary>
		Guid UniqueID { get; }
		/// <summary>
		/// Shared by layers that belong together; unlike UniqueID it can be set.
		/// </summary>
		Guid FamilyID { get; set; }

        /// <summary>
        /// Zuordnung des Objekts zu einer Anordnung z-Ordnung.
        /// Wird benutzt, um Streulichteffekte zu vermeiden.
        /// Streulichteffekte treten dann auf, wenn der zu zeichnende 
        /// Layer nicht auf 100% der Bildfläche liegt und die Blending-funktion 
        /// des Antialising-Algorithmus den hintergrund 0% bzw. die verschiedenen 
        /// Layer in einzelnen Pixeln miteinander kombiniert.
        /// </summary>
        /// <remarks>
        /// Der Wert -1 veranlasst die Zeichnenroutine dieses Layer in der Zeichenreihenfolge
        /// derart zu behandeln, dass vorher der zu zeichnende Bereich explizit auf "Orginaltreue"
        /// zurückgesetzt wird.
        /// </remarks>
        int PreferredZOrderBlock
        {
            get;
        }

        /// <summary>
        /// Draws the layer using the context given in the arguments.
        /// </summary>
        void Draw(DrawArgs drawArgs);

        #endregion
    }
}
