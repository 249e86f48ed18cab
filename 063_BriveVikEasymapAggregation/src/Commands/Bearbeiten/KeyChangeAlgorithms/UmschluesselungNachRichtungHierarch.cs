/*
 * Hierarchical variant that numbers elements separately within each element of the parent
 * structure m_astDep, restarting KeySequence for every parent. Children of a parent are sorted
 * with the inherited geographic Compare. Each sequence value is handed to the structure's
 * GetFreeHierarchicalKey together with the parent key and the difference in key length, which
 * returns the final key. The scheme is usable only with a parent structure and hierarchical key
 * dependencies. AddHint adds an information panel to the inherited property page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Maps.Providers;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Controls.Textfields;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Common.Comparison;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms
{
    public class UmschluesselungNachRichtungHierarch : UmschluesselungNachRichtung
    {
	    /// <summary>
	    /// Structure whose elements act as parents.
	    /// </summary>
	    private Components.EMAggregationStructureComponent m_astDep;

        static UmschluesselungNachRichtungHierarch()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(UmschluesselungNachRichtungHierarch));
        }

        public UmschluesselungNachRichtungHierarch(
            Components.EMAggregationStructureComponent ast, Components.EMAggregationStructureComponent astDep)
            : base(ast)
        {
        	m_astDep = astDep;
        }

        public override bool Usable
        {
            get { return m_astDep != null && m_ast.HasHierarchicalKeyDependencies; }
        }

        private IEnumerable<object> GetContainedKeySorted(object keyUpper)
        {
		    // Keys of the elements contained in the given parent, mapped to this structure's
		    // elements, sorted geographically, with DBNull keys dropped.
		    var refs = m_astDep.DualReference.ContainedSegments(keyUpper).Cast<object>();

		    var lels =
			    from lelKey in refs
			    select m_ast.Elements[lelKey];

		    return lels
			    .OrderBy(lel => lel, this)
			    .Select(lel => (object)lel.Key)
			    .Where(k => !(k is DBNull));
        }

        protected override void UmschluesselungErzeugen()
        {
            m_umschluesselung = new Dictionary<object, object>(LTGeneralKeyComparer.Instance);

            // Number of key characters this level adds to its parent's key; for lengths 5 and 3
            // this is 2.
            int deltaKeyLen = m_ast.InformationalHierarchicalKeyLen - m_astDep.InformationalHierarchicalKeyLen;
		    foreach (ILayerElement le in m_astDep.Elements)
		    {
			    // Numbering restarts for each parent, so the first child of every parent gets
			    // StartValue.
			    KeySequence.Reset();
			    foreach (object newKey1 in GetContainedKeySorted(le.Key))
			    {
			    	if (!KeySequence.MoveNext())
			    	{
			    		throw new Exception(KeyChangeAlgorithms_Resources.ErrKeineNummernMehrDa);
		            }
				    
				    var newKeyIncremented = KeySequence.Current;
				    // The raw sequence value, not formatted as in the base class, is turned into
				    // the final key by the structure.
				    object newKey = m_ast.GetFreeHierarchicalKey(newKeyIncremented, le.Key, deltaKeyLen);
				    // An element listed under two parents keeps the key assigned under the later
				    // parent.
				    m_umschluesselung[newKey1] = newKey;
			    }
		    }
        }
        
        protected override void AddHint(PageProperties pd)
        {
        	base.AddHint(pd);
        	// SendToBack puts the panel last in z-order, so WinForms docks it first and it takes
        	// the full bottom edge.
        	HintPanel hp = new HintPanel(KeyChangeAlgorithms_Resources.HinweisHierNummenrvergabe, MessageBoxIcon.Information);
        	hp.Dock = DockStyle.Bottom;
        	pd.Controls.Add(hp);
        	hp.SendToBack();
        }
    }
}
