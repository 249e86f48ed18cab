using System;

namespace BriveVik.Drawing
{
	/// <summary>
	/// Durch Verwendung dieser Klasse wird es möglich eine IGraphics-Instanz anzusprechen, 
	/// die auch dann noch verfügbar ist, wenn nur ein Controll innerhalb einer Form gezeichnet werden soll. 
	/// Das ist nicht ohne weiteres möglich, denn wird Graphics.FromHwnd(...) bei einer unsichtbaren Form 
	/// aufgerufen, schlägt das Fehl.
	/// </summary>
	/// <remarks>
	/// Warum ist dann die IGraphics-Instanze so wichtig. Das liegt daran dass ein Control intern keine Möglichkeit hat 
	/// ein IGraphics-Instanz für Messoperationen zu bekommen. Die Methode CreateGraphics liefert Null.
	/// </remarks>
	public class MeasurementGraphicsAccess : IDisposable
	{
		#region Fields
		/// <summary>
		/// Cached graphics from the first access to Graphics. Dispose hands it back to the source
		/// and resets it to null.
		/// </summary>
		IGraphics _currentGraphics;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MeasurementGraphicsAccess"/> class.
		/// </summary>
		public MeasurementGraphicsAccess()
			: this(null)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MeasurementGraphicsAccess"/> class.
		/// </summary>
		/// <param name="f">The drawing factory.</param>
		public MeasurementGraphicsAccess(IDrawingFactory f)
		{
			// A null factory falls back to the shared Factories.Instance, so the parameterless
			// constructor behaves the same way.
			if (f == null)
				f = Factories.Instance;
			MeasurementGraphicsSource = f.GetMeasurementGraphicsSource();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Fixed at construction. It may be null if the factory supplies no source, and then
		/// Graphics stays null.
		/// </summary>
		IMeasurementGraphicsSource MeasurementGraphicsSource { get; set; }

		/// <summary>
		/// IGraphics-Instanz.
		/// </summary>
		/// <remarks>
		/// Die Instanz wird erst beim ersten Zugriff erstellt.
		/// </remarks>
		public IGraphics Graphics
		{
			get
			{
				// Created on first access only. While the source is null or returns null, every
				// later access asks again instead of caching the null.
				if (_currentGraphics == null)
					_currentGraphics = MeasurementGraphicsSource?.CreateGraphics();
				return _currentGraphics;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Beseitigt alle im Zusammenhang mit dieser Instanz verwendeten Ressourcen.
		/// </summary>
		public void Dispose()
		{
			// The graphics goes back to the same source that created it. After the reset, a later
			// Graphics access creates a fresh instance, so the object can be used again after
			// Dispose.
			if (_currentGraphics!=null && MeasurementGraphicsSource != null)
				MeasurementGraphicsSource.ReleaseGraphics(_currentGraphics);
			_currentGraphics = null;
		}
		#endregion
	}
}
