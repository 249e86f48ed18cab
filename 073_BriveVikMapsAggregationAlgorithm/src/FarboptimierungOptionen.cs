/*
 * Carries the options for colouring a structure hierarchy's areas and runs the colouring in
 * DoFarboptimerung, resetting UsedColors and Failed first. Modes other than FARBOPT_MODUS_FARBSATZ
 * hand a list of levels and the saturation and luminance to CDmFarboptimierung. The colour-set
 * mode walks upward from the second-finest level, calling GenerateColors on each level with one
 * shared palette and a running start index. It records each level's index in UsedColors and ORs
 * each failure into Failed.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Algorithms {


	public class FarboptimierungOptionen {

		public FarboptimierungOptionen() {
			m_fSaturation = 0.5f;
			m_fLuminance = 0.5f;
			m_nModus = FARBOPT_MODUS_HIERARCHISCH;
			this.ColorRange = DefaultColorRange;
			m_failedColor = Color.White;
			m_bFailed = false;
			m_bOptimizeGroebsteEbene = true;	
		}
		
		/// <summary>
		/// Slot 0 always holds FailedColor and slots 1 to n hold the ColorRange entries, so the
		/// four default colours give five entries.
		/// </summary>
		public void	FillColorRange( List<Color> cFarbArray ) {
			cFarbArray.SetSize( ColorRange.Length + 1, 1 );
			cFarbArray.SetAt( 0, FailedColor );
			for( int i = 0; i < ColorRange.Length; i++ ) {
				cFarbArray.SetAt( i+1, ColorRange[i] );
			}
		}

		/// <summary>
		/// Values equal the FARBOPT_MODUS constants, so Typ casts straight to and from m_nModus;
		/// Nachbarn and GrenzenWieAndere share Bunt's value.
		/// </summary>
		public enum Optimierungstyp : int {
			Hierarchisch = FarboptimierungOptionen.FARBOPT_MODUS_HIERARCHISCH,
			Bunt = FarboptimierungOptionen.FARBOPT_MODUS_BUNT,
			Farbsatz = FarboptimierungOptionen.FARBOPT_MODUS_FARBSATZ,
			/// <summary>Neighbouring areas get different colours on every level, as Bunt.</summary>
			Nachbarn = Bunt,
			/// <summary>For a structure built like another one: its areas are coloured apart from
			/// their neighbours, as Bunt.</summary>
			GrenzenWieAndere = Bunt
		}

		public Optimierungstyp Typ { get { return (Optimierungstyp) m_nModus; }  set { m_nModus = (int) value; } }

		public enum FarbsatzGenerateColorsModes {
			LowIndexPriority = 0,
			BalancePriority = 1
		}

		FarbsatzGenerateColorsModes m_fsMode = FarbsatzGenerateColorsModes.BalancePriority;
		public FarbsatzGenerateColorsModes FarbsatzGenerateColorsMode { get { return m_fsMode; } set { m_fsMode = value; } }

		public float Saturation { get { return m_fSaturation; } set { m_fSaturation = value; } }
		public float Luminance { get { return m_fLuminance; } set { m_fLuminance = value; } }
		public Color[] ColorRange { get { return m_colorRange; } set { m_colorRange = value; } }

		/// <summary>
		/// Each read builds a new array, so editing its entries leaves the defaults unchanged.
		/// </summary>
		public static Color[] DefaultColorRange { get {
			return new Color[] {
				Color.FromArgb(127, 201, 127),
				Color.FromArgb(190, 174, 212),
				Color.FromArgb(253, 192, 134),
				Color.FromArgb(255, 255, 153)
			};
		} }

		public Color FailedColor { get { return m_failedColor; } set { m_failedColor = value; } }
		
		float m_fSaturation;
		float m_fLuminance;
		Color[] m_colorRange;
		Color m_failedColor;

		bool m_bFailed;
		public bool Failed { get { return m_bFailed; } }

		int m_nModus;		// Modus der Optimierung


		/// <summary>
		/// When true, the level list starts at 2 instead of 1, and the colour-set walk stops at the
		/// level that has no coarser level.
		/// </summary>
		public bool SkipLargestAggregates { get { return m_bOptimizeGroebsteEbene; } set { m_bOptimizeGroebsteEbene = value; } }

		public const int FARBOPT_MODUS_HIERARCHISCH = 0;
		public const int FARBOPT_MODUS_BUNT = 1;
		public const int FARBOPT_MODUS_FARBSATZ = 64;
		bool m_bOptimizeGroebsteEbene;


		Dictionary<IGeographicStructure, int> m_usedColors;
		public Dictionary<IGeographicStructure, int> UsedColors { get { return m_usedColors; } }

		public void DoFarboptimerung( MStructureHierarchy sh ) {
			m_usedColors = null;
			m_bFailed = false;
			using( CDistManDoc pDistManDoc = new CDistManDoc( sh ) ) {
				if( m_nModus != FARBOPT_MODUS_FARBSATZ ) {
					CDmFarboptimierung FOpt = new CDmFarboptimierung( pDistManDoc );
					List<int> anEbenen = new List<int>();

					// E.g. with this option set and three area levels, only levels 2 and 3 are
					// passed.
					int	nStart = this.SkipLargestAggregates ? 2 : 1;
					for( int i = nStart; i <= pDistManDoc.GetGeo().GetAreaEbenenCount(); i++ ) {
						anEbenen.Add( i );
					}
					// Gültige Ebenen
					FOpt.SetEbenen( anEbenen );		// die ebenen werden in die liste nEbenen eingefügt

					// der eigentlich Optimierungsvorgang
					FOpt.SetModus( m_nModus );

					FOpt.DoOptimierung( m_fSaturation, m_fLuminance );
					return;
				}
				else {
					List<Color> cFarbArray = new List<Color>();
					FillColorRange( cFarbArray );
					// Shared by ref across levels: whatever value GenerateColors leaves here is
					// stored for that level and becomes the starting value for the next coarser
					// level.
					int nStart = 0;

					m_usedColors = new Dictionary<IGeographicStructure, int>();
					CGeoEbeneExt pGeo = pDistManDoc.GetGeo().GetZweitFeinsteEbene();
					do {
						if( pGeo.GetGroebereEbene() == null && this.SkipLargestAggregates )
							return; // hör auf wenn größte Ebene und nicht groöße als 2te ebene!

						// A failing level does not stop the walk; it only sets Failed.
						bool r = pDistManDoc.GenerateColors( pGeo, cFarbArray, ref nStart, (CDistManDoc.GenerateColorsModes) m_fsMode );
						m_bFailed |= !r;
						m_usedColors.Add( pGeo.GetGeographicStructure(), nStart );

						pGeo = pGeo.GetGroebereEbene();
					} while( pGeo != null );
				}

			}
		}
	};
}
