/*
 * Keeps two aggregation levels consistent when the lower level's district keys embed the key of
 * the upper district each element belongs to. The binding subscribes to key, creation and
 * reference events of the upper structure, its reference store and the lower structure. A changed
 * lower key resets that element's reference to the upper key derived from it, and a changed
 * reference renames the lower key so that it encodes the new upper district. A nesting counter
 * (Suspend/Resume) keeps the handlers from reacting to changes the binding makes itself, and undo
 * entries surround those changes. Synchronization state is cached lazily and recomputed after any
 * event invalidates it; static helpers run integrity checks and defragmentation and suspend,
 * resume or query all such bindings of a document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using BriveVik.Common.Comparison;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using static BriveVik.Common.Deferrer;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.Undo;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Undo.Special;
using BriveVik.Easymap.Aggregation.Assignment;
using AggregationStructureEvents = BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;

namespace BriveVik.Easymap.Aggregation.Bindings
{
    /// <summary>
    /// Bindung zweier Gebietsstufen die hierarchische Schlksselnummern verwenden. In
    /// der vorliegenden Version ist die Genauigkeit im untersten Layer immer hher als die
    /// des obersten Layers. nderungen an der Gebietsstruktur werden automatisch nachgezogen.
    /// </summary>
    [BoundProperty(PROP_BASEMAP, BindingType.To)]
    [BoundProperty(PROP_AGGREGAT, BindingType.From)]
    [SingletonBindingAttribute(SingletonBindingTypes.From)]
    public class HierarchicalKeyBinding : AggregationStructureBinding
    {
        /// <summary>
        /// Wie sperrung des Elements gehandhabt werden soll, wenn es im Bezug aenderungen und
        /// Neusortierungen gibt.
        /// </summary>
        public static LockKeyChangeBehaviours LockKeyChangeBehaviour
        {
            get { return _lockedKeyChangeBaheviour; }
            set { _lockedKeyChangeBaheviour = value; }
        }
        /// <summary>
        /// Static, so one setting applies to every binding in the process; with Allow, lock checks
        /// on the lower structure are suspended while this class renames keys there.
        /// </summary>
        private static LockKeyChangeBehaviours _lockedKeyChangeBaheviour = LockKeyChangeBehaviours.Allow;
        /// <summary>
        /// Cached result of the synchronization test. It is only meaningful while
        /// m_bIsSynchronValid is true; SetSynchronizationInvalid clears the valid flag so that the
        /// next IsSynchron read recomputes it.
        /// </summary>
        bool m_bIsSynchron = true;
        bool m_bIsSynchronValid;
        /// <summary>
        /// Makes Bind and UnBind idempotent, so repeated calls neither add event handlers twice nor
        /// remove handlers that were never added.
        /// </summary>
        bool m_bIsBound;
        /// <summary>
        /// Nesting counter for Suspend/Resume. While it is above zero the event handlers return
        /// early, so the reference and key changes the binding triggers itself do not feed back
        /// into it.
        /// </summary>
        int m_nOperating;
        /// <summary>
        /// Re-entrancy guard for OnAfterAllReady, which can be reached from Bind and from both
        /// ready-state handlers.
        /// </summary>
        bool m_bInOnAfterAllReady;
        /// <summary>
        /// Carries the text also stored in LastSynchronizationErrorReason when
        /// SetSynchronizationError is given a non-null reason.
        /// </summary>
        public class SynchronizationFailureEventArgs : EventArgs
        {
            public SynchronizationFailureEventArgs(string errorReason)
            {
                ErrorReason = errorReason;
            }
            /// <summary>
            /// Grund fr fehlgeschlagene Synchronisation
            /// </summary>
            public string ErrorReason { get; internal set; }
        }
        /// <summary>
        /// Ermglicht das Festlegen auf eine Richtung des Abgleichs.
        /// </summary>
        public enum IntegrityOptions
        {
            /// <summary>
            /// Es wird versucht die Schlsselnummern entsprechend der Zuordnung zum Gebiet auf hherer
            /// Ebene zu ndern.
            /// </summary>
            SyncReferenceToKey,
            /// <summary>
            /// Es wird versucht die Zuordnung zum Gebiet hherer Ebene entsprechend der
            /// Schlsselnummer des Elements zu ndern.
            /// </summary>
            SynvKeyToReference

        }
        /// <summary>
        /// Die Ebene an der ein String der Trennung wegen gekrzt werden soll.
        /// </summary>
        public enum CutSides
        {
            /// <summary>
            /// Zu krzender String rechts abschneiden.
            /// </summary>
            CutLeft = 0,
            /// <summary>
            /// Zu krzender String links abschneiden.
            /// </summary>
            CutRight = 1
        }
        /// <summary>
        /// Beschreibt wie mit Fehlern in den ursprunglichen Gebietsnummern(Schlusseln) umgegangen werden soll.
        /// </summary>
        public enum ErrorResolutionModes
        {
            /// <summary>
            /// Wirft eine Ausnahme falls nicht auflsbare Fehler vorhanden sind.
            /// </summary>
            ThrowException,
            /// <summary>
            /// Setzt vom Fehler betroffene Schlssel auf "* ".
            /// </summary>
            SetUnassigned
        }
        /// <summary>
        /// Helper subclass that lets the static RunIntegrityCheck and DefragmentKeys overloads run
        /// the instance logic against any structure passed in, without binding. It overrides
        /// AggregationStructure to return the constructor argument, and Bind throws
        /// NotSupportedException.
        /// </summary>
        [BoundProperty(PROP_BASEMAP, BindingType.To)]
        [BoundProperty(PROP_AGGREGAT, BindingType.To)]
        class _IntegrityCheckWrapper : HierarchicalKeyBinding
        {
            AggregationStructureComponent m_ast;
            /// <summary>
            /// Konstruktor fr Helfer-Objekt, das nur dazu angelegt wird, dass
            /// attribute check ausgefhrt werden kann.
            /// </summary>
            /// <param name="ast"></param>
            public _IntegrityCheckWrapper(AggregationStructureComponent ast)
            {
                m_ast = ast;
            }
            public override AggregationStructureComponent AggregationStructure
            {
                get { return m_ast; }
            }
            /// <summary>
            /// Bind() macht keinen Sinn.
            /// </summary>
            public override void Bind()
            {
                // Bind-Aufruf nicht erlaubt!
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Ereignis das ausgelst wird falls ein Synchronisationsproblem auftritt.
        /// </summary>
        public event EventHandler<SynchronizationFailureEventArgs> SynchronizationFailureOccured;
        /// <summary>
        /// Names of the bound properties used in the BoundProperty attributes; BindTo holds the
        /// name of the lower structure, which BaseStructure looks up.
        /// </summary>
        private const string PROP_AGGREGAT = "BindFrom";
        private const string PROP_BASEMAP = "BindTo";
        /// <summary>
        /// Cached fallback for BaseKeyLen when the lower structure is not an
        /// EMAggregationStructureComponent. The value -1 means not yet computed, and Bind resets it
        /// so the cache is recomputed after rebinding.
        /// </summary>
        int m_nCalculatedLogLayerBaseLen = -1;

        /// <summary>
        /// Defaults: '0' for FillChar, '*' as the marker for unassigned keys, and key length
        /// monitoring switched on. FillNonAssignedWithFillChar stays false.
        /// </summary>
        public HierarchicalKeyBinding()
        {
            FillChar = '0';
            NonAssignedFillChar = '*';
            KeyLengthsUeberwachen = true;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so FillChar,
        /// NonAssignedFillChar and KeyLengthsUeberwachen keep their type defaults here ('\0', '\0',
        /// false).
        /// </summary>
        public HierarchicalKeyBinding(EMDocument doc, AggregationStructureComponent ast) : base(doc, ast)
        {
            // The lower layer must itself be an aggregation structure component. Its Name goes
            // into BindTo, through which BaseStructure later finds it among AggregationStructures.
            if (!(ast.BaseLayer is AggregationStructureComponent))
                throw new ArgumentException();

            BindTo = ((AggregationStructureComponent)ast.BaseLayer).Name;
        }

        public override void Dispose()
        {
            // Clears all subscribers before base disposal, so no handler is called from a disposed
            // binding.
            SynchronizationFailureOccured = null;
            base.Dispose();
        }

        /// <summary>
        /// A null reason records a synchronous state, and a non-null reason records a failure. In
        /// both cases the cached result becomes valid, so IsSynchron returns it without
        /// recomputing. The failure event is raised only for a non-null reason.
        /// </summary>
        private void SetSynchronizationError(string reason)
        {
            m_bIsSynchron = reason == null;

            m_bIsSynchronValid = true;

            LastSynchronizationErrorReason = reason;
            if (reason == null) return;
            if (SynchronizationFailureOccured != null)
            {
                SynchronizationFailureOccured(this, new SynchronizationFailureEventArgs(reason));
            }
        }

        /// <summary>
        /// Sets the state back to "unknown" rather than "false": the cached flag becomes true but
        /// is marked invalid, so the next IsSynchron read runs CalcIsSynchron.
        /// </summary>
        private void SetSynchronizationInvalid()
        {
            m_bIsSynchron = true;
            m_bIsSynchronValid = false;
        }


        /// <summary>
        /// Gibt an ob die Bindung synchron ist. Wenn um das zu wissen, zwischendurch ausgefhrt werden muss, geschiet dies, wenn 
        /// sich Bindung
        /// in einem synchronen Zustand befand.
        /// </summary>
        public bool IsSynchron
        {
            get
            {
                // Lazy evaluation. CalcIsSynchron may itself call SetSynchronizationError, which
                // already sets both fields; the assignment here then stores its return value.
                if (!m_bIsSynchronValid)
                {
                    m_bIsSynchron = CalcIsSynchron();
                    m_bIsSynchronValid = true;
                }
                return m_bIsSynchron;
            }
        }
        /// <summary>
        /// Der Grund warum die IsSynchron false ergab. wenn Ursache behoben, aber IsSynchron wird falsch liefert, dann aufruf IsSynchron nochmal aufrufen.
        /// </summary>
        public string LastSynchronizationErrorReason { get; internal set; }
        /// <summary>
        /// Walks every lower element and compares the upper key derived from its own key
        /// (GetReference) with the upper district the reference store assigns to it.
        /// </summary>
        private bool CalcIsSynchron()
        {
            CheckDeleted();

            var referenz = AggregationStructure.Reference as IWritableReference;

            // Without a lower layer, a writable reference or a resolvable BaseStructure there is
            // nothing to compare, so the binding counts as synchronous.
            if (AggregationStructure.BaseLayer == null || referenz == null)
            {
                return true;
            }
            if (BaseStructure == null)
                return true;

            //// Prfen ob AggregationStructure mit gueltigen Daten gefllt ist
            foreach (ILayerElement lel in AggregationStructure.BaseLayer.Elements)
            {
                var belongers = AggregationStructure.Reference.BelongsTo(lel.Key);
                // More than one owner counts as not synchronous, but no reason is recorded, so
                // LastSynchronizationErrorReason keeps its earlier value in that case. Elements
                // with no owner are skipped.
                if (belongers.Cast<object>().Count() > 1)
                {
                    return false;
                }
                if (!belongers.Cast<object>().Any())
                    continue;
                var belonger = belongers.Cast<object>().First();
                // Example with BaseKeyLen 5, KeyLen 2 and CutRight: key "12345" yields "12". If
                // the store assigns the element to "13", the check fails with a reason naming both
                // values.
                if (!object.Equals(this.GetReference(lel.Key), belonger))
                {
                    SetSynchronizationError(String.Format(Bindings_Resources.HierKeyBind_Err13, 
                        BaseStructure.GetEntityName(EntityNameArgs.Singular), 
                        lel.Key, 
                        AggregationStructure.GetEntityName(EntityNameArgs.Singular), 
                        belonger, 
                        GetReference(lel.Key)));
                    return false;
                }
            }
            SetSynchronizationError(null);
            return true;

        }
        /// <summary>
        /// Prft ob Element Bindung im Gebietsnummernberlauf ueberwacht werden soll.
        /// </summary>
        public static bool CheckBindingNeeded(AggregationStructureComponent ast)
        {
            // True only for an EM component whose keys are marked hierarchical and whose base
            // layer is itself an aggregation structure.
            var eMAggregationStructureComponent = ast as EMAggregationStructureComponent;
            return eMAggregationStructureComponent != null && eMAggregationStructureComponent.IsKeyHierarchisch &&
                   eMAggregationStructureComponent.BaseLayer is AggregationStructure;
        }

        /// <summary>
        /// Das der indirekten Relation bergeordnete Kartenlayer, falls es wirklich in einer Relation zur aktuellen steht.
        /// </summary>
        public AggregationStructureComponent BaseStructure
        {
            get
            {
                // Resolved on every access by a linear search for the structure whose Name equals
                // BindTo; null if no structure has that name. It is therefore not necessarily the
                // same object as AggregationStructure.BaseLayer (see CheckFromToValid).
                foreach (AggregationStructureComponent structure in AggregationStructures)
                {
                    if (structure.Name.Equals(BindTo))
                        return structure;
                }
                return null;
            }
        }

        /// <summary>
        /// Gibt an ob die Gebietsnummernlngen ueberwacht werden sollen.
        /// </summary>
        public bool KeyLengthsUeberwachen { get; set; }


        /// <summary>
        /// Legt Datenbindung ps. Verbindung zwischen Objekteigenschaften und Karteneigenschaften an.
        /// Dieser  Methode muss unbedingt nach dem Zuweisen der Karteneigenschaften aufgerufen werden,
        /// ansonsten startet die Datenbindung nicht.
        /// </summary>
        public override void Bind()
        {
            // While the binding is suspended, it binds without scheduling the deferred integrity
            // check.
            Bind(!Suspended);
        }
        private void Bind(bool bRunChecks)
        {
            // Already bound: returning here keeps handlers from being registered twice.
            if (m_bIsBound) return;


            CheckDeleted();

            var referenz = AggregationStructure.Reference as IWritableReference;

            if (referenz != null)
            {

                // Reference changes drive renames of lower keys. The ready-state handlers below
                // schedule a full check once both the reference and the district store are loaded.
                referenz.AfterSetReference += referenz_AfterSetReference;
                referenz.BeforeSetReference += referenz_BeforeSetReference;
                AggregationStructure.Reference.ReadyStateChanged += reference_ReadyStateChanged;

            }

            if (AggregationStructure.DistrictPropertyStore != null)
            {
                AggregationStructure.DistrictPropertyStore.ReadyStateChanged += districtPropertyStore_ReadyStateChanged;
            }


            AggregationStructure.BeforeAggregateCreated += AggregationStructure_BeforeAggregateCreated;

            // Non-short-circuit '&'. OnAfterAllReady only enqueues a deferred check, so
            // subscribing to the remaining events afterwards still happens before that check runs.
            if (AggregationStructure.Ready & bRunChecks)
                OnAfterAllReady();

            AggregationStructure.KeyChanging += AggregationStructure_BeforeKeyChange;

            if (BaseStructure != null)
            {
                BaseStructure.KeyChanged += BaseStructure_AfterKeyChange;
                BaseStructure.KeyChanging += BaseStructure_BeforeKeyChange;
                BaseStructure.AfterAggregateCreated += BaseStructure_AfterAggregateCreated;
                BaseStructure.BeforeAggregateCreated += BaseStructure_BeforeAggregateCreated;

                Caption = String.Format("{0} {1}->{2}", this.GetType().Name, BaseStructure.Caption, AggregationStructure.Caption);
            }
            // The cached fallback length may depend on the now bound layer, so it is recomputed on
            // demand. Binding also invalidates the synchronization state.
            m_nCalculatedLogLayerBaseLen = -1;
            m_bIsBound = true;
            SetSynchronizationInvalid();
        }

        /// <summary>
        /// Heben die Datenbindung wieder auf.
        /// </summary>
        public override void UnBind()
        {
            // Mirrors Bind. BaseStructure is looked up again by name here, so its handlers are
            // only removed from the object they were added to if BindTo and the structure list are
            // unchanged since Bind.
            if (!m_bIsBound) return;

            var referenz = AggregationStructure.Reference as IWritableReference;

            if (referenz != null)
            {
                referenz.AfterSetReference -= referenz_AfterSetReference;
                referenz.BeforeSetReference -= referenz_BeforeSetReference;
                AggregationStructure.Reference.ReadyStateChanged -= reference_ReadyStateChanged;
            }
            if (BaseStructure != null)
            {
                BaseStructure.KeyChanging -= BaseStructure_BeforeKeyChange;
                BaseStructure.KeyChanged -= BaseStructure_AfterKeyChange;
                BaseStructure.AfterAggregateCreated -= BaseStructure_AfterAggregateCreated;
                BaseStructure.BeforeAggregateCreated -= BaseStructure_BeforeAggregateCreated;
            }

            AggregationStructure.BeforeAggregateCreated -= AggregationStructure_BeforeAggregateCreated;

            if (AggregationStructure.DistrictPropertyStore != null)
            {
                AggregationStructure.DistrictPropertyStore.ReadyStateChanged -= districtPropertyStore_ReadyStateChanged;
            }

            AggregationStructure.KeyChanging -= AggregationStructure_BeforeKeyChange;


            m_bIsBound = false;
            SetSynchronizationInvalid();
        }
        /// <summary>
        /// Wirft eine Ausnahme, falls die Bindung bereits geloescht wurde.
        /// </summary>
        private void CheckDeleted()
        {
            // Used at the start of every handler and public operation. The binding must not act on
            // structures once it is marked deleted.
            if (Deleted)
            {
                Trace.TraceError("{0} {1} {2} wurde gelöscht.", this.GetType().Name, this.Name, this.Caption);
                throw new ObjectDisposedException("104423052011");
            }
        }
        /// <summary>
        /// Propagation handlers require the lower structure found by name to be the very object the
        /// upper structure aggregates. Otherwise they throw instead of writing to an unrelated
        /// structure.
        /// </summary>
        private void CheckFromToValid()
        {
            if (BaseStructure == null)
            {
                throw new InvalidOperationException("BaseStructure == null");
            }
            if (AggregationStructure == null)
            {
                throw new InvalidOperationException("AggregationStructure == null");
            }
            if (BaseStructure != AggregationStructure.BaseLayer)
            {
                throw new InvalidOperationException("BaseStructure!=AggregationStructure.BaseLayer");
            }
        }
        private bool IsKeyLenChange(PropertyChangedEventArgs e)
        {
            // True only for a change of the property named "InformationalHierarchicalKeyLen" whose
            // event args are LTPropertyChangedArgs.
            if (e.PropertyName != "InformationalHierarchicalKeyLen") return false;

            var lt_e = e as LTPropertyChangedArgs;
            if (lt_e == null || e.PropertyName != "InformationalHierarchicalKeyLen")
                return false;

            return true;
        }
        private void ThrowOnInvalidKeyLen()
        {

            // Both lengths must be positive, and the lower key must be strictly longer than the
            // upper key. Equal lengths also throw, because no characters would remain below the
            // upper part.
            if (BaseKeyLen <= 0 || KeyLen <= 0)
            {
                string msg = Bindings_Resources.DieLaengeDerGebietsnummerMussGroesser0Sein;
                throw new ArgumentException(msg);
            }


            if (BaseKeyLen > KeyLen)
                return;

            string text = string.Format(Bindings_Resources.HierKeyBind_Err1, BaseStructure.GetEntityName(EntityNameArgs.Plural),
                AggregationStructure.GetEntityName(EntityNameArgs.Plural), BaseKeyLen, KeyLen);

            throw new ArgumentException(text);

        }
        /// <summary>
        /// Passt die Gebietsnummern der Struktur an die eingestellte hierarchische Gebietsnummernlaenge an.
        /// Gebietsnummern, die sich nicht einfach kuerzen lassen, bekommen eine freie Gebietsnummer.
        /// </summary>
        public static void ResizeKeys(EMAggregationStructureComponent ast, EMAggregationStructureComponent astUpper, CutSides cutSide, char fillChar)
        {
            // Renames every stored key of ast to its InformationalHierarchicalKeyLen. All new keys
            // are planned in a dictionary first and applied together at the end. Keys that already
            // have the target length get no entry and stay unchanged. DBNull is mapped to itself.
            System.Collections.Generic.List<object> keyListOfOldKey = new List<object>(ast.DistrictPropertyStore.StoredKeys.Cast<object>());

            // Liste aus alten Gebietsnummern, die nicht so einfach ersetzt werden konnten.
            System.Collections.Generic.List<Object> oldKeysWithProblems = new List<object>();
            // Alle verwendeten neuen Nummern, um Doppelbelegungen zu vermeiden
            System.Collections.Generic.HashSet<string> usedNewKeys = new HashSet<string>(LTKeyComparer.Instance);

            // Liste der Schlüsselersetzungen des neuen Schlüssels durch den alten.
            Dictionary<Object, Object> oldKeyToNewKey = new Dictionary<Object, Object>(keyListOfOldKey.Count);

            // Die Gebietsnummer DBNull soll bergangslos ersetzt werden, egal ob exisitert oder nicht.
            oldKeyToNewKey[DBNull.Value] = DBNull.Value;
            
            foreach (var geb in keyListOfOldKey)
            {
                if (geb is DBNull)
                    continue;

                string gebietsNr = geb.ToString();
                // A positive difference means the key must grow, a negative one that it must
                // shrink. A zero difference leaves the key as it is.
                int differenzLen = ast.InformationalHierarchicalKeyLen - gebietsNr.Length;

                if (differenzLen == 0)
                    continue;

                object neueGebNr = null;
                // Wenn die Gebietsnummer laenger werden soll, ist das einfach.
                if (differenzLen > 0)
                {
                    // Growing does not register the result in usedNewKeys, so only shortened keys
                    // are tested against each other for duplicates.
                    neueGebNr = Lengthen(gebietsNr, ast.InformationalHierarchicalKeyLen, cutSide, fillChar);
                }
                else
                {
                    // Shortening uses the opposite side. Example with cutSide CutRight and target
                    // length 4: Cut("123456", 4, CutLeft) keeps the last four characters, "3456".
                    var cutSideRein = (cutSide == CutSides.CutLeft) ? CutSides.CutRight : CutSides.CutLeft;
                    neueGebNr = Cut(gebietsNr, ast.InformationalHierarchicalKeyLen, cutSideRein);
                    // Two old keys that shorten to the same string (compared with LTKeyComparer)
                    // would collide. The later one is set aside and gets a free key below.
                    if (usedNewKeys.Contains(neueGebNr.ToString()))
                    {
                        oldKeysWithProblems.Add(geb);
                        neueGebNr = null;
                    }
                    else
                        usedNewKeys.Add(neueGebNr.ToString());
                }

                if (neueGebNr != null)
                {
                    oldKeyToNewKey[geb] = neueGebNr;
                }
                else
                    oldKeysWithProblems.Add(geb);
            }

            // Keys set aside get the next free key. With an upper structure, this is a free
            // hierarchical key under the district the old key belongs to. If no key can be found,
            // the whole resize throws before any key has been renamed.
            foreach (var oldKey in oldKeysWithProblems)
            {
                // Falls ich nicht einfach die Gebietsnummer verkrzen knnen, dann kann ich mir eine neue nehmen.
                object gebietsNummer = null;
                if (astUpper == null)
                {
                    gebietsNummer = ast.NextFreeKey;
                }
                else
                {
                    // The second argument is the length difference between the two levels, i.e.
                    // the number of characters below the upper part.
                    gebietsNummer = ast.GetNextFreeHierarchicalKey(astUpper.Reference.BelongsTo(oldKey).Cast<object>().
                        FirstOrDefault(), astUpper.InformationalHierarchicalKeyLen - ast.InformationalHierarchicalKeyLen);
                }
                if (gebietsNummer != null)
                    oldKeyToNewKey[oldKey] = gebietsNummer;
                else
                    throw new HierarchicalKeyException(Bindings_Resources.HierKeyBind_Err2);
            }
            // Renames are applied in the order of the original key list, and only for keys that
            // have a planned entry.
            foreach (var key in keyListOfOldKey)
            {
                object newKey;
                if (oldKeyToNewKey.TryGetValue(key, out newKey))
                    ast.DistrictPropertyStore.ChangeDistrictKey(key, newKey);
            }
        }
        /// <summary>
        /// Key selector used to take a snapshot of the lower element keys in ResizeKeys.
        /// </summary>
        object __GetKey(ILayerElement lel)
        {
            return lel.Key;
        }
        /// <summary>
        /// Methode wird von Element selbst aufgerufen, wenn sich die Gebietsnummernlngen verndert haben.
        /// </summary>
        /// <param name="oldBaseKeyLen"></param>
        /// <param name="oldKeyLen"></param>
        public void ResizeKeys(int oldBaseKeyLen, int oldKeyLen)
        {

            // Recomputes the lower keys after the configured lengths changed from
            // oldBaseKeyLen/oldKeyLen to the current BaseKeyLen/KeyLen. Each key keeps its lower
            // part as far as possible and has a free hierarchical key generated under its current
            // upper district.
            if (BaseKeyLen <= KeyLen)
            {
                throw new InvalidOperationException(Bindings_Resources.HierKeyBind_Err3);
            }

            var ast = this.BaseStructure as EMAggregationStructureComponent;
            if (ast == null)
            {
                throw new InvalidOperationException("104523052011");
            }

            List<Tuple<object, object>> oldKeyAndNextFreeKeyNoProblem = new List<Tuple<object, object>>();

            HashSet<string> usedNewKeys = new HashSet<string>(LTKeyComparer.Instance);


            Dictionary<object, object> oldKeyToNewKey = new Dictionary<object, object>((int)BaseStructure.Elements.Count);

            // Die Gebietsnummer DBNull soll bergangslos ersetzt werden, egal ob exisitert oder nicht.
            oldKeyToNewKey[DBNull.Value] = DBNull.Value;

            // A snapshot of the keys is needed because renames change the element collection.
            // Entries set to null mark keys that are already done and are skipped in later passes.
            List<object> keyListOfOldKeys = BaseStructure.Elements.Cast<ILayerElement>().Select(__GetKey).ToList();

            bool bIsLengthenOk = true;

            // Repeated passes: renaming one key can free the key another element is waiting for.
            // The loop ends when a pass has no problem keys, or when a pass renamed nothing
            // (bIsLengthenOk stays false).
            while (bIsLengthenOk)
            {

                oldKeyAndNextFreeKeyNoProblem.Clear();
                bIsLengthenOk = false;

                for (var pass = 0; pass < keyListOfOldKeys.Count; pass++)
                {
                    var oldKey = keyListOfOldKeys[pass];
                    if (oldKey.IsNullOrDBNull())
                        continue;

                    var oldKeyAsString = oldKey.ToString();
                    var referenz = this.AggregationStructure.Reference.BelongsTo(oldKey);
                    if (referenz.Cast<object>().Count() != 1)
                    {
                        continue;
                    }
                    // referenz belongers first ist Zuordnung
                    var belonger = referenz.Cast<object>().First();
                    var keyAsString = oldKey.ToString();
                    // The old key is first padded with '0' to the old lower length. CutRemainder
                    // then takes the lower part. Example with CutRight, old lengths 5/2 and key
                    // "12345": remainder of length 3 is "345".
                    string oldKeyLengthened2 = (string)Lengthen(oldKeyAsString, oldBaseKeyLen, CutSide, '0');

                    // cut2 now holds the characters below the old upper part. The branches below
                    // adapt it only when the lower length changed but the upper length did not.
                    string cut2 = (string)CutRemainder(oldKeyLengthened2, oldBaseKeyLen - oldKeyLen, CutSide);

                    if (oldBaseKeyLen < BaseKeyLen && oldKeyLen < KeyLen)
                    {
                    }
                    else if (oldBaseKeyLen < BaseKeyLen && oldKeyLen == KeyLen)
                    {
                        // Example: the lower length grows from 5 to 6 while the upper length stays
                        // 2. Lengthen("345", 4, CutRight, '0') gives "0345".
                        cut2 = (string)Lengthen(cut2, BaseKeyLen - KeyLen, CutSide, '0');
                    }
                    else if (oldBaseKeyLen > BaseKeyLen && oldKeyLen < KeyLen)
                    {
                    }
                    else if (oldBaseKeyLen > BaseKeyLen && oldKeyLen == KeyLen)
                    {
                        // Example: the lower length shrinks from 5 to 4 while the upper length
                        // stays 2. With CutRight the opposite side CutLeft keeps the last two
                        // characters, so "345" becomes "45".
                        cut2 = (string)Cut(cut2, BaseKeyLen - KeyLen, (CutSide == CutSides.CutLeft) ? CutSides.CutRight : CutSides.CutLeft);
                    }


                    // cut2 hat jetzt das Praefix, das bei FreeKeys kommen soll

                    // das ausgeschnittene Prefix fuer die freie Gebietsnummer (cut2) verwenden.

                    string itString = ast.GetFreeHierarchicalKey(cut2, belonger, BaseKeyLen - KeyLen).ToString();
                    // itString is the candidate key from GetFreeHierarchicalKey for cut2 under the
                    // element's current upper district. When enabled, a key shorter than
                    // BaseKeyLen is padded with NonAssignedFillChar to the full length.
                    if (FillNonAssignedWithFillChar)
                    {
                        if (itString.ToString().Length < BaseKeyLen)
                            itString = (string)Lengthen(itString, BaseKeyLen, CutSide, NonAssignedFillChar);
                    }



                    var lelWithNewKey = BaseStructure.Elements[itString];

                    // A candidate is refused if this call already gave it out, or if a different
                    // element currently holds it (compared with LTGeneralKeyComparer). Only then
                    // is the rename tried, and a failed ChangeDistrictKey also counts as a
                    // problem.
                    bool bProblem = usedNewKeys.Contains(itString) || (lelWithNewKey != null && !LTGeneralKeyComparer.Instance.Equals(lelWithNewKey.Key, oldKey));
                    if (!bProblem)
                        bProblem |= !ast.DistrictPropertyStore.ChangeDistrictKey(oldKey, itString);



                    if (bProblem)
                    {
                        oldKeyAndNextFreeKeyNoProblem.Add(new Tuple<object, object>(oldKey, belonger));
                    }
                    else
                    {
                        usedNewKeys.Add(itString);
                        bIsLengthenOk = true;
                        // Marks the key as done so that the next pass skips it. bIsLengthenOk
                        // records that this pass made progress.
                        keyListOfOldKeys[pass] = null;
                    }
                }

                // Leaves the loop when nothing is left to rename. Otherwise the list is cleared
                // and the problem keys are tried again in the next pass.
                if (oldKeyAndNextFreeKeyNoProblem.Count == 0)
                    break;

            }

            // Keys still failing after the passes stopped making progress get the next free key
            // under their district. If none exists, a synchronization error is recorded and the
            // method does not throw.
            foreach (var withProblem in oldKeyAndNextFreeKeyNoProblem)
            {
                var nextFreeHierKey = ast.GetNextFreeHierarchicalKey(withProblem.Item2, BaseKeyLen - KeyLen);
                if (nextFreeHierKey != null)
                {
                    ast.DistrictPropertyStore.ChangeDistrictKey(withProblem.Item1, nextFreeHierKey.ToString());
                }
                else
                {
                    SetSynchronizationError(Bindings_Resources.HierKeyBind_Err2);
                }
            }



        }

        /// <summary>
        /// Falls die Aggregationsstruktur weniger Zeichen hat als vorgesehen, wird mit diesem Zeichen aufgefllt.
        /// </summary>
        public char FillChar { get; set; }
        /// <summary>
        /// Falls die Aggregationseinheitennummer nicht verzweigbar ist, muss auf dem angegeben Zeichen aufgefllt werden, wenn
        /// mit fillNonAssignedWithFillChar = true.
        /// </summary>
        public char NonAssignedFillChar { get; set; }
        /// <summary>
        /// Gibt Aufschluss ob falls nicht zuordnungsfhig die Gebietsnummer mit NonAssignedFillChar aufgefllt werden soll.
        /// </summary>
        public bool FillNonAssignedWithFillChar { get; set; }
        /// <summary>
        /// Die Lnge der Gebietsnummer in der eingestellten Konfiguration. D.h. Strasse= 8-stellig, Stimmkreis= zweistellig.
        /// </summary>
        public int KeyLen
        {
            // -1 when the upper structure is not an EM component. The key length checks compare
            // against this value.
            get
            {
                var ast = AggregationStructure as EMAggregationStructureComponent;
                if (ast != null)
                    return ast.InformationalHierarchicalKeyLen;
                return -1;
            }
        }
        /// <summary>
        /// Die Lnge der Gebietsnummer der bergeordneten Ebene. D.h. Strassenebene= 8-stellig. Also auf der hchsten Ebene mit dar geringsten
        /// Zeichenlnge liegt diese Eigenschaft.
        /// </summary>
        public int BaseKeyLen
        {
            get
            {
                // For an EM component the configured length is used. Otherwise the longest key
                // found in the lower layer is used and cached. A result of zero or less is not
                // cached and is computed again on each access.
                var ast = BaseStructure as EMAggregationStructureComponent;
                if (ast != null)
                    return ast.InformationalHierarchicalKeyLen;

                if (m_nCalculatedLogLayerBaseLen > 0)
                    return m_nCalculatedLogLayerBaseLen;

                m_nCalculatedLogLayerBaseLen = StructuralTree.GetLongestKey(AggregationStructure.BaseLayer);
                return m_nCalculatedLogLayerBaseLen;


            }
        }
        /// <summary>
        /// Gibt die Richtung in die die Gebietsnummern gegenseitig geschnitten werden, wenn die
        /// beiden Gebietshierarchieebenen nicht den selben Genauigkeitsgrad besitzen.
        /// </summary>
        public CutSides CutSide
        {
            get
            {
                return m_CutSide;
            }
            set
            {
                m_CutSide = value;
            }
        }
        /// <summary>
        /// Defaults to CutRight. With it, GetReference takes the leading KeyLen characters of a
        /// lower key as the upper key, and Lengthen pads on the left.
        /// </summary>
        CutSides m_CutSide = CutSides.CutRight;

        /// <summary>
        /// Synchronisationsmechanismus unterbrechen.
        /// </summary>
        internal void Suspend()
        {
            // Calls can be nested and must be paired with Resume. The undo entries created in
            // SuspendUndo/ResumeUndo receive these two methods as callbacks.
            m_nOperating++;
        }
        /// <summary>
        /// Synchronisationsmechanismus fortfhren.
        /// </summary>
        internal void Resume()
        {
            m_nOperating--;
        }
        /// <summary>
        /// Liegt Unterbrechung der Synchronisation vor?
        /// </summary>
        private bool Suspended
        {
            get { return m_nOperating > 0; }
        }

        /// <summary>
        /// Erstellt aus der angegebenen Gebietsnummer die Zuordnungsmoeglichkeit einer uebergeordneten Ebene. 
        /// </summary>
        /// <param name="s">Die Original-Gebietnummer</param>
        /// <param name="nLen">Laenge der bergeordneten Gebietsebene.</param>
        /// <param name="cs">Die Seite auf der die Gebietsnummer verkrzt werden soll.</param>
        /// <returns>Die gekrzte Gebietsnummer bzw. DBNull falls die Original-Gebietnummer nicht laenger als nLen ist.</returns>
        public static object Cut(string s, int nLen, CutSides cs)
        {
            // nLen is the number of characters to remove for CutRight, but the number of
            // characters to keep for CutLeft. Examples: Cut("12345", 3, CutRight) gives "12";
            // Cut("12345", 3, CutLeft) gives "345".
            object o = null;

            // A string no longer than nLen yields DBNull; GetReference passes that on as "no upper
            // district".
            if (s.Length <= nLen)
                o = DBNull.Value;
            else if (s.Length == nLen)
                o = (string)s.Clone();
            else if (cs == CutSides.CutRight)
                o = s.Substring(0, s.Length - nLen);
            else if (cs == CutSides.CutLeft)
                o = s.Substring(s.Length - nLen);

            return o;
        }
        /// <summary>
        /// Liefert den Restschluessel der abgshnitten wird. Wird bentigt um fuer erweiterte Gebietsnummern freie Schluessel zu ermitteln. 
        /// </summary>
        /// <param name="s">Die Original-Gebietnummer</param>
        /// <param name="nLen">Laenge der bergeordneten Gebietsebene.</param>
        /// <param name="cs">Die Seite auf der die Gebietsnummer verkrzt wird.</param>
        /// <returns>Reststuecks des Schluessels falls nLen kuerzer als der Original-Schluessel ist, oder DBNull sonst.</returns>
        public static object CutRemainder(string s, int nLen, CutSides cs)
        {

            // Returns the piece Cut would drop on the opposite side. With CutRight and nLen 3,
            // "12345" gives "345", the complement of Cut's "12".
            return Cut(s, nLen, cs == CutSides.CutLeft ? CutSides.CutRight : CutSides.CutLeft);
        }

        /// <summary>
        /// Gebietsnummer wird in Richtung bergeordnete Ebene so erweitert, dass sie die angegebene lnge bekommt. Falls die Gebietsnummer schon lnger als 
        /// angegeben, dann wird unverndert Gebietsnummer zurckgegeben.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="nLen"></param>
        /// <param name="cs"></param>
        /// <param name="fillChar"></param>
        /// <returns></returns>
        public static object Lengthen(string s, int nLen, CutSides cs, char fillChar = '0')
        {
            // A string already at least nLen long comes back as a copy. Otherwise CutLeft appends
            // fillChar and CutRight prepends it. Example: Lengthen("12", 5, CutRight) gives
            // "00012".
            object o = null;

            if (s.Length >= nLen)
                o = (string)s.Clone();
            else if (cs == CutSides.CutLeft)
                o = s + new string(fillChar, nLen - s.Length);
            else if (cs == CutSides.CutRight)
                o = new string(fillChar, nLen - s.Length) + s;

            return o;
        }
        /// <summary>
        /// berechnet die Referenz auf Basis des Schlssels.
        /// </summary>
        /// <param name="baseKey">Der Schlssel der berechnet werden soll. DBNull wenn Schlssel-DBNull.Value ist.</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">BaseKeyLen kleiner als KeyLen</exception>
        private object GetReference(object baseKey)
        {
            // Derives the upper district key from a lower key by removing BaseKeyLen - KeyLen
            // characters on CutSide.
            if (baseKey is DBNull)
                return DBNull.Value;

            string sBaseKey = baseKey.ToString();

            if (BaseKeyLen < KeyLen)
            {
                throw new InvalidOperationException(Bindings_Resources.HierKeyBind_Err3);
            }

            TraceHelper.Assert(KeyLen <= BaseKeyLen, false);

            // Example with BaseKeyLen 5, KeyLen 2 and CutRight: nCutLen is 3, so "12345" yields
            // "12". A lower key of three characters or fewer yields DBNull.
            int nCutLen = BaseKeyLen - KeyLen;
            object key = null;

            key = Cut(sBaseKey, nCutLen, CutSide);

            // A derived key that consists only of the unassigned marker (e.g. "**" with KeyLen 2
            // and '*') means "not assigned" and maps to DBNull.
            if (FillNonAssignedWithFillChar && Object.Equals(key, new string(NonAssignedFillChar, KeyLen)))
            {
                return DBNull.Value;
            }

            return key;
        }
        /// <summary>
        /// Prft ob angegebene Gebietsnummern ist uebergegebene Richtung geaendert werden darf.
        /// die Prfung wird auf die angelegten EM-Strukturen beschrnkt.
        /// </summary>
        /// <param name="ast"></param>
        /// <param name="rekursiv"></param>
        /// <returns></returns>
        private bool IsKeyChangeAllowed(AggregationStructure ast, bool rekursiv)
        {
            // A structure that is not an EM component or has no hierarchical key length places no
            // restriction. Otherwise its reference must be loaded and writable and must allow
            // changes, and its district store must allow key changes.
            var emAst = ast as EMAggregationStructureComponent;
            if (emAst == null || emAst.InformationalHierarchicalKeyLen <= 0)
                return true;

            while (ast != null)
            {

                var referenz = ast.Reference as IWritableReference;
                if (!ast.Reference.Ready || referenz == null || !referenz.CanModifyReference)
                {
                    return false;
                }

                if (!ast.DistrictPropertyStore.CanModify(DistrictMetadataCategories.DistrictKeys))
                    return false;
                // With rekursiv, the same test continues down through each BaseLayer that is an
                // AggregationStructure. Only the first structure is checked for being an EM
                // component with a positive length.
                if (rekursiv)
                    ast = ast.BaseLayer as AggregationStructure;
                else
                    break;

            }
            return true;
        }
        static void CheckThrowKeyTooLargeException(object key, int allowedLen, string entityName)
        {
            // DBNull keys are always accepted. Example: allowedLen 2 and key "123" (length 3)
            // throws a plain Exception with the formatted message.
            if (key is DBNull)
                return;

            int len = key.ToString().Length;
            if (len > allowedLen)
            {
                string message = string.Format(Bindings_Resources.HierKeyBind_Err4, key, len, entityName, allowedLen);

                Exception ex = new Exception(message);
                throw ex;
            }
        }
        private void AggregationStructure_BeforeKeyChange(object sender, KeyChangingEventArgs e)
        {
            CheckDeleted();
            // This check runs even while the binding is suspended, so an upper key longer than
            // KeyLen is refused in every case.
            CheckThrowKeyTooLargeException(e.NewKey, KeyLen, AggregationStructure.GetEntityName(EntityNameArgs.Plural));
        }

        private void BaseStructure_BeforeKeyChange(object sender, KeyChangingEventArgs e)
        {
            CheckDeleted();
            // Any pending lower key change makes the cached state stale. The length check is
            // skipped while the binding itself is renaming keys.
            SetSynchronizationInvalid();

            if (Suspended)
                return;
            CheckThrowKeyTooLargeException(e.NewKey, BaseKeyLen, this.BaseStructure.GetEntityName(EntityNameArgs.Plural));
        }

        private void BaseStructure_AfterKeyChange(object sender, KeyChangedEventArgs e)
        {
            // After a lower key changed, the element's upper district is reset to the one encoded
            // in its new key.
            CheckDeleted();
            SetSynchronizationInvalid();
            if (Suspended)
                return;

            CheckFromToValid();

            // Example: the key changes from "12345" to "13345" with lengths 5/2 and CutRight. betr
            // becomes "13", so the element is reassigned to district "13".
            object betr = GetReference(e.NewKey);
            var referenceStore = AggregationStructure.Reference as IWritableReference;
            if (referenceStore == null || !AggregationStructure.Reference.Ready)
                return;

            // Suspending first keeps the reference events raised by SetReference below from making
            // this binding rename the key again. Undo suspension and resumption are nested inside
            // Suspend/Resume in reverse order.
            Suspend();
            SuspendUndo(AggregationStructure);

            try
            {
                AggregationTrace.TraceInformation(Bindings_Resources.HierKeyBind_Trace1, BaseStructure.Elements[e.NewKey], AggregationStructure.Elements[betr]);

                // A refused SetReference does not throw; it only records a synchronization error
                // that includes the store's own reason.
                if (!referenceStore.SetReference(e.NewKey, new object[] { betr }, ReferenceUpdateMode.BaseLayer))
                {
                    SetSynchronizationError(string.Format(Bindings_Resources.HierKeyBind_Err5, e.OldKey, GetReference(e.OldKey), e.NewKey, betr, referenceStore.GetLastErrorReason));
                }
            }
            finally
            {
                ResumeUndo(AggregationStructure);
                Resume();

            }
        }
        private void AggregationStructure_BeforeAggregateCreated(object sender, AggregationStructureEvents.AggregateCreatedEventArgs e)
        {
            // Creation of an upper district invalidates the state and checks a given key against
            // KeyLen.
            SetSynchronizationInvalid();

            if (e.Key != null)
                CheckThrowKeyTooLargeException(e.Key, KeyLen, AggregationStructure.GetEntityName(EntityNameArgs.Plural));
        }
        private void BaseStructure_BeforeAggregateCreated(object sender, AggregationStructureEvents.AggregateCreatedEventArgs e)
        {
            SetSynchronizationInvalid();

            if (e.Key != null)
                CheckThrowKeyTooLargeException(e.Key, BaseKeyLen,
                 BaseStructure.GetEntityName(EntityNameArgs.Plural));
        }
        private void BaseStructure_AfterAggregateCreated(object sender, AggregationStructureEvents.AggregateCreatedEventArgs e)
        {
            SetSynchronizationInvalid();

            // A new lower element is handled as a key change from its key to the same key, which
            // assigns it to the upper district its key encodes.
            KeyChangedEventArgs ec = new KeyChangedEventArgs(e.Key, e.Key);

            BaseStructure_AfterKeyChange(sender, ec);
        }

        /// <summary>
        /// zZu der angegebenen Basiardnungseinheit passende Gebietsnummer, die weder mit genau einer Gebietsnummer uebereinstimmt oder noch in Gebiteinheiten benutzt wird.
        /// Das DatenTH-Mangement muss einen derartigen Schlussel bereithalten. zZuordnung und currentBaseKey sind nicht gleich.
        /// </summary>
        /// <param name="currentBaseKey"></param>
        /// <param name="zuordnung"></param>
        /// <returns></returns>
        public object GetBaseKey(object currentBaseKey, object zuordnung)
        {
            // Returns a lower key whose derived upper key equals zuordnung. The current key is
            // returned unchanged if it already matches. The result can be null when no free key is
            // available.
            object o = GetReference(currentBaseKey);
            if (Object.Equals(o, zuordnung))
            {
                return currentBaseKey;
            }

            if (BaseKeyLen <= KeyLen)
            {
                throw new InvalidOperationException(Bindings_Resources.HierKeyBind_Err3);
            }

            TraceHelper.Assert(KeyLen < BaseKeyLen, false);

            int nCutLen = BaseKeyLen - KeyLen;

            var ast = this.BaseStructure as EMAggregationStructureComponent;
            if (ast == null)
            {
                throw new InvalidOperationException("104523052011");
            }
            object key = null;

            // Number of characters the current key is short of BaseKeyLen. It is 0 for a key of
            // full length.
            int lenOfOldKey = BaseKeyLen - currentBaseKey.ToString().Length;


            // The current key's lower part is only reused when the key is longer than KeyLen.
            // Example with lengths 5/2, CutRight, key "12345" and zuordnung "13": nCutLen 3 > 0,
            // so the remainder "345" is offered to GetFreeHierarchicalKey under "13".
            if (nCutLen > lenOfOldKey)
            {
                object cutRemainder = CutRemainder(
                    currentBaseKey.ToString(), nCutLen, CutSide);
                key = ast.GetFreeHierarchicalKey(
                    cutRemainder, zuordnung, nCutLen);

                if (FillNonAssignedWithFillChar)
                {
                    if (key.ToString().Length < BaseKeyLen)
                    {
                        key = Lengthen(key.ToString(), BaseKeyLen, CutSide, NonAssignedFillChar);
                    }
                }
                // The candidate is accepted only if it really derives to zuordnung and is either
                // unused in the district store or equal to the current key. Otherwise the fallback
                // below is used.
                object sollZuordnung = GetReference(key);
                if (LTGeneralKeyComparer.Instance.Compare(sollZuordnung, zuordnung) == 0 &&
                (!ast.DistrictPropertyStore.ContainsKey(key) || LTGeneralKeyComparer.Instance.Compare(key, currentBaseKey) == 0))
                {
                    return key;
                }
            }

            // Fallback: the next free key under zuordnung, padded with the unassigned marker when
            // that option is on.
            key = ast.GetNextFreeHierarchicalKey(zuordnung, nCutLen);

            if (FillNonAssignedWithFillChar && key != null)
            {
                if (key.ToString().Length < BaseKeyLen)
                    key = Lengthen(key.ToString(), BaseKeyLen, CutSide, NonAssignedFillChar);
            }
            return key;
        }
        private void referenz_BeforeSetReference(object sender, ChangeReferenceEventArgs e)
        {
            // A pretest does not invalidate the cache, because no change will follow from it.
            CheckDeleted();
            if (!e.IsForPretestOnly)
                SetSynchronizationInvalid();
            if (Suspended)
                return;

            CheckFromToValid();

            // Runs before an element's reference changes. It cancels the change if the lower key
            // that would have to be renamed cannot be modified. An unresolvable key only records
            // an error and does not cancel.
            if (e.OldBaseKey == null)
                throw new ArgumentException("104623052011");
            object baseKey = GetBaseKey(e.OldBaseKey, e.NewKey);

            if (baseKey == null)
            {
                SetSynchronizationError(String.Format(Bindings_Resources.HierKeyBind_Err6, AggregationStructure.BaseLayer.GetEntityName(EntityNameArgs.Singular), e.OldBaseKey, AggregationStructure.BaseLayer.GetEntityName(EntityNameArgs.Plural), e.NewKey));
                return;
            }

            if (Object.Equals(baseKey, e.OldBaseKey))
            {
                return;
            }

            // Checks the lower structure and, recursively, the layers below it.
            if (!IsKeyChangeAllowed(BaseStructure, true))
            {
                AggregationTrace.TraceInformation(Bindings_Resources.HierKeyBind_Trace2, AggregationStructure.BaseLayer.Elements[e.OldBaseKey], AggregationStructure.BaseLayer.Elements[baseKey], AggregationStructure.Elements[e.OldKey]);
                e.Cancel = true;
                e.ReasonForCancellation = Bindings_Resources.HierKeyBind_Err7;
                return;
            }
        }
        private void referenz_AfterSetReference(object sender, ChangeReferenceEventArgs e)
        {
            // After the reference changed, the lower element's key is renamed to one that encodes
            // its new upper district (see GetBaseKey).
            CheckDeleted();
            SetSynchronizationInvalid();
            if (Suspended)
                return;


            object baseKey = GetBaseKey(e.OldBaseKey, e.NewKey);

            if (baseKey == null)
            {
                SetSynchronizationError(String.Format(Bindings_Resources.HierKeyBind_Err6, AggregationStructure.BaseLayer.GetEntityName(EntityNameArgs.Singular), e.OldBaseKey, AggregationStructure.BaseLayer.GetEntityName(EntityNameArgs.Plural), e.NewKey));
                return;
            }

            if (Object.Equals(baseKey, e.OldBaseKey))
            {
                return;
            }

            // A pretest gets this far only to compute the key. It stops here, before anything is
            // renamed.
            if (e.IsForPretestOnly)
                return;

            // Suspending keeps BaseStructure_BeforeKeyChange/AfterKeyChange from reacting to the
            // rename below and setting the reference a second time.
            Suspend();

            SuspendUndo(BaseStructure);

            bool bStoredCheckLocks = BaseStructure.CheckLocks;
            bool bCheckLocks = false;
            // With Allow, lock checks on the lower structure are switched off only for this rename
            // and are always restored in the finally block.
            if (LockKeyChangeBehaviour == LockKeyChangeBehaviours.Allow)
            {
                bCheckLocks = true;
                BaseStructure.SuspendCheckLocks();
            }

            try
            {


                AggregationTrace.TraceInformation(Bindings_Resources.HierKeyBind_Trace3, AggregationStructure.GetEntityName(EntityNameArgs.Singular), e.OldBaseKey, baseKey);
                // Example: element "12345" is reassigned to district "13". GetBaseKey supplies a
                // key deriving to "13", and the district store renames the element. A refusal is
                // recorded as a synchronization error.
                if (!BaseStructure.DistrictPropertyStore.ChangeDistrictKey(e.OldBaseKey, baseKey))
                {
                    SetSynchronizationError(String.Format(Bindings_Resources.HierKeyBind_Err9, e.OldBaseKey, e.NewBaseKey, e.OldBaseKey, e.NewKey, BaseStructure.DistrictPropertyStore.GetLastErrorReason));
                }

            }
            finally
            {
                if (bCheckLocks)
                    BaseStructure.ResumeCheckLocks();
                ResumeUndo(BaseStructure);

                Resume();
            }
        }


        private void OnAfterAllReady()
        {
            // The check only runs later: it is queued at idle priority, so several ready
            // notifications in a row do not run it inline.
            if (m_bInOnAfterAllReady)
                return;

            m_bInOnAfterAllReady = true;
            try
            {
                SetSynchronizationInvalid();


                // The queued action checks Deleted again when it runs, because the binding can be
                // deleted before the document becomes idle.
                EMAggregationDeferrer.EnqueueDeferredAction(Document, RunIntegrityCheckWithStatusDeferred, Priority.Idle);

            }
            finally
            {
                m_bInOnAfterAllReady = false;
            }
        }

        /// <summary>
        /// Fhrt Integritessprfung auf Strukutren Synchronisation auf Karten aus.
        /// </summary>
        private void RunIntegrityCheckWithStatus()
        {
            // Without a document there is no progress target, so the check is skipped. Otherwise
            // it corrects references from keys and throws on failure.
            if (Document == null)
                return;

            var progressStatusDoc = new DocumentBoundProgressReporter(Document);

            this.RunIntegrityCheck(IntegrityOptions.SynvKeyToReference, ErrorResolutionModes.ThrowException,
                progressStatusDoc);

        }
        private void RunIntegrityCheckWithStatusDeferred()
        {
            if (this.Deleted)
                return;
            RunIntegrityCheckWithStatus();
        }

        private void reference_ReadyStateChanged(object sender, EventArgs e)
        {
            // Only the upper structure's own reference counts, and the check is scheduled only
            // once both the reference and the district store report ready.
            if (sender != AggregationStructure.Reference)
                return;

            if (AggregationStructure.Reference.Ready && AggregationStructure.DistrictPropertyStore.Ready)
                OnAfterAllReady();

        }

        private void districtPropertyStore_ReadyStateChanged(object sender, EventArgs e)
        {
            if (sender != AggregationStructure.DistrictPropertyStore)
                return;

            if (AggregationStructure.Reference.Ready && AggregationStructure.DistrictPropertyStore.Ready)
                OnAfterAllReady();
        }

        private string GetActionID()
        {
            // Tags the undo entries of this binding with its Name.
            return "HKB_" + this.Name;
        }

        #region Undo
        /// <summary>
        /// Suspendiert noch andere Datenbindungen (AggregationBindings zumindest), die sind
        /// Synchron mit dem Base-Layer.
        /// Dies verhindert Path-Probleme beim Rollback der Aenderungen an den Layergrenzen.
        /// </summary>
        /// <param name="ast"></param>
        void SuspendUndo(AggregationStructure ast)
        {
            // Adds an undo container with two entries in AvoidSynchronisation mode. One gets this
            // binding's Suspend/Resume, the other covers the given structure. It does nothing
            // without a document, an undo manager or a structure.
            if (Document == null || Document.UndoManager == null || ast == null)
                return;
            Document.UndoManager.BeginContainer("Abklemmen der hierarchischen Schlüsselkorrekturen [Beginn]", null);



            // The entry receives Suspend and Resume as callbacks, so undo can switch this binding
            // off while it replays the recorded changes.
            var global = new GeneralAutoSyncUndo(AutoSyncUndo.Mode.AvoidSynchronisation, Suspend, Resume, GetActionID());
            Document.UndoManager.AddUndo(global.UndoName, global);

            var astUndo = new AutoSyncReferenceUndo(ast, AutoSyncUndo.Mode.AvoidSynchronisation, GetActionID());
            Document.UndoManager.AddUndo(astUndo.UndoName, astUndo);

            Document.UndoManager.EndContainer();
        }
        /// <summary>
        /// Setzt Datenbindungen wieder in den Undo-Stack
        /// </summary>
        /// <param name="ast"></param>
        void ResumeUndo(AggregationStructure ast)
        {
            // Counterpart of SuspendUndo, closing the changes recorded between the two containers.
            if (Document == null || Document.UndoManager == null || ast == null)
                return;
            Document.UndoManager.BeginContainer("Abklemmen der hierarchischen Schlüsselkorrekturen [Ende]", null);

            // The entries are added in the reverse order of SuspendUndo and in
            // SynchonisationNeeded mode, so the two containers mirror each other.
            var astUndo = new AutoSyncReferenceUndo(ast, AutoSyncUndo.Mode.SynchonisationNeeded, GetActionID());
            Document.UndoManager.AddUndo(astUndo.UndoName, astUndo);



            var global = new GeneralAutoSyncUndo(AutoSyncUndo.Mode.SynchonisationNeeded, Suspend, Resume, GetActionID());
            Document.UndoManager.AddUndo(global.UndoName, global);


            Document.UndoManager.EndContainer();
        }

        #endregion
        #region Check Synchronisation
        /// <summary>
        /// Synchronisiert zwei aggregierende Kartenstrukturen auf Basis der internen Schlssel unter den Aggregationseinheiten.
        /// </summary>
        /// <returns>true falls der Schlssel der darunterliegenden Ebene genauso bzw. detailierter ist als die daruebergehenden.</returns>
        public bool RunIntegrityCheck(IntegrityOptions io, ErrorResolutionModes erm)
        {
            // Runs without progress reporting.
            return RunIntegrityCheck(io, erm, (IProgressReporterEx)null);
        }

        /// <summary>
        /// Synchronisiert zwei aggregierende Kartenstrukturen auf Basis der internen Schlssel unter den Aggregationseinheiten.
        /// </summary>
        /// <returns>true falls der Schlssel der darunterliegenden Ebene genauso bzw. detailierter ist als die daruebergehenden.</returns>
        public bool RunIntegrityCheck(IntegrityOptions io, ErrorResolutionModes erm, IProgressReporterEx progressReport)
        {
            // Brings every lower element whose key and reference disagree into agreement, in the
            // direction io chooses. It returns the resulting IsSynchron.
            CheckDeleted();
            SetSynchronizationInvalid();

            AggregationTrace.TraceInformation(Bindings_Resources.HierKeyBind_Trace4, AggregationStructure);

            var referenz = AggregationStructure.Reference as IWritableReference;

            // Same early exits as CalcIsSynchron. A missing BaseStructure only matters for
            // SyncReferenceToKey, which renames keys in it.
            if (AggregationStructure.BaseLayer == null || referenz == null)
            {
                return true;
            }

            if (io == IntegrityOptions.SyncReferenceToKey && BaseStructure == null)
            {
                return true;
            }

            List<object> inkompatibleSyncRef = new List<object>();

            var arg = new ProgressEventArgs(this, String.Format(Bindings_Resources.HierKeyBind_Progress1,
                AggregationStructure.Caption,
                this.BaseStructure != null ? this.BaseStructure.Caption : AggregationStructure.BaseLayer.ToString()));
            arg.CancelSupported = false;

            int n = 0;


            // First phase, 0 to 30 percent: collect the keys of elements with exactly one owner
            // whose derived upper key differs from that owner.
            foreach (ILayerElement lel in AggregationStructure.BaseLayer.Elements)
            {
                arg.Percent = ((float)n++) / AggregationStructure.BaseLayer.Elements.Count * 30;

                if (progressReport!=null)
                    progressReport.RaiseProgressChanged(arg);

                var belong = AggregationStructure.Reference.BelongsTo(lel.Key);

                if (belong.Cast<object>().Count() == 1)
                {
                    var belonger = belong.Cast<object>().First();

                    if (!Object.Equals(GetReference(lel.Key), belonger))
                    {
                        inkompatibleSyncRef.Add(lel.Key);
                        continue;
                    }
                }
            }

            // Lists of more than 20 keys are sorted with WirbelComparer before they are processed.
            if (inkompatibleSyncRef.Count > 20)
            {
                inkompatibleSyncRef.Sort(new WirbelComparer<object>());
            }

            ComplexActionWrapper caw = null;
            SmartBeginEndSection smart = null;
            // With a document, the corrections run inside a ComplexActionWrapper, which is entered
            // before each key through the SmartBeginEndSection. Hierarchical key synchronization
            // and integrity checks stay enabled.
            if (Document != null)
            {
                caw = new ComplexActionWrapper(Document, Bindings_Resources.HierKeyBind_Undo1);
                caw.DisableHierarchicalKeySynchronization = false; // Wenn es bei der hierarchische Gebietsnummernanpasssung schief geht, dann wird die Synchronisation zum Arbeiten gebraucht. Ansonsten geht das Verdrahtungsmanogement kaputt.
                caw.SuspendIntegrityChecks = false;
                smart = new SmartBeginEndSection(() => { caw.BeforeMultiAssign(); },
                    () => { caw.AfterMultiAssign(); });
            }

            // Automatic reference synchronization of the upper structure is paused for the whole
            // correction and resumed in finally.
            AggregationStructure.SuspendAutoReferenceSynchronisation();
            bool bStored = BaseStructure == null || BaseStructure.CheckLocks;
            bool bCorrected = false;
            // Lock checks are lifted only with Allow and an existing lower structure. bCorrected
            // makes sure only what was suspended is resumed.
            if (LockKeyChangeBehaviour == LockKeyChangeBehaviours.Allow && BaseStructure != null)
            {
                bCorrected = true;
                BaseStructure.SuspendCheckLocks();
            }
            try
            {
                n = 0;
                foreach (var key in inkompatibleSyncRef)
                {
                    if (smart != null)
                        smart.Activate();
                    // Second phase, 30 to 100 percent. The divisor is the total element count, not
                    // the number of mismatches, so the final 100 percent is set explicitly in
                    // finally.
                    arg.Percent = 30 + ((float)n++) / (float)AggregationStructure.BaseLayer.Elements.Count * 70;
                    if (progressReport != null)
                     progressReport.RaiseProgressChanged(arg);
                    // SynvKeyToReference keeps keys and sets each element's reference to the
                    // district derived from its key.
                    if (io == IntegrityOptions.SynvKeyToReference)
                    {
                        if (!referenz.SetReference(key, new object[] { GetReference(key) }, ReferenceUpdateMode.Default))
                        {
                            SetSynchronizationError(string.Format(Bindings_Resources.HierKeyBind_Err10, key, key, GetReference(key), referenz.GetLastErrorReason));
                        }
                    }
                    else if (io == IntegrityOptions.SyncReferenceToKey)
                    {
                        // SyncReferenceToKey keeps references and renames the key. Every collected
                        // key had exactly one owner, so First does not fail here.
                        object belonger = AggregationStructure.Reference.BelongsTo(key).Cast<object>().First();

                        object oBaseKey = GetBaseKey(key, belonger);

                        if (oBaseKey == null)
                        {
                            SetSynchronizationError(Bindings_Resources.HierKeyBind_Err11);
                            continue;
                        }
                        BaseStructure.DistrictPropertyStore.ChangeDistrictKey(key, oBaseKey);
                    }
                }
            }
            finally
            {
                if (bCorrected)
                    BaseStructure.ResumeCheckLocks();
                // Resumes automatic synchronization with true. Progress is then reported as 100
                // percent and finished even when an exception ends the loop.
                AggregationStructure.ResumeAutoReferenceSynchronisation(true);

                arg.Percent = 100;
                if (progressReport != null)
                    progressReport.RaiseProgressChanged(arg);

                if (smart != null)
                    smart.Deactivate();

                arg.Finished = true;

                if (progressReport != null)
                    progressReport.RaiseProgressChanged(arg);


            }
            // The state was invalidated at the start. IsSynchron recomputes it unless an error was
            // recorded during the loop and not invalidated afterwards.
            return IsSynchron;
        }

        #endregion
        #region DefragmentKeys
        /// <summary>
        /// Schaut nach freien Bereichen in den Gebietsnummern in der Basisstruktur und rckt diese etwas zusammen.
        /// </summary>
        public void DefragmentKeys()
        {
            // Moves each lower key down to the lowest free key under its district, where that free
            // key compares lower than the current key.
            CheckDeleted();

            SetSynchronizationInvalid();



            AggregationTrace.TraceInformation("HierarchicalKeyBinding.DefragmentKeys");

            // Only an EM lower layer can hand out free hierarchical keys. Otherwise nothing
            // happens.
            var ast = AggregationStructure.BaseLayer as EMAggregationStructureComponent;
            if (ast == null)
                return;

            Suspend();

            SuspendUndo(BaseStructure);

            bool bSuccess = true;
            try
            {
                // Works on an array snapshot, because renaming changes the element collection
                // during the loop.
                foreach (var lel in AggregationStructure.BaseLayer.Elements.Cast<ILayerElement>().ToArray())
                {
                    var w = AggregationStructure.Reference.BelongsTo(lel.Key);
                    if (w.Cast<object>().Count() == 1 &&
                        !(lel.Key is DBNull))
                    {
                        var belonger = w.Cast<object>().First();

                        // Example: an element of district "12" has key "12007" and the next free
                        // key is "12003". "12007" compares greater, so it is renamed to "12003";
                        // an element already at the lowest free key stays.
                        var b = ast.GetNextFreeHierarchicalKey(belonger, BaseKeyLen - KeyLen);
                        if (b != null)
                        {
                            // Failed renames only clear bSuccess and are traced after the loop.
                            // They do not throw.
                            if (LTGeneralKeyComparer.Instance.Compare(lel.Key, b) > 0)
                            {
                                bSuccess &= ast.DistrictPropertyStore.ChangeDistrictKey(lel.Key, b);
                            }
                        }
                    }
                }
            }
            finally
            {
                ResumeUndo(BaseStructure);
                Resume();
            }

            if (!bSuccess)
            {
                AggregationTrace.TraceInformation("HierarchicalKeyBinding.DefragmentKeys: Nicht alle Gebietsnummern konnten defragmentiert werden.");
            }
        }
        #endregion
        #region Statische Methoden
        /// <summary>
        /// Synchronisiert zwei aggregierende Kartenstrukturen auf Basis der internen Schlssel unter den Aggregationseinheiten.
        /// </summary>
        /// <param name="ast">Lsst sich durch Boundingelemente der beiden Kartenstrukturen ermitteln.</param>
        [Obsolete("Es wird dringend die Version mir Angabe des Dokuments empfohlen")]
        public static void RunIntegrityCheck(IntegrityOptions io, ErrorResolutionModes erm, AggregationStructureComponent ast)
        {
            // Passes no document, so the wrapper has no undo manager and no progress target.
            RunIntegrityCheck(io, erm, ast, null);
        }
        /// <summary>
        /// Synchronisiert zwei aggregierende Kartenstrukturen auf Basis der internen Schlssel unter den Aggregationseinheiten.
        /// </summary>
        /// <param name="ast">Lsst sich durch Boundingelemente der beiden Kartenstrukturen ermitteln.</param>
        public static void RunIntegrityCheck(IntegrityOptions io, ErrorResolutionModes erm, AggregationStructureComponent ast, EMDocument doc)
        {
            // The wrapper is never bound and uses the parameterless defaults. The document is only
            // needed for undo and the action wrapper.
            var helper = new _IntegrityCheckWrapper(ast);
            helper.Document = doc;
            helper.RunIntegrityCheck(io, erm);
        }
        /// <summary>
        /// Schaut nach freien Bereichen in den Gebietsnummern der Basisstruktur und rckt diese etwas zusammen.
        /// </summary>
        /// <param name="ast"></param>
        public static void DefragmentKeys(AggregationStructureComponent ast)
        {
            // The wrapper gets no document, so the undo entries in SuspendUndo are not created
            // here.
            var helper = new _IntegrityCheckWrapper(ast);
            helper.DefragmentKeys();
        }
        #endregion
        #region Load and Save

        /// <summary>
        /// Lesen aus XML-Datenbank
        /// </summary>
        /// <param name="reader">XmlReader zum Laden der Bindung</param>
        public override void ReadXml(XmlReader reader)
        {
            // After loading, the synchronization state is unknown until the next IsSynchron read.
            var kweit = new LTXmlReaderHelper(reader);
            kweit.ReadElements(base.ReadXml);
            SetSynchronizationInvalid();
        }
        /// <summary>
        /// Schreibt in XML-Datenbank
        /// </summary>
        /// <param name="writer">XmlWriter zum Schreiben der Bindung</param>
        public override void WriteXml(XmlWriter writer)
        {
            // BindTo is refreshed from the current base layer before saving, so the stored lower
            // structure name matches it. The cast throws if the base layer is not an
            // AggregationStructureComponent.
            var kweit = new LTXmlWriterHelper(writer);

            // Basisklasse mueffte _immer_ automatisch gespeichert werden - auch wenn auf 'to' nicht zugegriffen
            // werden kann.
            // Bei Problemen hier Code bei AggregationStructureBinding ueberpruefen, wo die Fallbacks
            // fuer 'to' ermittelt werden.
            this.BindTo = ((AggregationStructureComponent)this.AggregationStructure.BaseLayer).Name;

            kweit.WriteBaseClass(base.WriteXml);

        }
        #endregion
        #region Statische Helferkollektion
        static IEnumerable<HierarchicalKeyBinding> GetHierarchicalKeyBindings(EMDocument doc)
        {
            // Returns every binding of this type registered in the document's data binding
            // manager, including deleted ones; callers filter on Deleted where needed.
            return doc.DataBindingManager.FindByType<HierarchicalKeyBinding>(false);
        }
        /// <summary>
        /// Die Schluesselsynchronisationsbindung die zur Struktur gehoert.
        /// </summary>
        /// <param name="ast"></param>
        /// <returns></returns>
        public static HierarchicalKeyBinding Find(EMDocument doc, AggregationStructureComponent ast)
        {
            // The binding is registered from the upper structure to its base layer. A base layer
            // that is not a component has no such binding.
            var coast = ast.BaseLayer as AggregationStructureComponent;
            if (coast == null)
                return null;

            var bindings = doc.DataBindingManager.FindFromTo(ast.Name, coast.Name, typeof(HierarchicalKeyBinding));

            foreach (HierarchicalKeyBinding binding in bindings)
                if (!binding.Deleted)
                    return binding;
            return null;
        }
        public static bool ConnectedWithHierarchicalKeyBindings(EMDocument doc, IGeographicStructure gs1, IGeographicStructure gs2)
        {
            // Looks for a binding in both directions, because the two structures may be given in
            // either order.
            ILTComponent cmp1 = gs1 as ILTComponent;
            ILTComponent cmp2 = gs2 as ILTComponent;
            if (cmp1 == null || cmp2 == null)
                return false;

            foreach (IDataBinding db in doc.DataBindingManager.FindFromTo(cmp1.Name, cmp2.Name, typeof(HierarchicalKeyBinding)))
            {
                if (!db.Deleted)
                    return true;
            }
            foreach (IDataBinding db in doc.DataBindingManager.FindFromTo(cmp2.Name, cmp1.Name, typeof(HierarchicalKeyBinding)))
            {
                if (!db.Deleted)
                    return true;
            }


            return false;
        }
        /// <summary>
        /// Hebt alle hierarchischen Schluesselbindungen des Dokuments auf.
        /// </summary>
        /// <param name="doc"></param>
        public static void SuspendHierarchicalKeyChecks(EMDocument doc)
        {
            AggregationTrace.TraceInformation("SuspendHierarchicalKeyChecks");

            // Unbinding removes all event handlers, so key and reference changes are no longer
            // propagated until ResumeHierarchicalKeyChecks.
            foreach (HierarchicalKeyBinding bi in GetHierarchicalKeyBindings(doc))
            {
                bi.UnBind();
            }
        }
        /// <summary>
        /// Integritaetsueberprueufung durchfuehren (Flag RunIntegrityCheck), Zuordnungsstrukturen auf Basis der Schluessel justieren, Installieren.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="bUpdate"></param>
        /// <param name="erm"></param>
        /// <returns>true falls Datenabgleich erfolgreich</returns>
        public static bool ResumeHierarchicalKeyChecks(EMDocument doc, bool bUpdate, ErrorResolutionModes erm)
        {
            AggregationTrace.TraceInformation("ResumeHierarchicalKeyChecks");
            // Starts with all bindings. Each one handled in the update pass is removed, and the
            // rest are bound without a check below.
            var misses = new List<HierarchicalKeyBinding>(GetHierarchicalKeyBindings(doc));
            bool bSuccess = true;

            if (bUpdate)
            {
                // Structures come in the reverse of the order GetInDependencyOrder returns, with
                // deleted ones excluded.
                var ordered = StructuralTree.KeineGeloeschten(new List<AggregationStructure>(StructuralTree.GetInDependencyOrder(doc.AggregationStructureManager.Strukturen)));
                ordered.Reverse();

                foreach (var ast in ordered)
                {
                    // Iterating backwards allows RemoveAt inside the loop without skipping
                    // entries.
                    for (int n = misses.Count - 1; n >= 0; n--)
                    {
                        if (misses[n].AggregationStructure == ast)
                        {
                            // Keys are adjusted to the references first, and then the binding is
                            // bound again through the public Bind.
                            bSuccess &= misses[n].RunIntegrityCheck(IntegrityOptions.SyncReferenceToKey, erm);

                            // Erneut binden und aus der Liste der zu behandelnden Elemente nehmen.
                            misses[n].Bind();
                            misses.RemoveAt(n);
                        }
                    }
                }

                TraceHelper.Assert(misses.Count == 0, false);
            }

            // Without bUpdate, or for bindings whose structure was not reached, binding happens
            // without scheduling the deferred check.
            foreach (HierarchicalKeyBinding bi in misses)
            {
                bi.Bind(false);
            }
            return bSuccess;
        }
        /// <summary>
        /// Reading IsSynchron can recompute the state and raise SynchronizationFailureOccured on a
        /// binding.
        /// </summary>
        public static bool CheckAllBindingsSynchron(EMDocument doc)
        {
            foreach (var bi in GetHierarchicalKeyBindings(doc))
            {
                if (!bi.Deleted)
                {
                    if (!bi.IsSynchron)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the first non-deleted binding whose IsSynchron is false, in the order the
        /// manager returns them.
        /// </summary>
        public static HierarchicalKeyBinding GetFirstNonSynchronBinding(EMDocument doc)
        {
            foreach (var bi in GetHierarchicalKeyBindings(doc))
            {
                if (!bi.Deleted)
                {
                    if (!bi.IsSynchron)
                        return bi;
                }
            }
            return null;
        }

        public static void SuspendUndoHierarchicalKeyChecks(EMDocument doc, string actionID)
        {
            // Nested calls per document only raise the counter. Only the outermost call adds an
            // undo entry.
            if (s_suspendedUndoHierarchicalKeyChecks.ContainsKey(doc))
            {
                s_suspendedUndoHierarchicalKeyChecks[doc]++;
                return;
            }

            AggregationTrace.TraceInformation("SuspendUndoHierarchicalKeyChecks");

            // The entry receives suspending (unbind all) and resuming without key update as
            // callbacks.
            GeneralAutoSyncUndo undo = new GeneralAutoSyncUndo(AutoSyncUndo.Mode.AvoidSynchronisation, () =>
            {
                SuspendHierarchicalKeyChecks(doc);
            },
                () =>
                {
                    ResumeHierarchicalKeyChecks(doc, false, ErrorResolutionModes.ThrowException);
                },
                actionID);
            doc.UndoManager.AddUndo("Pausieren/Fortsetzen hierarchischer Gebietsnummernüberprüfung (Beginn)", undo);

            // The static dictionary holds the document until the matching outermost
            // ResumeUndoHierarchicalKeyChecks removes it.
            s_suspendedUndoHierarchicalKeyChecks[doc] = 1;
        }
        public static void ResumeUndoHierarchicalKeyChecks(EMDocument doc, string actionID)
        {
            // Inner resumes only lower the counter. A resume without a prior suspend for this
            // document throws.
            if (s_suspendedUndoHierarchicalKeyChecks.ContainsKey(doc))
            {
                s_suspendedUndoHierarchicalKeyChecks[doc]--;
                if (s_suspendedUndoHierarchicalKeyChecks[doc] >= 1)
                {
                    return;
                }
            }
            else
                throw new InvalidOperationException("Mehr ResumeUndoHierarchicalKeyChecks-Aufrufe als SuspendUndoHierarchicalKeyChecks");

            AggregationTrace.TraceInformation("ResumeUndoHierarchicalKeyChecks");


            // In the closing entry the resume callback runs with bUpdate true, so keys are
            // corrected when the bindings are bound again.
            GeneralAutoSyncUndo undo = new GeneralAutoSyncUndo(AutoSyncUndo.Mode.SynchonisationNeeded, () =>
            {
                SuspendHierarchicalKeyChecks(doc);
            },
                () =>
                {
                    ResumeHierarchicalKeyChecks(doc, true, ErrorResolutionModes.ThrowException);
                },
                actionID);
            doc.UndoManager.AddUndo("Pausieren/Fortsetzen hierarchischer Gebietsnummernüberprüfung (Ende)", undo);

            // The counter entry is removed, so the next SuspendUndoHierarchicalKeyChecks for this
            // document starts a new outermost section.
            s_suspendedUndoHierarchicalKeyChecks.Remove(doc);
        }
        /// <summary>
        /// Per-document nesting depth of SuspendUndoHierarchicalKeyChecks, shared by all instances.
        /// </summary>
        static Dictionary<EMDocument, int> s_suspendedUndoHierarchicalKeyChecks = new Dictionary<EMDocument, int>();
        #endregion
    }
}
