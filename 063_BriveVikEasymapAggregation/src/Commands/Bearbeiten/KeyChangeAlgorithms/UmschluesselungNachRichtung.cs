/*
 * Re-keying scheme that gives a structure's elements new keys in geographic order.
 * UmschluesselungErzeugen sorts the elements by representative point using Compare for the chosen
 * Direction, drops DBNull keys, and pairs each remaining old key with the next value from
 * KeySequence, stored as a string. StartGetKeys must run before GetNewKey, which only looks up
 * that table. DefKeySequence produces successive keys from StartValue by incrementing letters and
 * digits with carry, like an odometer. GetPropertyPages exposes Direction and KeySequence on a
 * single property-grid page, which subclasses can extend through AddHint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Providers;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;

using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Comparison;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms
{
    [DefaultResourceClass("BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms.KeyChangeAlgorithms_Resources")]
    public partial class UmschluesselungNachRichtung
        : IUmschluesselungSchema, IComparer<ILayerElement>, IUmschluesselungSchemaPropertyPages, IIconProvider
    {
        /// <summary>
        /// Structure whose elements are renumbered.
        /// </summary>
        protected Components.EMAggregationStructureComponent m_ast;
        /// <summary>
        /// Old-to-new key table, compared with LTGeneralKeyComparer. It is null until
        /// UmschluesselungErzeugen has run.
        /// </summary>
        protected Dictionary<object, object> m_umschluesselung;

        public UmschluesselungNachRichtung(Components.EMAggregationStructureComponent ast)
        {
            // Defaults: north-to-south order, numbering from "1".
            Direction = Directions.DirNordNachSued;
        	KeySequence = new DefKeySequence();

            m_ast = ast;
        }

        static UmschluesselungNachRichtung()
        {
            // Registers the type so its attributed properties appear in the property grid.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(UmschluesselungNachRichtung));
        }

        [CategoryRes("Gebietsnummerierung")]
        [LTPropertyRes("Richtung")]
        [System.ComponentModel.TypeConverter(typeof (DirectionsTypeConverter))]
        public Directions Direction { get; set; }

        public enum Directions
        {
            DirNordNachSued, DirWestNachOst, DirSuedNachNord, DirOstNachWest
        }

		[LtNestedObject]
		public IKeySequence KeySequence { get; set; }

        /// <summary>
        /// OrderBy is stable, so elements that compare equal keep their element order. DBNull keys
        /// are removed after sorting and therefore use up no number.
        /// </summary>
        private IEnumerable<object> KeysSorted
        {
            get
            {
	            return m_ast.Elements.Cast<ILayerElement>()
		            .OrderBy(lel => lel, this)
		            .Select(lel => (object)lel.Key)
		            .Where(k => !(k is DBNull));
            }
        }
        
        private object Format(object obj)
        {
            // null and DBNull pass through unchanged; any other value becomes its string form, so
            // new keys are strings such as "12".
            if (obj == null || obj is DBNull) return obj;
            return obj.ToString();
        }

        protected virtual void UmschluesselungErzeugen()
        {
            if (KeySequence == null)
            {
                throw new InvalidOperationException();
            }

            m_umschluesselung
                = new Dictionary<object, object>(LTGeneralKeyComparer.Instance);

            // After a reset, the first MoveNext yields StartValue.
            KeySequence.Reset();
		
            foreach (object ok in KeysSorted)
            {
                // DefKeySequence never runs out; only other IKeySequence implementations can end
                // here.
                if (!KeySequence.MoveNext())
                {
                    throw new Exception(KeyChangeAlgorithms_Resources.ErrKeineNummernMehrDa);
                }

				object nk = KeySequence.Current;
                
                // Indexer assignment: an old key that occurs twice keeps the later number,
                // although both occurrences advance the sequence.
                m_umschluesselung[ok] = Format(nk);
            }
        }

        public void StartGetKeys()
        {
            UmschluesselungErzeugen();
            // Leaves the sequence back in its start state once the table is built.
            KeySequence.Reset();
        }

        public object GetNewKey(object oldKey)
        {
            // DBNull keys are never entered in the table and map to DBNull.
            if (oldKey is DBNull)
            {
                return DBNull.Value;
            }
	        
            // Requires StartGetKeys first. A key missing from the table makes the Dictionary
            // indexer throw KeyNotFoundException.
            object nk = m_umschluesselung[oldKey];
            
            return nk;
        }

        public void EndGetKeys()
        {
        }

        #region IKeyChangeAlgorithm Member

        public string Description
        {
            get { return KeyChangeAlgorithms_Resources.NummernSortiertNachGeografischerLageVergeben; }
        }

        public virtual bool Usable
        {
            // Only for structures without hierarchical key dependencies;
            // UmschluesselungNachRichtungHierarch covers that case.
            get { return !m_ast.HasHierarchicalKeyDependencies; }
        }

        #endregion

        #region IComparer<ILayerElement> Member

        /// <summary>
        /// North-to-south sorts by descending Y. For Y values 5 and 3, -(5.CompareTo(3)) gives -1,
        /// so the element at Y=5 comes first. West-to-east sorts by ascending X, and the two other
        /// directions reverse these orders.
        /// </summary>
        public int Compare(ILayerElement x, ILayerElement y)
        {
            PointF xrp = x.RepresentativePoint;
            PointF yrp = y.RepresentativePoint;

            if (Direction == Directions.DirNordNachSued)
            {
                return -xrp.Y.CompareTo(yrp.Y);
            }
            if (Direction == Directions.DirWestNachOst)
            {
                return xrp.X.CompareTo(yrp.X);
            }
            if (Direction == Directions.DirSuedNachNord)
            {
                return xrp.Y.CompareTo(yrp.Y);
            }
            if (Direction == Directions.DirOstNachWest)
            {
                return -xrp.X.CompareTo(yrp.X);
            }
            // Reached only for a Direction value outside the four named members.
            throw new InvalidOperationException();
        }

        #endregion

        /// <summary>
        /// Hook for adding controls to the property page; it is empty here.
        /// </summary>
        protected virtual void AddHint(PageProperties pd)
        {
        }

        /// <summary>
        /// Iterator: the page is created only when the result is enumerated.
        /// </summary>
        public IEnumerable<WizardPage> GetPropertyPages(CommandDistrikteUmschluesseln cmd)
        {
            PageProperties pd = new PageProperties();
            pd.SelectedObject = this;
            pd.Caption = KeyChangeAlgorithms_Resources.VergibtNeueGebietsnummernNachGeografischerLage;
            pd.Description = KeyChangeAlgorithms_Resources.DescNummernNachGeogLage;
            AddHint(pd);
            yield return pd;
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            return KeyChangeAlgorithms_Resources.UmschluesselungGeogrNachRichtung_3232.FromGDI().GetLargerIcon(args.Size, WinformsFactory.Default);
        }

        /// <summary>
        /// Pairs the four directions with localized display texts by position, so both arrays must
        /// keep the same order.
        /// </summary>
        public class DirectionsTypeConverter : KlartextTypeConverter
        {
            public DirectionsTypeConverter()
                : base(
                    new object[]
                    {
                        Directions.DirNordNachSued, Directions.DirWestNachOst,
                        Directions.DirSuedNachNord, Directions.DirOstNachWest
                    },
                    new string[]
                    {
                        KeyChangeAlgorithms_Resources.Directions_DirNordNachSued,
                        KeyChangeAlgorithms_Resources.Directions_DirWestNachOst,
                        KeyChangeAlgorithms_Resources.Directions_DirSuedNachNord,
                        KeyChangeAlgorithms_Resources.Directions_DirOstNachWest
                    })
            {
            }
        }

        [DefaultResourceClass("BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms.KeyChangeAlgorithms_Resources")]
        public class DefKeySequence : IKeySequence, IEnumerator
        {
            /// <summary>
            /// Matches one ASCII letter or digit; Inc leaves any other character in place and does
            /// not increment it.
            /// </summary>
            static Regex rex = new Regex("[a-zA-Z0-9]");

            static DefKeySequence()
            {
				LtPropertySpecTypeDescriptionProvider.Register(typeof(DefKeySequence));
            }

            public DefKeySequence()
            {
            }
            
            [CategoryRes("Gebietsnummerierung")]
            [LTPropertyRes("ErsteNeueNummer", Order = 1)]
            public string StartValue
            {
	            get { return m_startValue; }
	            set { m_startValue = value; }
            }
            private string m_startValue = s_defStartValue;
            private bool ShowInformationalSchluessellaenge
            {
            	// The length is shown in the grid only after a positive value has been set.
            	get { return m_nInformationalSchluessellaenge > 0; }
            }
            [CategoryRes("Gebietsnummerierung")]
            [LTPropertyRes("ErforderlicheNummernlaenge", Order = 2, Condition = "ShowInformationalSchluessellaenge")]
            public int InformationalSchluessellaenge
            {
            	get { return m_nInformationalSchluessellaenge; }
            }

            /// <summary>
            /// -1 keeps the length hidden until SetInformationalSchluessellaenge supplies a value.
            /// </summary>
            private int m_nInformationalSchluessellaenge = -1;

            public void SetInformationalSchluessellaenge(int value)
            {
            	m_nInformationalSchluessellaenge = value;
            }
			
            #region IKeySequence Member

            public void Reset()
            {
                // null makes the next MoveNext return StartValue.
                m_current = null;
            }

            public object Current
            {
                get { return m_current; }
            }

            static string s_defStartValue = "1";
            private string m_current;

            /// <summary>
            /// Chooses the character that is prepended on a carry out of the first position: '1'
            /// for digits, 'a' for lowercase letters, 'A' otherwise.
            /// </summary>
            private char GetFirst(char c)
            {
                if (c >= '0' && c <= '9')
                {
                    return '1';
                }
                
                if (c >= 'a' && c <= 'z')
                {
                    return 'a';
                }
                
                return 'A';
            }

            /// <summary>
            /// '9', 'z' and 'Z' wrap to '0', 'a' and 'A' and signal a carry; any other letter or
            /// digit just advances, so 'a' becomes 'b' with no carry.
            /// </summary>
            private char Inc(char c, out bool uebertrag)
            {
                uebertrag = true;

                if (c == '9')
                {
                    return '0';
                }
                if (c == 'z')
                {
                    return 'a';
                }
                if (c == 'Z')
                {
                    return 'A';
                }
                uebertrag = false;
                return ++c;
            }

            /// <summary>
            /// Increments from the right, moving left only while there is a carry. Examples: "A9"
            /// becomes "B0"; "99" becomes "00" and then "100" via GetFirst; "zz" becomes "aaa";
            /// "1-9" becomes "2-0". A string with no letters or digits, such as "--", gets a '1'
            /// prepended.
            /// </summary>
            private string Inc(string s)
            {
                // An empty key restarts at the default "1".
                if (s.Length == 0)
                {
                    return s_defStartValue;
                }
                char lc = '0';
                bool uebertrag = true;
                for (int i = s.Length - 1; (i >= 0); i--)
                {
                    // Gültiges Zeichen wahrscheinlich
                    char c = s[i];

                    if (rex.IsMatch(c.ToString()))
                    {
                        lc = Inc(c, out uebertrag);
                        // Rebuilds the string with the character at index i replaced.
                        s = string.Format("{0}{1}{2}", s.Substring(0, i), lc, i + 1 < s.Length ? s.Substring(i + 1) : string.Empty);
                        if (!uebertrag)
                        {
                            return s;
                        }
                    }
                }
                if (uebertrag) // i war 0 und es war ein Überlauf nach vorn zu verzeichnen
                {
                    s = $"{GetFirst(lc)}{s}";
                }

                return s;
            }

            public bool MoveNext()
            {
                // The first call yields StartValue and later calls increment it. The return value
                // is always true, so this sequence never ends.
                m_current = m_current == null ? StartValue : Inc(m_current);
                return true;
            }

            #endregion
        }
    }
}
