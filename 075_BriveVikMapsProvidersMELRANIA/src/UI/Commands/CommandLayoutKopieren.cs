/*
 * Copies the layout of one logical map layer onto another layer of the same kind: names, border
 * styles, text and symbol styles, text and symbol positions, border text placements, free objects
 * and table texts, each step switched by the options object. OnUpdate shows the command once both
 * layers are set and enables it through a compatibility check that can ask the user through a
 * message box. OnExecute resets the log counter, starts progress, opens a batch update on the
 * destination and computes a reprojection and scale factor, then runs the enabled steps in a fixed
 * order. The style steps clone source styles into the destination, build an ID mapping from source
 * IDs to copied IDs, reassign element styles through getter and setter delegates, and prune styles
 * no element uses. The finally block clears the reprojection, ends the batch and reports
 * completion even when a step throws or the user cancels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
	/// <summary>
	/// Doubles as its own progress reporter, so a host can follow each copy step and cancel it
	/// through the event arguments.
	/// </summary>
	internal class CommandLayoutKopieren : Command, IProgressReporter
	{
		#region Unterstützende Datentypen{
		/// <summary>
		/// Gibt an, wie Ebenen zugeordnet werden.
		/// </summary>
		public enum LayerMatchingModes
		{
			/// <summary>Immer kopieren.</summary>
			Exact = 0,
			/// <summary>Bei Geltungsbereichsabweichungen auf Nachfrage, oder bei Grenztypunterschieden nur bei Flächenlayern kopieren.</summary>
			Lazy = 1,
		}

		/// <summary>
		/// Reads the style index of one element; each style helper supplies a lambda that casts to
		/// the concrete element type.
		/// </summary>
		private delegate ushort GetDarstellungFunc(ILayerElement elem);

		/// <summary>
		/// Writes a style index back to an element; paired with the getter so the generic transfer
		/// code never sees element types.
		/// </summary>
		private delegate void SetDarstellungFunc(ILayerElement elem, ushort darstIdx);

		/// <summary>
		/// Turns a source element key into the matching destination key, or null when no
		/// counterpart exists; a null delegate means keys are used unchanged.
		/// </summary>
		private delegate object KeyMappingFunc(object oldKey);

		/// <summary>
		/// Called after an element has been reassigned by the analog pass, so that the reassignment
		/// can be logged.
		/// </summary>
		private delegate void TraceErrorFunc(ILayerElement elem);
		#endregion

		#region Fields & Properties{
		/// <summary>
		/// Looser string comparer used as the second pass of name matching and to decide whether
		/// two border text names count as equal.
		/// </summary>
		private static IEqualityComparer<string> s_cmpLazy = new SpecialComparer('#', '-');
		/// <summary>
		/// The options setter rejects null, so every copy step can read m_ops without a null check.
		/// </summary>
		private LayoutKopierenOptionen m_ops = new LayoutKopierenOptionen();
		/// <summary>
		/// Counts DoLog calls since the last OnExecute; it is reset only there, so the cap covers a
		/// whole execution.
		/// </summary>
		int nLogPerLayer;
		int nMaxLogPerLayer = 200;
		/// <summary>
		/// Null when both layers share a spatial reference; every point copied from source to
		/// destination passes through it when set.
		/// </summary>
		BriveVik.Projection.Projection Reprojection;
		/// <summary>
		/// Scale applied to shadow widths, pen widths, fonts and symbol sizes; it is 1 outside an
		/// execution.
		/// </summary>
		float Rescale = 1f;

		/// <summary>
		/// Gibt oder setzt die Quellebene der Kopie.
		/// </summary>
		public MelraniaLogicalLayer Source { get; set; }

		/// <summary>
		/// Gibt oder setzt die Zielebene der Kopie.
		/// </summary>
		public MelraniaLogicalLayer Destination { get; set; }

		/// <summary>
		/// Consulted only by LayersAreCompatible; Exact refuses differing area ID lengths, Lazy
		/// tolerates them or asks.
		/// </summary>
		public LayerMatchingModes LayerMatchingMode { get; set; }
		/// <summary>
		/// When set under Lazy, a mismatch is put to the user as a yes/no question if a message box
		/// and calling window exist.
		/// </summary>
		public	bool			AskIfBadMatch { get; set; }

		public LayoutKopierenOptionen Options
		{
			// Returns the live options object, so callers may change individual flags directly.
			get => m_ops;

			set
			{
				if (value == null)
					throw new ArgumentNullException();
				m_ops = value;
			}
		}

		#endregion

		#region .ctors{
		/// <summary>
		/// Erstellt eine neue Instanz von CommandLayoutKopieren.
		/// </summary>
		/// <param name="ll">The MELRANIA logical layer.</param>
		public CommandLayoutKopieren(MelraniaLogicalLayer ll)
			: base(MelraniaCommand_Resources.CommandLayoutKopieren)
		{
			// Only the destination comes from the constructor; Source must be assigned before
			// OnUpdate can make the command visible or enabled.
			Destination = ll;
			// Created here so RaiseProgressFinished, which fires without a null check, always has
			// an event object unless the property is replaced.
			ProgressChanged = new BriveVik.Common.EventsHandling.WeakEvent<ProgressEventHandler>();
			// Gives the progress methods a usable argument object even before BeginProgress
			// replaces it at the start of an execution.
			m_pea = new ProgressEventArgs(this, MelraniaCommand_Resources.CommandLayoutKopieren);
		}
		#endregion

		/// <summary>
		/// Optional; while it is null, DoLog discards every message.
		/// </summary>
		public IGeographicLog ErrorLog { get; set; }
		#region Logging{
		/// <summary>
		/// With the cap at 200, calls with counter 0 through 198 are reported, the call at 199
		/// raises the counter to 200 and is dropped, the call at 200 emits the single suppression
		/// notice, and everything after is silently dropped.
		/// </summary>
		private void DoLog(string description, bool isError, ILayerElement elem)
		{
			if (ErrorLog == null)
				return;

			if (nLogPerLayer == nMaxLogPerLayer)
			{
				ErrorLog.ReportError(MelraniaCommand_Resources.CommandLayoutKopieren_Errors_Supress, isError, null);
			}
			nLogPerLayer++;
			if (nLogPerLayer >= nMaxLogPerLayer)
				return;

			ErrorLog.ReportError(description, isError, elem);
		}
		#endregion




		#region Precondition-Stuff{
		/// <summary>
		/// Checks run in order: both layers present and of the same runtime type, both with an
		/// Ebene, equal Ebenentyp, then the area ID length and border type, each of which can end
		/// the check early.
		/// </summary>
		private bool LayersAreCompatible( IExecutionContext ec )
		{
			// allgemein
			if (Source == null || Destination == null)
				return false;
			// Layers of different runtime classes are never compatible, whatever the matching
			// mode.
			if (Source.GetType() != Destination.GetType())
				return false;

			MGeoEbene s = Source.Ebene;
			MGeoEbene t = Destination.Ebene;
			if (s == null || t == null)
				return false;

			// speziell
			if (s.GetEbenentyp() != t.GetEbenentyp())
				return false;
			// A differing total digit count returns from inside this block, so the border type
			// check below is skipped in that case.
			if (s.GetStellenGesamt() != t.GetStellenGesamt())
			{
				if (LayerMatchingMode == LayerMatchingModes.Exact)
					return false;
				// Without a message box service or calling window the question is not asked and
				// the method falls through to accept the mismatch.
				if (AskIfBadMatch)
				{
					IMessageBox mb = ec.GetService<IMessageBox>();
					TraceHelper.Assert(mb != null, "IMessageBox-Service nicht verfügbar");
					if (mb != null && ec.GetCallingWindow() != null)
					{
						string s2 = string.Format(MelraniaCommand_Resources.CommandLayoutKopieren_Question_AreaIDLength, s.GetStellenGesamt(), t.GetStellenGesamt());
						return DlgResult.Yes == mb.ShowMessageBox(ec.GetCallingWindow(), s2, Text, MBButtons.YesNo, MBIcon.Question);
					}
				}
				// Lazy mode without asking accepts differing area ID lengths outright.
				return true;
			}
			// For a border type mismatch, Lazy without asking accepts at once; Lazy with a
			// question returns the user's answer; otherwise the checks below decide.
			if (s.GetGrenztyp() != t.GetGrenztyp())
			{
				if (LayerMatchingMode == LayerMatchingModes.Lazy)
				{
					if (!AskIfBadMatch)
						return true; //wird später intern behandelt

					IMessageBox mb = ec.GetService<IMessageBox>();
					TraceHelper.Assert(mb != null, "IMessageBox-Service nicht verfügbar");

					if (mb != null && ec.GetCallingWindow() != null)
					{
						string s2 = string.Format(MelraniaCommand_Resources.CommandLayoutKopieren_Question_Bordertypes, s.GetGrenztyp(), t.GetGrenztyp());
						return DlgResult.Yes == mb.ShowMessageBox(ec.GetCallingWindow(), s2, Text, MBButtons.YesNo, MBIcon.Question);
					}
				}

				// Outside Ebenentyp 1 a border type mismatch is refused; for type 1 it is refused
				// only when both the border names and the geographic border names of the two
				// layers differ.
				if (s.GetEbenentyp() != 1)
				{
					return false;
				}

				// bei Topologischen Ebenen auch ohne Grenztypmatch machbar, z.b. wenn eine der beiden die Topologische sein muss.
				if (Source.GetEntityName(EntityNameArgs.BorderName) != Destination.GetEntityName(EntityNameArgs.BorderName) &&
				    Source.GetEntityName(EntityNameArgs.GeographicBorderName) != Destination.GetEntityName(EntityNameArgs.GeographicBorderName))
					return false;
			}
			return true;
		}

		#endregion

		/// <summary>
		/// The execution context comes through a null-conditional, so a missing update argument
		/// passes null into the compatibility check.
		/// </summary>
		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			this.Visible = Source != null && Destination != null;
			this.Enabled = LayersAreCompatible(updateArgs?.ExecutionContext);
		}

		#region Copy-Stuff{
		/// <summary>
		/// Brackets the whole copy so the destination can defer its updates until EndBatchUpdate
		/// runs in OnExecute's finally block.
		/// </summary>
		private void BeginBatchUpdate()
		{
			MelraniaLogicalLayer layer = this.Destination;
			if (layer != null)
				layer.BeginBatchUpdate();
		}
		private void EndBatchUpdate()
		{
			MelraniaLogicalLayer layer = this.Destination;
			if (layer != null)
				layer.EndBatchUpdate();
		}

		/// <summary>
		/// Equal spatial references, as judged by ProjectionComparer, leave Reprojection null;
		/// otherwise a cached transformation from source to destination is fetched.
		/// </summary>
		private void SetReprojection()
		{
			SpatialReference sSrc = Source.ProjectionSettings;
			SpatialReference sDst = Destination.ProjectionSettings;
			if (ProjectionComparer.Instance.Compare(sSrc, sDst) == 0)
				Reprojection = null;
			else
				Reprojection = ProjectionCache.Instance.Get(sSrc, sDst);

			// The average scale of the transformation over the source's placement is what every
			// length, font and symbol size is multiplied by.
			Rescale = (float)DistanceCalculation.GetAverageScale(Reprojection, Source.ParentPlacement);
		}
		/// <summary>
		/// Restores the neutral state, so code that reads these fields outside an execution sees no
		/// transformation and a scale of 1.
		/// </summary>
		private void ResetReprojection()
		{
			Reprojection = null;
			Rescale = 1f;
		}

		protected override void OnExecute( CommandExecuteArgs executeArgs )
		{
			// Resetting here starts a fresh log quota of 200 messages for each execution.
			nLogPerLayer = 0;

			// Must precede any RaiseProgressChanged call, which throws when no argument object
			// exists.
			BeginProgress();
			BeginBatchUpdate();
			SetReprojection();

			try
			{
				// Steps run in a fixed order: names, border styles, text styles, symbol styles,
				// then positions, free objects and table texts; the style steps also create the
				// error styles that later steps may assign.
				if (m_ops.Bezeichnungen)
					BezeichnungenKopieren();
				if (m_ops.Grenzdarstellungen)
					GrenzdarstellungenKopieren();
				if (m_ops.Textdarstellungen)
					TextdarstellungenKopieren();
				if (m_ops.Symboldarstellungen)
					SymboldarstellungenKopieren();

				if (m_ops.Gebietstextpunkte || m_ops.Gebietstextwortlaute)
					RestlicheGebietstexteigenschaftenKopieren();
				if (m_ops.Gebietssymbolpunkte)
					SymbolpunkteKopieren();
				if (m_ops.Grenztextpunkte)
					GrenztextpunkteKopieren();
				if (m_ops.FreeObjectWortlaute || m_ops.FreeObjectSonstige)
					FreieObjekteKopieren();

				if (m_ops.Tabellentexte)
					TabellentexteKopieren();

				// Recorded only when every step finished; a cancellation or exception skips it.
				m_ops.SetUsedSource(Source);
			}
			finally
			{
				// Runs on success, exception and cancellation alike, so the scale and projection
				// never leak into a later call and the batch is always closed.
				ResetReprojection();
				EndBatchUpdate();
				RaiseProgressFinished();
			}
		}

		private void BezeichnungenKopieren()
		{
			Destination.Singularname = Source.Singularname;
			Destination.Pluralname = Source.Pluralname;
			Destination.Shortname = Source.Shortname;
			Destination.Grenzname = Source.Grenzname;
			// Shadow width is a length, so it is rescaled; colors and names are copied as they
			// are.
			Destination.Schattenbreite = Source.Schattenbreite * Rescale;
			Destination.Schattenfarbe = Source.Schattenfarbe;
			// ReSharper disable once UseNullPropagation
			// deliberately macign it non null
			Destination.MetadataSource = (Source.MetadataSource != null) ? Source.MetadataSource : Source.Geographie;
		}

		private void GrenzdarstellungenKopieren()
		{
			// Border styles exist only on border layers; other destinations keep theirs.
			if (!(Destination is ILogicalBorderLayer))
				return;

			List<MGrenzdarstellung> gds = Source.Grenzdarstellungen;
			foreach (MGrenzdarstellung gd in gds)
			{
				// Both the normal and the deselected pen widths are scaled, so a factor of 2 turns
				// a 0.5 width into 1.
				gd.m_penLineStyle.Width *= this.Rescale;
				gd.m_penLineStyleDesel.Width *= this.Rescale;
			}

			Destination.Grenzdarstellungen = gds;
		}

		/// <summary>
		/// Copies source styles into the destination, adds an error style, reassigns the elements
		/// of every matching layer kind, then keeps only the styles left in use.
		/// </summary>
		private void TextdarstellungenKopieren()
		{
			RaiseProgressChanged(MelraniaCommand_Resources.CommandLayoutKopieren_Transfer_TextStyles);
			// Warum zwei Mappings: Von Darstellung zu Darstellung, und "absolut" von alter zu neuer Key.

			HashSet<ushort> usedTextdarstellungIDs = new HashSet<ushort>();
			// Returns the mapping from each source style ID to the ID its clone received in the
			// destination.
			DarstellungMapping srcToDstMapping = TextdarstellungsobjekteKopieren();
			// Created after the clones, so its ID lies above every ID handed out while copying.
			ushort tdInvalidID = CreateErrorTextdarstellung();

			// A destination can implement several of these interfaces; each matching helper runs
			// and adds to the same set of used IDs.
			if (Destination is ILogicalAreatextLayer)
				TextdarstellungenKopierenAreaLayer(srcToDstMapping, tdInvalidID, usedTextdarstellungIDs);
			if (Destination is ILogicalDecorationLayer)
				TextdarstellungenKopierenFreeLayer(srcToDstMapping, tdInvalidID, usedTextdarstellungIDs);
			if (Destination is ILogicalBordertextLayer)
				TextdarstellungenKopierenBordertextLayer(srcToDstMapping, tdInvalidID, usedTextdarstellungIDs);

			// Walks backwards so RemoveAt does not shift entries still to be visited; only styles
			// whose ID reached the used set survive.
			List<MTextdarstellung> tds = Destination.Textdarstellungen;

			// remove unused ones.
			for (int i = tds.Count - 1; i >= 0; i--)
			{
				if (!usedTextdarstellungIDs.Contains(tds[i].ID))
					tds.RemoveAt(i);
			}
			Destination.Textdarstellungen = tds;
		}

		/// <summary>
		/// Example in the default mode with destination IDs {0,1,2} and source IDs {0,1,5}: maxID
		/// is 5, source 0 keeps ID 0, source 1 collides and becomes 6, source 5 is free and stays
		/// 5, giving mapping 0→0, 1→6, 5→5.
		/// </summary>
		private DarstellungMapping TextdarstellungsobjekteKopieren()
		{
			DarstellungMapping tdMapping = new DarstellungMapping();

			List<MTextdarstellung> tdSrc = Source.Textdarstellungen;
			List<MTextdarstellung> tdDst = new List<MTextdarstellung>(Destination.Textdarstellungen);
			// Max() throws on an empty sequence, so the destination must already hold at least one
			// text style. New IDs are handed out upward from the highest destination or source ID.
			ushort maxID = Math.Max(Destination.Textdarstellungen.Select(_td => _td.ID).Max(), tdSrc.Select(_td => _td.ID).DefaultIfEmpty().Max());

			// Every source style is cloned and appended; the destination list is written back only
			// after the loop.
			foreach (MTextdarstellung td in tdSrc)
			{
				MTextdarstellung tdC = (MTextdarstellung)td.Clone();
				// rescalen!
				if (Rescale != 1f)
				{
					// The font is replaced only when the scale differs from 1, so an unchanged
					// clone keeps its original font object.
					tdC.m_lfSchriftart = FontHelper.Scale(tdC.m_lfSchriftart, Rescale);
				}

				// ID 0 is kept as it is and never renumbered or matched by name.
				if (tdC.ID != 0)
				{
					// By-name matching compares legend texts case-insensitively under the current
					// culture and reuses the first destination ID found; a clone without a match
					// gets a fresh ID.
					if (m_ops.DarstellungKopierOption == DarstellungKopierOptionen.VorhandeneUeberBezeichnungMatchen)
					{
						MTextdarstellung tdBezeichnungsmatch = Destination.Textdarstellungen
							.Where(_td => _td.Legendentext.Equals(td.Legendentext, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
						if (tdBezeichnungsmatch != null)
							tdC.ID = tdBezeichnungsmatch.ID;
						else
							tdC.ID = ++maxID;
					}
					else
					{
						// The duplicate check looks at the destination styles, so a source ID
						// already present there gets the next free ID.
						MTextdarstellung tdDoubletten = Destination.GetTextdarstellung(tdC.ID);
						if (tdDoubletten != null)
							tdC.ID = ++maxID;
					}
				}
				// Keyed by the original source ID, which is what source elements still carry.
				tdMapping[td.ID] = tdC.ID;
				tdDst.Add(tdC);
			}
			Destination.Textdarstellungen = tdDst;
			return tdMapping;
		}

		/// <summary>
		/// The new ID is one above the highest ID now present, which already includes the copies
		/// just appended.
		/// </summary>
		ushort CreateErrorTextdarstellung()
		{
			ushort maxID = Destination.Textdarstellungen.Select(_td => _td.ID).Max();

			MTextdarstellung tdError = new MTextdarstellung();
			tdError.Legendentext = MelraniaCommand_Resources.CommandLayoutKopieren_Error_TextStyle;
			// The font height is one hundredth of the placement height in world units, so it
			// scales with the map; the style is bold.
			tdError.m_lfSchriftart =
				new BriveVik.Drawing.Font("Arial", Destination.ParentPlacement.Height / 100f, BriveVik.Drawing.FontStyle.Bold,
					BriveVik.Drawing.GraphicsUnit.World);

			tdError.m_crVg = BriveVik.Drawing.Color.Red;
			tdError.m_crHg = BriveVik.Drawing.Color.FromArgb(0xf7c84b);

			tdError.ID = ++maxID;
			// The list is written back through the Textdarstellungen setter so the destination
			// receives the added style.
			var tmp = Destination.Textdarstellungen;
			tmp.Add(tdError);
			Destination.Textdarstellungen = tmp;
			return tdError.ID;
		}

		/// <summary>
		/// The prefill first maps every style found on a destination element to the error index;
		/// the loop then overwrites entries for destination elements that have a source
		/// counterpart, so only styles of unmatched elements keep pointing at the error index.
		/// </summary>
		private static void DarstellungenUebetragen(
			ILayerElements srcElements,
			ILayerElements dstElements,
			DarstellungMapping tdMappingSrcToCopy,
			DarstellungMapping tdMappingDstAltToDstNeu,
			GetDarstellungFunc getFunc,
			SetDarstellungFunc applyFunc,
			KeyMappingFunc keyMappingAltNachNeu,
			ushort idxFehler,
			Action<float> onProgress)
		{
			// Unlike the generic entry point, which returns silently, missing elements or
			// delegates throw here.
			if (applyFunc == null || getFunc == null || srcElements == null || dstElements == null)
				throw new ArgumentNullException();


			// tdMappingDstAltToDstNeu vorbelegen.
			foreach (ILayerElement elem in dstElements)
			{
				ushort td = getFunc(elem);
				tdMappingDstAltToDstNeu[td] = idxFehler;
			}

			HashSet<object> done = new HashSet<object>();
			int i = 0;
			// applyFunc auf jedes Element (Fläche/Linie/Text/Labelling/Symbol) anwenden.
			foreach (ILayerElement elemSrc in srcElements)
			{
				// Progress runs from 0 up to below 100; with 4 source elements it reports 0, 25,
				// 50 and 75, and an empty collection reports nothing.
				if (onProgress != null)
					onProgress(i++ * 100.0f / srcElements.Count);

				// With a key mapping the source key is translated; a null result or a key absent
				// from the destination means the source element is skipped.
				object dstKey = elemSrc.Key;
				if (keyMappingAltNachNeu != null)
					dstKey = keyMappingAltNachNeu(dstKey);
				ILayerElement elemDst = dstElements[dstKey];

				// The first source element mapped onto a destination key wins; later ones with the
				// same key are ignored.
				if (elemDst == null || done.Contains(dstKey))
					continue;

				done.Add(dstKey);

				ushort idxOld = getFunc(elemSrc);
				ushort idxAlt = getFunc(elemDst);
				// Looks up the copied style for the source element's style ID through the mapping
				// built while cloning.
				ushort idxNeu = tdMappingSrcToCopy[idxOld];

				// wird bei VorhandeneUeberTopologischeEigenschaftenMatchen ungenutzt bleiben und dann mit AnalogeDarstellungenUebertragen() gesetzt.
				tdMappingDstAltToDstNeu[idxAlt] = idxNeu;

				applyFunc(elemDst, idxNeu);
			}
		}

		/// <summary>
		/// Used for the Fehlerdarstellung option: elements not matched directly end on the error
		/// style instead of inheriting the style their former style-mates received.
		/// </summary>
		static void MapAllToFehler(DarstellungMapping tdMappingDstAltToDstNeu, ushort idxFehler)
		{
			// replace all mappings with Fehleridx
			foreach (ushort oldTd in tdMappingDstAltToDstNeu.Keys.ToArray()) //ToArray, um Collection nicht zu veraendern.
				tdMappingDstAltToDstNeu[oldTd] = idxFehler;
		}

		/// <summary>
		/// Example: destination elements A and B share style 3, C has style 7; A's source
		/// counterpart brought style 6, so 3→6 and 7→error; here B moves to 6 like A, and C moves
		/// to the error style.
		/// </summary>
		private static void AnalogeDarstellungenUebertragen(
			ILayerElements dstElements,
			DarstellungMapping tdMappingDstAltToDstNeu,
			HashSet<ushort> benutzteTds,
			GetDarstellungFunc getFunc,
			SetDarstellungFunc applyFunc,
			TraceErrorFunc traceErrFunc)
		{
			if (applyFunc == null || getFunc == null || dstElements == null)
				throw new ArgumentNullException();

			// 1. Alle jetzt noch benutzten TDs in das Destination-HashSet aufnehmen.
			foreach (ILayerElement elem in dstElements)
			{
				ushort vgAlt = getFunc(elem);

				ushort vgNeu = vgAlt;
				if (vgAlt != 0) // 0 ist die Sysdefault - Darstellung, kann nicht beleg

				{
					// Only styles that appear as keys are rewritten; any other style, including
					// one already set by the direct transfer, stays as it is.
					if (tdMappingDstAltToDstNeu.TryGetValue(vgAlt, out ushort neu))
					{
						applyFunc(elem, neu);
						vgNeu = neu;
						if (traceErrFunc != null)
							traceErrFunc(elem);
					}
				}
				// The style each element ends with is recorded, including 0 and unmapped ones, so
				// the pruning step keeps it.
				benutzteTds.Add(vgNeu);
			}
		}

		/// <summary>
		/// Wendet eine SetDarstellungFunc auf die jeweiligen Zielelemente unter Verwendung des DarstellungMapping an.
		/// </summary>
		/// <param name="tdMappingSrcToCopy">Mapping vom alten Layout auf den neuen Index der vorhandenen Darstellungen</param>
		/// <param name="tdFehler">Ersatzindex zur Fehlerdarstellung</param>
		/// <param name="benutzteTds">Für die Destination-Ebene benutzte Darstellungen</param>
		/// <param name="setDarstellungFunc">Darstellung kopieren</param>
		/// <param name="getDarstellungFunc">Darstellung ermitteln</param>
		/// <param name="traceErrorFunc">Darstellungsfehler protokollieren</param>
		private void DarstellungenKopierenGeneric(
			DarstellungMapping tdMappingSrcToCopy,
			ushort tdFehler,
			HashSet<ushort> benutzteTds,
			GetDarstellungFunc getDarstellungFunc,
			SetDarstellungFunc setDarstellungFunc,
			TraceErrorFunc traceErrorFunc)
		{
			// Works on the whole Elements collections of both layers and matches elements by their
			// unchanged keys.
			DarstellungenKopierenGeneric(Source.Elements, Destination.Elements, tdMappingSrcToCopy, tdFehler, benutzteTds, getDarstellungFunc,
				setDarstellungFunc, null, traceErrorFunc);
		}

		private void DarstellungenKopierenGeneric(
			DarstellungMapping tdMappingSrcToCopy,
			ushort tdFehler,
			HashSet<ushort> benutzteTds,
			GetDarstellungFunc getDarstellungFunc,
			SetDarstellungFunc setDarstellungFunc,
			KeyMappingFunc keyMapping,
			TraceErrorFunc traceErrorFunc)
		{
			// Same as above, but with a key mapping for layers whose elements need a translated
			// destination key.
			DarstellungenKopierenGeneric(Source.Elements, Destination.Elements, tdMappingSrcToCopy, tdFehler, benutzteTds, getDarstellungFunc,
				setDarstellungFunc, keyMapping, traceErrorFunc);
		}

		private void DarstellungenKopierenGeneric( // the one that does it all..
			ILayerElements srcElements,
			ILayerElements dstElements,
			DarstellungMapping tdMappingSrcToCopy,
			ushort tdFehler,
			HashSet<ushort> benutzteTds,
			GetDarstellungFunc getDarstellungFunc,
			SetDarstellungFunc setDarstellungFunc,
			KeyMappingFunc keyMappingAltNachNeu,
			TraceErrorFunc traceErrorFunc)
		{
			// Missing arguments end the call without any change, so the pruning step then keeps
			// only what other helpers marked as used.
			if (tdMappingSrcToCopy == null || benutzteTds == null || setDarstellungFunc == null || getDarstellungFunc == null)
				return;
			if (srcElements == null || dstElements == null)
				return;

			// In by-name mode no element is reassigned; only the mapped target IDs other than the
			// error style are marked used, so the error style is pruned unless another helper uses
			// it.
			if (m_ops.DarstellungKopierOption == DarstellungKopierOptionen.VorhandeneUeberBezeichnungMatchen)
			{
				foreach (ushort td in tdMappingSrcToCopy.Values)
					if (td != tdFehler)
						benutzteTds.Add(td);
				return;
			}

			DarstellungMapping tdMappingDstAltToDstNeu = new DarstellungMapping();
			// Each source element reports its share of progress through the percent overload,
			// which can also raise a cancellation.
			DarstellungenUebetragen(srcElements, dstElements, tdMappingSrcToCopy, tdMappingDstAltToDstNeu, getDarstellungFunc, setDarstellungFunc,
				keyMappingAltNachNeu, tdFehler, p => { RaiseProgressChanged(p); });
	
			if (m_ops.DarstellungMatching == DarstellungMatchingOptionen.Fehlerdarstellung)
				MapAllToFehler(tdMappingDstAltToDstNeu, tdFehler);

			// Runs on all destination elements, so the direct and the analog assignments together
			// decide every element's final style.
			AnalogeDarstellungenUebertragen(dstElements, tdMappingDstAltToDstNeu, benutzteTds, getDarstellungFunc, setDarstellungFunc,
				traceErrorFunc);
		}


		private enum LogSrcMissingType
		{
			Textdarstellung,
			Symboldarstellung
		}

		/// <summary>
		/// Resolves the element's current style to its legend text through the template of the
		/// element's own layer, falling back to the numeric ID; the message is marked as an error
		/// only when the element now carries the error style.
		/// </summary>
		private void LogSrcMissing(ILayerElement lel, LogSrcMissingType t, GetDarstellungFunc getDarstellungFunc, ushort tdFehler)
		{
			ushort td = getDarstellungFunc(lel);
			bool isErr = td == tdFehler;
			string s;

			if (t == LogSrcMissingType.Textdarstellung)
			{
				MTextdarstellung texts = ((MelraniaLogicalLayer)lel.Layer).Template.GetTextdarstellung(td);
				string tn = (texts == null) ? td.ToString() : texts.Legendentext;

				s = $"Element {lel} ist in der Quelle nicht vorhanden " +
				    $"und wird auf Textdarstellung \"{tn}\" gesetzt.";
			}
			else
			{
				MSymboldarstellung syms = ((MelraniaLogicalLayer)lel.Layer).Template.GetSymboldarstellung(td);
				string tn = (syms == null) ? td.ToString() : syms.Legendentext;

				s = $"Element {lel} ist in der Quelle nicht vorhanden " +
				    $"und wird auf Symboldarstellung \"{tn}\" gesetzt.";
			}
			DoLog(s, isErr, lel);
		}


		private void TextdarstellungenKopierenAreaLayer(DarstellungMapping tdMappingSrcToCopy, ushort tdFehler, HashSet<ushort> benutzteTds)
		{
			// Both layers must hold area texts; otherwise the step leaves the destination
			// untouched.
			if (!(Source is ILogicalAreatextLayer) || !(Destination is ILogicalAreatextLayer))
				return;

			// ELement.TextDarstellung ist auch int, machen als delegate um die cast zu vereinfachen:
			GetDarstellungFunc getDarstellungFunc = elem => ((MelraniaAreatextElement)elem).Darstellung;
			SetDarstellungFunc setDarstellungFunc = (elem, v) => ((MelraniaAreatextElement)elem).Darstellung = v;
			// The lambda captures the error index, so the log knows which style counts as an
			// error.
			TraceErrorFunc traceErrorFunc = elem => LogSrcMissing(elem, LogSrcMissingType.Textdarstellung, getDarstellungFunc, tdFehler);

			DarstellungenKopierenGeneric(tdMappingSrcToCopy, tdFehler, benutzteTds,
				getDarstellungFunc, setDarstellungFunc, traceErrorFunc);
		}

		private void TextdarstellungenKopierenFreeLayer(DarstellungMapping tdMappingSrcToCopy, ushort tdFehler, HashSet<ushort> benutzteTds)
		{
			if (!(Source is ILogicalDecorationLayer) || !(Destination is ILogicalDecorationLayer))
				return;

			// ELement.TextDarstellung ist auch int, machen als delegate um die cast zu vereinfachen:
			GetDarstellungFunc getDarstellungFunc = elem => ((MelraniaDecorationElement)elem).Textdarstellung;
			SetDarstellungFunc setDarstellungFunc = (elem, v) => ((MelraniaDecorationElement)elem).Textdarstellung = v;
			TraceErrorFunc traceErrorFunc = elem => LogSrcMissing(elem, LogSrcMissingType.Textdarstellung, getDarstellungFunc, tdFehler);

			// Matching by key needs no mapping; by-name matching translates each source key to the
			// key of the destination element with the same text.
			KeyMappingFunc mappingFunc = null;
			// Pfunde, Quellebene ist Key, aber gespeichert wird Zielebene, da muss wieder ein Binding erstellt werden
			if (m_ops.FreeObjectMatchingOptionen == FreeObjectMatchingOptionen.MatchByName)
				mappingFunc = keyAlt => GetDecorationElementKey(keyAlt);

			DarstellungenKopierenGeneric(tdMappingSrcToCopy, tdFehler, benutzteTds,
				getDarstellungFunc, setDarstellungFunc, mappingFunc, traceErrorFunc);
		}

		/// <summary>
		/// Turns a source border text key into a destination key: the key's index selects the
		/// source border text, the current matching option finds the destination text, and a new
		/// key is built from that text's ID; any failed step yields null, which skips the element.
		/// </summary>
		private object GrenztextKeyMapping(object key, MelraniaBordertextLayer melraniaSource, MelraniaBordertextLayer melraniaDest)
		{
			var bk = key as MelraniaAbstractionLayer.Keys.BordertextKey;
			if (bk == null)
				return null;

			MGeoTemplateEbene tpSrc = melraniaSource.Ebene.GetMyTemplateEbene(melraniaSource.Template);
			MGeoTemplateEbene tpDst = melraniaDest.Ebene.GetMyTemplateEbene(melraniaDest.Template);
			MGrenztext gtSrc = tpSrc.GetGrenztext((ushort)bk.m_index);
			if (gtSrc == null)
				return null;
			MGrenztext gtDst = GetMatchingGrenztext(gtSrc, tpSrc, tpDst);
			if (gtDst == null)
				return null;

			var keyNew = new MelraniaAbstractionLayer.Keys.BordertextKey(gtDst.ID, 0);
			return keyNew;
		}

		private void TextdarstellungenKopierenBordertextLayer(DarstellungMapping tdMappingSrcToCopy, ushort tdFehler, HashSet<ushort> benutzteTds)
		{
			MelraniaBordertextLayer melraniaSource = Source as MelraniaBordertextLayer;
			MelraniaBordertextLayer melraniaDestination = Destination as MelraniaBordertextLayer;
			// Needs the concrete border text layer classes, since their BordertextElements
			// collections replace Elements.
			if (melraniaSource == null || melraniaDestination == null)
				return;

			// ELement.TextDarstellung ist auch int, machen als delegate.
			GetDarstellungFunc getDarstellungFunc = elem => ((MelraniaBordertextPointElement)elem).Textdarstellung;
			SetDarstellungFunc setDarstellungFunc = (elem, v) => ((MelraniaBordertextPointElement)elem).Textdarstellung = v;
			TraceErrorFunc traceErrorFunc = elem => LogSrcMissing(elem, LogSrcMissingType.Textdarstellung, getDarstellungFunc, tdFehler);


			ILayerElements elemsSrc = melraniaSource.BordertextElements;
			ILayerElements elemsDst = melraniaDestination.BordertextElements;

			KeyMappingFunc keyMapping = null;
			// With KeineZuordnung no mapping is installed and the source keys are looked up
			// unchanged.
			if (m_ops.GrenztextMatchingOptionen != GrenztextMatchingOptionen.KeineZuordnung)
				keyMapping = keyAlt => GrenztextKeyMapping(keyAlt, melraniaSource, melraniaDestination);

			DarstellungenKopierenGeneric(elemsSrc, elemsDst, tdMappingSrcToCopy, tdFehler, benutzteTds,
				getDarstellungFunc, setDarstellungFunc, keyMapping, traceErrorFunc);
		}

		/// <summary>
		/// Follows the same sequence as the text styles: clone, add the error style, reassign per
		/// layer kind, prune unused IDs.
		/// </summary>
		private void SymboldarstellungenKopieren()
		{
			RaiseProgressChanged("Symboldarstellungen übertragen");

			HashSet<ushort> usedSymboldarstellungIDs = new HashSet<ushort>();
			DarstellungMapping symMapping = SymboldarstellungsobjekteKopieren();
			ushort idxError = CreateErrorSymboldarstellung();

			//darstellung des Elements kopieren || Flächen || Text || Freie Objekte

			if (Destination is ILogicalAreasymbolLayer)
				SymboldarstellungenKopierenAreaLayer(symMapping, idxError, usedSymboldarstellungIDs);
			if (Destination is ILogicalDecorationLayer)
				SymboldarstellungenKopierenFreeLayer(symMapping, idxError, usedSymboldarstellungIDs);
			if (Destination is ILogicalBordertextLayer)
				SymboldarstellungenKopierenBordertextLayer(symMapping, idxError, usedSymboldarstellungIDs);

			List<MSymboldarstellung> sds = Destination.Symboldarstellungen;

			// remove unused ones
			for (int i = sds.Count - 1; i >= 0; i--)
				if (!usedSymboldarstellungIDs.Contains(sds[i].ID))
					sds.RemoveAt(i);

			Destination.Symboldarstellungen = sds;
		}

		/// <summary>
		/// Mirrors the text style copy, including the ID rules and the by-name option, for symbol
		/// styles.
		/// </summary>
		private DarstellungMapping SymboldarstellungsobjekteKopieren()
		{
			DarstellungMapping sdMapping = new DarstellungMapping();

			List<MSymboldarstellung> sdsSource = Source.Symboldarstellungen;
			List<MSymboldarstellung> sdsDest = new List<MSymboldarstellung>(Destination.Symboldarstellungen);
			// Same rules as for text styles: the destination needs at least one symbol style, ID 0
			// is kept, and new IDs count up from the highest destination or source ID.
			ushort maxID = Math.Max(Destination.Symboldarstellungen.Select(_td => _td.ID).Max(), sdsSource.Select(_td => _td.ID).DefaultIfEmpty().Max());

			foreach (MSymboldarstellung sd in sdsSource)
			{
				// Symbol size is multiplied every time; with a scale of 1 this has no effect.
				MSymboldarstellung sdII = (MSymboldarstellung)sd.Clone();
				// rescalen!
				sdII.Size *= this.Rescale;

				if (sdII.ID != 0)
				{
					if (m_ops.DarstellungKopierOption == DarstellungKopierOptionen.VorhandeneUeberBezeichnungMatchen)
					{
						MSymboldarstellung sdBezeichnungsmatch = Destination.Symboldarstellungen
							.Where(_td => _td.Legendentext.Equals(sd.Legendentext, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
						if (sdBezeichnungsmatch != null)
							sdII.ID = sdBezeichnungsmatch.ID;
						else
							sdII.ID = ++maxID;
					}
					else
					{
						MSymboldarstellung sdDoubletten = Destination.GetSymboldarstellung(sdII.ID);
						if (sdDoubletten != null)
							sdII.ID = ++maxID;
					}
				}
				// Keyed by the original source ID, so source element styles can be translated
				// directly.
				sdMapping[sd.ID] = sdII.ID;
				sdsDest.Add(sdII);
			}
			Destination.Symboldarstellungen = sdsDest;
			return sdMapping;
		}

		ushort CreateErrorSymboldarstellung()
		{
			// The error symbol takes the ID above the highest present, including the copies added
			// just before.
			ushort maxID = Destination.Symboldarstellungen.Select(_td => _td.ID).Max();

			MSymboldarstellung sdError = new MSymboldarstellung();
			sdError.Legendentext = "Darstellungen überprüfen";
			sdError.m_wSymbolNumber = 3; //Winding
			sdError.m_crVg = BriveVik.Drawing.Color.Red;
			sdError.m_crHg = BriveVik.Drawing.Color.Yellow;
			// Symbol size is one hundredth of the placement width, so it stays visible at any map
			// size.
			sdError.Size = Destination.ParentPlacement.Width / 100.0f;

			sdError.ID = ++maxID;
			var tmp = Destination.Symboldarstellungen;
			tmp.Add(sdError);
			Destination.Symboldarstellungen = tmp;
			return sdError.ID;
		}

		private void SymboldarstellungenKopierenAreaLayer(DarstellungMapping tdMappingSrcToCopy, ushort tdFehler, HashSet<ushort> benutzteTds)
		{
			// Both layers must carry area symbols; otherwise symbol styles on area elements are
			// left unchanged.
			if (!(Source is ILogicalAreasymbolLayer) || !(Destination is ILogicalAreasymbolLayer))
				return;

			// ELement.TextDarstellung ist auch int, machen als delegate um die cast zu vereinfachen:
			GetDarstellungFunc getDarstellungFunc = elem => ((MelraniaAreasymbolElement)elem).Darstellung;
			SetDarstellungFunc setDarstellungFunc = (elem, v) => ((MelraniaAreasymbolElement)elem).Darstellung = v;
			TraceErrorFunc traceErrorFunc = elem => LogSrcMissing(elem, LogSrcMissingType.Symboldarstellung, getDarstellungFunc, tdFehler);

			DarstellungenKopierenGeneric(tdMappingSrcToCopy, tdFehler, benutzteTds,
				getDarstellungFunc, setDarstellungFunc, traceErrorFunc);
		}

		private void SymboldarstellungenKopierenFreeLayer(DarstellungMapping sdMappingSrcToCopy, ushort sdFehler, HashSet<ushort> benutzteSds)
		{
			if (!(Source is ILogicalDecorationLayer) || !(Destination is ILogicalDecorationLayer))
				return;

			// ELement.TextDarstellung ist auch int, machen als delegate um die cast zu vereinfachen:
			GetDarstellungFunc getDarstellungFunc = elem => ((MelraniaDecorationElement)elem).Symboldarstellung;
			SetDarstellungFunc setDarstellungFunc = (elem, v) => ((MelraniaDecorationElement)elem).Symboldarstellung = v;
			TraceErrorFunc traceErrorFunc = elem => LogSrcMissing(elem, LogSrcMissingType.Symboldarstellung, getDarstellungFunc, sdFehler);

			// Same key handling as the free-object text styles, so text and symbol styles follow
			// identical element pairs.
			KeyMappingFunc mappingFunc = null;
			// Pfunde, Quellebene ist Key, aber gespeichert wird Zielebene, da muss wieder ein Binding erstellt werden
			if (m_ops.FreeObjectMatchingOptionen == FreeObjectMatchingOptionen.MatchByName)
				mappingFunc = keyAlt => GetDecorationElementKey(keyAlt);

			DarstellungenKopierenGeneric(sdMappingSrcToCopy, sdFehler, benutzteSds,
				getDarstellungFunc, setDarstellungFunc, mappingFunc, traceErrorFunc);
		}

		private void SymboldarstellungenKopierenBordertextLayer(DarstellungMapping tdMappingSrcToCopy, ushort tdFehler, HashSet<ushort> benutzteTds)
		{
			MelraniaBordertextLayer melraniaSource = Source as MelraniaBordertextLayer;
			MelraniaBordertextLayer melraniaDest = Destination as MelraniaBordertextLayer;
			// Returns unless both layers are border text layers of the concrete class.
			if (melraniaSource == null || melraniaDest == null)
				return;

			// ELement.TextDarstellung ist auch int, machen als delegate.
			GetDarstellungFunc getDarstellungFunc = elem => ((MelraniaBordertextPointElement)elem).Symboldarstellung;
			SetDarstellungFunc setDarstellungFunc = (elem, v) => ((MelraniaBordertextPointElement)elem).Symboldarstellung = v;
			TraceErrorFunc traceErrorFunc = elem => LogSrcMissing(elem, LogSrcMissingType.Symboldarstellung, getDarstellungFunc, tdFehler);

			KeyMappingFunc keyMapping = null;
			if (m_ops.GrenztextMatchingOptionen != GrenztextMatchingOptionen.KeineZuordnung)
				keyMapping = keyAlt => GrenztextKeyMapping(keyAlt, melraniaSource, melraniaDest);

			ILayerElements elemsSrc = melraniaSource.BordertextElements;
			ILayerElements elemsDst = melraniaDest.BordertextElements;

			// The error index passed here is the error style. The prefill therefore sends
			// unmatched elements to the error style, and LogSrcMissing marks them as errors
			// because their style equals the passed index.
			DarstellungenKopierenGeneric(elemsSrc, elemsDst, tdMappingSrcToCopy, tdFehler, benutzteTds,
				getDarstellungFunc, setDarstellungFunc, keyMapping, traceErrorFunc);
		}


		// delegate für unterschiedllich helle Flächen macht keinen Sinn da ja ggf. besondere Hintergrundfarben verwendet werden, oder Grundkartenfarbe vorgegeben ist.

		private void RestlicheGebietstexteigenschaftenKopieren()
		{
			// For each area element with a counterpart, wording, color, text style, text point and
			// the byte written as textkr are copied as the options request; destination elements
			// without a counterpart are logged and partly reset.
			if (!(Source is ILogicalAreatextLayer) || !(Destination is ILogicalAreatextLayer))
				return;

			RaiseProgressChanged("Gebietstexteigenschaften übertragen");
			// Declares the template edit before any SetAreatext or SetAreasymbol call below.
			Destination.WantModTemplate();
			MGeoAreaTemplateEbene ebASrc = Source.Ebene.GetMyTemplateEbene(Source.Template) as MGeoAreaTemplateEbene;
			MGeoAreaTemplateEbene ebADst = Destination.Ebene.GetMyTemplateEbene(Destination.Template) as MGeoAreaTemplateEbene;
			// Both templates must be area templates; anything else aborts the execution with an
			// exception.
			if (ebASrc == null || ebADst == null)
				throw new InvalidOperationException();


			// Indexed by element Index, so every destination Index must be below the element
			// count.
			BitArray dst_available_list = new BitArray((int)Destination.Elements.Count);

			// der update(text) kopiert auch die Tabelleneigenschaften, da diese aber an der Quelle keine Verwendung für gelten, sind faislche Werte drin, wenn nicht die TABELLE als Quellebene verwendet wurde.
			foreach (MelraniaAreatextElement elemSrc in Source.Elements)
			{
				MelraniaAreatextElement elemDst = (MelraniaAreatextElement)Destination.Elements[elemSrc.Key];
				if (elemDst != null)
				{
					dst_available_list[(int)elemDst.Index] = true;
					string wortlautSrc, wortlautDst;
					PointF textpunktSrc, textpunktDst;
					ushort symbol, textstyleSrc, textstyleDst, colorSrc, colorDst;
					byte abschirmungSrc, abschirmungDst, textkrSrc, textkrDst;
					// The symbol out variable is read from the source and then overwritten by the
					// destination read, so the destination keeps its own symbol when written back.
					ebASrc.GetAreatext(elemSrc.Index, out wortlautSrc, out textpunktSrc, out symbol, out colorSrc, out textstyleSrc, out abschirmungSrc, out textkrSrc);
					ebADst.GetAreatext(elemDst.Index, out wortlautDst, out textpunktDst, out symbol, out colorDst, out textstyleDst, out abschirmungDst, out textkrDst);

					// Wording carries its color along, and the value written as abschirmungDst is
					// reset to 0.
					if (m_ops.Gebietstextwortlaute)
					{
						wortlautDst = wortlautSrc;
						colorDst = colorSrc;
						abschirmungDst = 0;
					}

					// The text point is reprojected before being copied; text style and textkr
					// travel with it.
					if (m_ops.Gebietstextpunkte)
					{
						textstyleDst = textstyleSrc;
						if (Reprojection != null)
							textpunktSrc = Reprojection.Transform(textpunktSrc);
						textpunktDst = textpunktSrc;
						textkrDst = textkrSrc;
					}
					ebADst.SetAreatext(elemDst.Index, wortlautDst, textpunktDst, symbol, colorDst, textstyleDst, abschirmungDst, textkrDst);

					// Symbolpos mitnehmen! Sofern eins da ist.
					if (m_ops.Gebietstextpunkte && textkrDst != 0)
					{
						// Only when points are copied and the destination textkr is nonzero, the
						// source symbol point is read into the reused point variable, reprojected
						// and written to the destination.
						ebASrc.GetAreasymbol(elemSrc.Index, out textpunktSrc, out symbol);
						if (Reprojection != null)
							textpunktSrc = Reprojection.Transform(textpunktSrc);
						ebADst.SetAreasymbol(elemDst.Index, textpunktSrc, symbol);
					}

					//Erfolgskontrolle - hier mal wieder für die Text/Symbolposübertragung.
					using (PolyPolygonF polyDst = Destination.Ebene.GetAreaFPolygon(elemDst.Index))
						if (polyDst != null && !polyDst.Contains(textpunktDst))
						{
							// The text point that was written is tested against the destination
							// area polygon; a point outside is logged as a warning, not an error.
							string s = string.Format("Der Textpunkt zu {0} liegt jetzt außerhalb des Gebiets", elemDst.ToString());
							DoLog(s, false, elemDst);
						}
				}
			}

			// übertragene kennzeichnen


			foreach (MelraniaAreatextElement elemDst in Destination.Elements)
			{
				// Elements without a source counterpart are logged, then written back with color
				// 0, text style 6 and textkr 0, while wording, point, symbol and abschirmung stay
				// unchanged.
				if (!dst_available_list[(int)elemDst.Index])
				{
					DoLog(string.Format("{0}: Textpunkt überprüfen", elemDst), false, elemDst);

					string wortlaut;
					PointF textpunktDst;
					ushort symbol, textstyle, color;
					byte abschirmung, textkr;
					ebADst.GetAreatext(elemDst.Index, out wortlaut, out textpunktDst, out symbol, out color, out textstyle, out abschirmung, out textkr);
					ebADst.SetAreatext(elemDst.Index, wortlaut, textpunktDst, symbol, 0, 6, abschirmung, 0);
				}
			}
		}

		/// <summary>
		/// Copies each area element's representative point to the destination element with the same
		/// key, reprojected when needed.
		/// </summary>
		private void SymbolpunkteKopieren()
		{
			ILogicalAreasymbolLayer sLayerSrc = Source as ILogicalAreasymbolLayer;
			ILogicalAreasymbolLayer sLayerDst = Destination as ILogicalAreasymbolLayer;
			if (sLayerSrc == null || sLayerDst == null)
				return;

			RaiseProgressChanged("Symbolpunkte übertragen");

			// Every source element is cast to an area symbol element; another element type throws.
			foreach (MelraniaAreasymbolElement elemSrc in Source.Elements)
			{
				MelraniaAreasymbolElement elemDst = (MelraniaAreasymbolElement)Destination.Elements[elemSrc.Key];
				if (elemDst != null)
				{
					if (m_ops.Gebietssymbolpunkte)
					{
						PointF pSymbol = elemSrc.RepresentativePoint;
						if (Reprojection != null)
							pSymbol = Reprojection.Transform(pSymbol);

						elemDst.RepresentativePoint = pSymbol;
					}
				}
			}
		}

		/// <summary>
		/// Exact name equality is tried first, the lazy comparer second; with neither, the result
		/// is null.
		/// </summary>
		MGrenztext _GetMatchingGrenztextByName( MGrenztext gtSrc, MGeoTemplateEbene ebDst )
		{
			// Name ist eindeutig?
			MGrenztext gtMatch1stPass = ebDst.Grenztexte().Cast<MGrenztext>().Where( _gt => _gt.Name == gtSrc.Name ).FirstOrDefault();
			if (gtMatch1stPass != null)
				return gtMatch1stPass;
			// Lazy Compare?
// ReSharper disable once RedundantEnumerableCastCall
			MGrenztext gtMatch2ndPass = ebDst.Grenztexte().Cast<MGrenztext>().Where( _gt => s_cmpLazy.Equals( _gt.Name, gtSrc.Name ) ).FirstOrDefault();
			return gtMatch2ndPass;
		}

		/// <summary>
		/// Each reprojected source location probes the destination for a border within the small
		/// tolerance; the first border with a resolvable border text decides.
		/// </summary>
		private MGrenztext _GetMatchingGrenztextByNearest(MGrenztext gtSrc, MGeoTemplateEbene ebDst)
		{
			// for all textpoints attached to the border...
			foreach (MGrenztextLocation loc in gtSrc.m_locations)
			{
				PointF pt = loc.Point;
				if (Reprojection != null)
					pt = Reprojection.Transform(pt);
				uint matchingGrenze = Destination.Ebene.BorderFromPoint(pt, GrenztextMatchToleranz);
				if (matchingGrenze == MGeographie.NullIndex)
					continue;
				ushort iGrenztxt = Destination.Ebene.GetGrenzInfoText(matchingGrenze);
				if (iGrenztxt == MGeographie.NullIndex)
					continue;
				MGrenztext grenztext = Destination.Ebene.GetMyTemplateEbene(Destination.Template).GetGrenztext(iGrenztxt);
				if (grenztext != null)
					return grenztext;
			}
			return null;
		}

		// find a grenztext located at a grenzsegment that also
		private MGrenztext _GetMatchingGrenztext(MGrenztext gtSrc, float fToleranz)
		{
			// for all textpoints attached to the border...
			foreach (MGrenztextLocation loc in gtSrc.m_locations)
			{
				// for all border segments...
				if (loc.Grenzsegment == MGeographie.NullIndex || !Source.Ebene.GetBorderKoord(loc.Grenzsegment, out PointF[] koords))
					continue;

				// Skips the first and last vertex, so a segment of 5 points probes indices 1 to 3
				// and one with fewer than 3 points probes none.
				for (int i = 1; i < koords.Length - 1; i++) // not on a node.
				{
					PointF pk = koords[i];
					if (Reprojection != null)
						pk = Reprojection.Transform(pk);
					// get the border...
					uint matchingGrenze = Destination.Ebene.BorderFromPoint(pk, fToleranz);
					if (matchingGrenze == MGeographie.NullIndex)
						continue;

					// grenztext from target
					ushort iGrenztxt = Destination.Ebene.GetGrenzInfoText(matchingGrenze);
					if (iGrenztxt == MGeographie.NullIndex)
						continue;

					MGrenztext grenztext = Destination.Ebene.GetMyTemplateEbene(Destination.Template).GetGrenztext(iGrenztxt);
					if (grenztext != null)
						return grenztext;
				}
			}
			return null;
		}

		/// <summary>
		/// A view extent 50000 wide gives a tolerance of 20, used for nearest-neighbour and
		/// second-pass segment matching.
		/// </summary>
		float GrenztextMatchToleranz
		{
			get
			{
				RectangleF gstv = Destination.Geographie.GetGstv();
				return gstv.Width / 2500f;
			}
		}
		/// <summary>
		/// The same 50000 width gives 500, a much wider tolerance for placing text points on
		/// borders.
		/// </summary>
		float GrenztextZuGrenzeMatchToleranz
		{
			get
			{
				RectangleF gstv = Destination.Geographie.GetGstv();
				return gstv.Width / 100f;
			}
		}

		/// <summary>
		/// Dispatch on the option: KeineZuordnung takes the same ID, MatchByName the name,
		/// MatchByGrenzsegment an exact probe then a tolerant one, MatchByNearestNeighbour the text
		/// locations; any other option yields null.
		/// </summary>
		private MGrenztext GetMatchingGrenztext( MGrenztext gtSrc, MGeoTemplateEbene tebSrc, MGeoTemplateEbene tebDst )
		{
			if (m_ops.GrenztextMatchingOptionen == GrenztextMatchingOptionen.KeineZuordnung)
				return tebDst.GetGrenztext(gtSrc.ID);
			
			if (m_ops.GrenztextMatchingOptionen == GrenztextMatchingOptionen.MatchByName)
				return _GetMatchingGrenztextByName(gtSrc, tebDst);

			if (m_ops.GrenztextMatchingOptionen == GrenztextMatchingOptionen.MatchByGrenzsegment)
			{
				var gt = _GetMatchingGrenztext(gtSrc, 0);
				if (gt != null)
					return gt;

				float fToleranz = GrenztextMatchToleranz;

				gt = _GetMatchingGrenztext(gtSrc, fToleranz);
				return gt;
			}

			if (m_ops.GrenztextMatchingOptionen == GrenztextMatchingOptionen.MatchByNearestNeighbour)
			{
				var gt = _GetMatchingGrenztextByNearest(gtSrc, tebDst);

				return gt;
			}

			return null;
		}

		/// <summary>
		/// Created on first use over the destination Ebene and kept for later calls, so repeated
		/// log entries share one helper layer.
		/// </summary>
		MelraniaTopoBorderLayer m_tmpBorderLayer;
		/// <summary>
		/// Wraps a border text ID into a border element only so a log entry can point at that
		/// border.
		/// </summary>
		private MelraniaTopoBorderElement GetBorderElement( ushort grenztextIndex )
		{
			if (m_tmpBorderLayer == null)
			{
				m_tmpBorderLayer = new MelraniaTopoBorderLayer(Destination.Ebene);
			}
			MelraniaTopoBorderElement tbe = new MelraniaTopoBorderElement( grenztextIndex, 0, m_tmpBorderLayer );
			return tbe;
		}
		/// <summary>
		/// Takes the first placement; without one, the middle vertex of the first border carrying
		/// this text, e.g. index 3 of 7 points; PointF.Empty means the text is not used in the
		/// source.
		/// </summary>
		private PointF GetSomeGrenztextPunkt( MGeoEbene teb, MGrenztext gt )
		{
			//Quelle
			if (gt.m_locations.Length > 0)
				return gt.m_locations[0].Point;

			// oder irgendeinen Text an der Grenze
			for (uint i = 0; i < teb.GetAnzahlGrenzen(); i++)
			{
				if (teb.GetGrenzInfoText(i) == gt.ID)
				{
					if (teb.GetBorderKoord(i, out PointF[] pts))
						return pts[pts.Length / 2];
				}
			}
			return PointF.Empty;
		}

		/// <summary>
		/// Clears every destination text's placements, matches each source text to a destination
		/// text, renames it and rebuilds its placements on the matching destination borders;
		/// leftover destination texts are only logged.
		/// </summary>
		private void GrenztextpunkteKopieren()
		{
			if (!(Source is ILogicalBordertextLayer) || !(Destination is ILogicalBordertextLayer))
				return;

			RaiseProgressChanged("Grenztextpunkte übertragen");
			Destination.WantModTemplate();
			MGeoTemplateEbene tebSrc = Source.Ebene.GetMyTemplateEbene(Source.Template);
			MGeoTemplateEbene tebDst = Destination.Ebene.GetMyTemplateEbene(Destination.Template);
			if (tebSrc == null || tebDst == null)
				throw new InvalidOperationException();

			//wir erden erst die Ziele
			foreach (MGrenztext gtA in tebDst.Grenztexte())
			{
				// Every destination text loses its placements before matching starts, so only
				// placements rebuilt below remain.
				gtA.m_locations = new MGrenztextLocation[0];
				tebDst.SetGrenztext(gtA);
			}

			// Holds the destination text IDs that received a source text; the final loop reports
			// the others.
			HashSet<ushort> done = new HashSet<ushort>();

			float fToleranz = GrenztextZuGrenzeMatchToleranz;
			foreach (MGrenztext gtSrc in tebSrc.Grenztexte())
			{
				//textentprechung bestimmen
				MGrenztext gtMatch = GetMatchingGrenztext(gtSrc, tebSrc, tebDst);
				if (gtMatch == null)
				{
					// The point comes from source coordinates and is reprojected next; an empty
					// point selects the not-in-use message instead of a positioned one.
					PointF pt = GetSomeGrenztextPunkt(Source.Ebene, gtSrc);
					if (Reprojection != null && !pt.IsEmpty)
						pt = Reprojection.Transform(pt);
					if (!pt.IsEmpty)
						DoLog( $"Zu Grenztext \"{gtSrc.Name}\" konnte kein Grenztext in der Zielebene gefunden werden", false, new DummyElementForErrorLog(pt, Destination.ParentPlacement.Height / 10000.0f) );
					else
						DoLog( $"Grenztext \"{gtSrc.Name}\" wird bereits in der Quelle nicht mehr verwendet und wird nicht übertragen.", false, null );
					continue;
				}

				done.Add(gtMatch.ID);

				// Warns when the destination already had a non-blank name that the lazy comparer
				// treats as different from the source name.
				if (!string.IsNullOrWhiteSpace(gtMatch.Name) && ! s_cmpLazy.Equals(gtSrc.Name, gtMatch.Name))
					DoLog($"Grenztext \"{gtMatch.Name}\": Wortlaut überprüfen ({gtMatch.Name} oder {gtSrc.Name} ?)", false, GetBorderElement(gtMatch.ID));

				gtMatch.Name = gtSrc.Name;

				// wenns gar kein Ziel gibt..
				if (gtSrc.m_locations.Length == 0)
					continue;

				// .. ansonsten die Textpunkteliste neu von unten aufbauen:
				MGrenztextLocation[] locations = gtSrc.m_locations; // aktuelle grenztext-piece-locations
				List<MGrenztextLocation> ptsDst = new List<MGrenztextLocation>(); // empty list with things to be found found..
				int iunmatchedPoints = 0;
				PointF unmatchedPoint = PointF.Empty;
				// alle locations...
				for (int i = 0; i < locations.Length; i++)
				{
					MGrenztextLocation locSrc = locations[i];
					PointF pNew = locSrc.Point;
					if (Reprojection != null)
						pNew = Reprojection.Transform(pNew);

					// zugehörige Grenze im Ziel raussuchen:
					uint newGrenzIdx = Destination.Ebene.BorderFromPoint(pNew, gtMatch.ID, fToleranz);
					if (newGrenzIdx == MGeographie.NullIndex)
					{
						// Unmatched placements are counted and dropped; only the last one is kept
						// to position the log entry.
						iunmatchedPoints++;
						unmatchedPoint = pNew;
						continue;
					}

					ushort grenzIdx = Destination.Ebene.GetGrenzInfoText(newGrenzIdx);
					if (grenzIdx != gtMatch.ID)
						throw new InvalidOperationException("Fehler beim Ermitteln der Grenze zu einem Grenztextpunkt.");

					// The new placement takes the destination border index and the reprojected
					// point, keeping angle and Anschmiegen from the source.
					MGrenztextLocation locDst = new MGrenztextLocation();
					locDst.Grenzsegment = newGrenzIdx;
					locDst.Point = pNew; // die (ev. reprojezierte) Position des Grenztextbrockens
					locDst.Winkel = locSrc.Winkel;
					locDst.Anschmiegen = locSrc.Anschmiegen;
					ptsDst.Add(locDst);
				}

				// One message per text, e.g. 3 of 5 placements lost gives one entry with the count
				// 3.
				if (iunmatchedPoints > 0)
					DoLog(string.Format("Grenztext \"{0}\": Platzierungen überprüfen, {1} Beschriftungen konnte nicht übernommen werden", gtMatch.Name, iunmatchedPoints), false, new DummyElementForErrorLog(unmatchedPoint, Destination.ParentPlacement.Height / 10000.0f));
				gtMatch.m_locations = ptsDst.ToArray();
				MGrenztext gtOld = tebDst.GetGrenztext(gtMatch.ID);
				// When the stored name still differs, bounding boxes are compared: source area 100
				// and destination area 60 with overlap 20 fails, since 20 is below half of 60; a
				// degenerate source box fails when its X or Y is farther than a twentieth of the
				// placement width from the destination's.
				if (gtOld != null && ! s_cmpLazy.Equals(gtSrc.Name, gtOld.Name))
				{
					RectangleF arSrc = Source.Ebene.GetGrenzgruppeGstv( gtSrc.ID );
					RectangleF arDst = Destination.Ebene.GetGrenzgruppeGstv( gtMatch.ID );
					RectangleF arInter = RectangleF.Intersect( arSrc, arDst );
					bool bBorderwahlGescheitert = RectangleFExtensions.GetArea(arInter) < Math.Min(RectangleFExtensions.GetArea(arDst), RectangleFExtensions.GetArea(arSrc)) * 0.5f;
					bBorderwahlGescheitert |= (arSrc.Width == 0 && Math.Abs(arSrc.X - arDst.X) > Destination.ParentPlacement.Width / 20.0f);
					bBorderwahlGescheitert |= (arSrc.Height == 0 && Math.Abs(arSrc.Y - arDst.Y) > Destination.ParentPlacement.Width / 20.0f);

					if (bBorderwahlGescheitert)
						DoLog( string.Format( "Zuordnungslogik für Grenztexte prüfen: Entspricht Grenztext (alt) {0} \"{1}\" Grenztext (neu) {2} \"{3}\" ?", gtSrc.ID, gtSrc.Name, gtOld.ID, gtOld.Name ), true, GetBorderElement( gtMatch.ID ) );
				}
				// Written back only for texts with source placements; texts that continued earlier
				// skip this call.
				tebDst.SetGrenztext(gtMatch);
			}

			// übriggebliebene Grenztexte finden:
			foreach (MGrenztext gtDst in tebDst.Grenztexte())
			{
				// Destination texts no source text matched keep the placements left after clearing
				// and are reported.
				if (!done.Contains(gtDst.ID))
					DoLog( string.Format("Grenztext {0} \"{1}\" ist in der Quelle nicht vorhanden, die Beschriftungspositionen werden nicht geändert.", gtDst.ID, gtDst.Name), false, GetBorderElement(gtDst.ID) );
			}
		}

		private void TabellentexteKopieren()
		{
			// Only area layers carry these texts; the name of each key-matched element is copied
			// when it differs.
			if (!(Source is ILogicalAreaLayer) || !(Destination is ILogicalAreaLayer))
				return;

			RaiseProgressChanged("Tabellentexte übertragen");

			foreach (MelraniaAreaElement elemSrc in Source.Elements)
			{
				MelraniaAreaElement elemDst = (MelraniaAreaElement)Destination.Elements[elemSrc.Key];
				if (elemDst != null && ! Equals(elemDst.Name, elemSrc.Name))
						elemDst.Name = elemSrc.Name;
			}
		}

		/// <summary>
		/// MatchByKey uses a direct key lookup; MatchByName scans all destination elements for the
		/// first equal text; other options yield null.
		/// </summary>
		MelraniaDecorationElement GetDecorationElement( MelraniaDecorationElement srcElem )
		{
			if (m_ops.FreeObjectMatchingOptionen == FreeObjectMatchingOptionen.MatchByKey)
				return (MelraniaDecorationElement) Destination.Elements[srcElem.Key];
			if (m_ops.FreeObjectMatchingOptionen == FreeObjectMatchingOptionen.MatchByName)
			{
				return Destination.Elements.Cast<MelraniaDecorationElement>().Where( _fo => _fo.Text == srcElem.Text ).FirstOrDefault();
			}
			return null;
		}
		object GetDecorationElementKey(object srcKey)
		{
			// Resolves the source key to its element first, so a key that is no decoration element
			// yields null.
			MelraniaDecorationElement ltgd = GetDecorationElement(Source.Elements[srcKey] as MelraniaDecorationElement);
			return ltgd?.Key;
		}

		/// <summary>
		/// Pairs decoration elements with the current matching option; wording and Binding with the
		/// reprojected point are copied separately, and unmatched destination elements are logged
		/// unchanged.
		/// </summary>
		private void FreieObjekteKopieren()
		{
			if (!(Source is ILogicalDecorationLayer) || !(Destination is ILogicalDecorationLayer))
				return;

			RaiseProgressChanged("Gebietstexteigenschaften übertragen");
			// Indexed by element Index like the area text step, so destination indices must stay
			// below the element count.
			BitArray dst_available_list = new BitArray((int)Destination.Elements.Count);

			foreach (MelraniaDecorationElement elemSrc in Source.Elements)
			{
				MelraniaDecorationElement elemDst = GetDecorationElement( elemSrc );
				if (elemDst != null)
				{
					dst_available_list[(int)elemDst.Index] = true;
					if (m_ops.FreeObjectWortlaute)
						elemDst.Text = elemSrc.Text;

					if (m_ops.FreeObjectSonstige)
					{
						elemDst.Binding = elemSrc.Binding;
						PointF pCenter = elemSrc.RepresentativePoint;
						if (Reprojection != null)
							pCenter = Reprojection.Transform(pCenter);
						elemDst.RepresentativePoint = pCenter;
					}
				}
			}

			// übertragene kennzeichnen


			foreach (MelraniaDecorationElement elemDst in Destination.Elements)
			{
				if (!dst_available_list[(int)elemDst.Index])
				{
					string s = $"Element {elemDst} ist in der Quelle nicht vorhanden. Die Position wird nicht geändert.";
					DoLog(s, false, elemDst);
				}
			}
		}
		#endregion



		#region IProgressReporter{
		/// <summary>
		/// Holds handlers weakly, so a subscriber that goes away is not kept alive by this command.
		/// </summary>
		public BriveVik.Common.EventsHandling.WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

		protected void BeginProgress()
		{
			// A fresh argument object means Cancel and Finished flags from an earlier execution
			// cannot leak into this one.
			m_pea = new ProgressEventArgs(this, null);
			m_pea.Percent = 0;
			if (ProgressChanged != null)
				ProgressChanged.Fire(this, m_pea);
		}

		protected void RaiseProgressChanged( string action )
		{
			if (m_pea == null)
				throw new InvalidProgramException("BeginProgress wurde nicht aufgerufen");

			m_pea.Text = action;
			if (ProgressChanged != null)
				ProgressChanged.Fire(this, m_pea);
			// A cancel request set by a handler ends the execution by exception; OnExecute's
			// finally block still cleans up.
			if (m_pea.Cancel)
				throw new OperationCanceledException();
		}

		protected void RaiseProgressChanged( float prozent )
		{
			if (m_pea == null)
				throw new InvalidProgramException("BeginProgress wurde nicht aufgerufen");

			// Flooring suppresses repeats: 12.3 and then 12.9 both become 12, so the second call
			// returns without firing.
			prozent = (float)Math.Floor(prozent);

			if (m_pea.Percent.HasValue && m_pea.Percent.Value == prozent)
				return;

			// Without handlers the percent is not stored, so the repeat check above keeps
			// comparing against the last fired value.
			if (ProgressChanged == null)
				return;

			m_pea.Percent = prozent;
			ProgressChanged.Fire(this, m_pea);
			if (m_pea.Cancel)
				throw new OperationCanceledException();
		}

		protected void RaiseProgressFinished()
		{
			if (m_pea == null)
				throw new InvalidProgramException("BeginProgress wurde nicht aufgerufen");

			// Fires without checking Cancel, since this runs in OnExecute's finally block after
			// the work has already ended.
			m_pea.Finished = true;
			ProgressChanged.Fire(this, m_pea);
		}

		/// <summary>
		/// Shared by all progress calls of an execution; handlers see one object whose Text,
		/// Percent and Finished change over time.
		/// </summary>
		private ProgressEventArgs m_pea;
		#endregion
	}
}
