/*
 * Two borderless pop-up forms let the user edit lock flags with check boxes. The LockStates setter
 * loads the boxes while m_bInitializing is set, so the CheckedChanged handlers ignore those
 * code-driven changes. Any later user toggle hides the form, and so do Escape and a click outside
 * the client area. In SetDistrictLockMode, cbAllowAll sums up the three flags: checked when all
 * are set, unchecked when none are, and indeterminate when they are mixed. Checking or unchecking
 * it copies its state to all three boxes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.UI.GridColumnHandlers
{
   public partial class SetDistrictLockMode : System.Windows.Forms.Form
   {
      /// <summary>
      /// True only while this class writes the check boxes itself; it keeps the handlers from
      /// treating those writes as user choices that close the form.
      /// </summary>
      bool m_bInitializing;

      public SetDistrictLockMode()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Sperrmodus
      /// </summary>
      public DistrictLockStates LockStates
      {
         get
         {
            // Starts from NewAllowAll and overwrites the three flags from the boxes; cbAllowAll is
            // never read here, because its state is only derived from the other three.
            DistrictLockStates dls=DistrictLockStates.NewAllowAll();
            dls.PreventGrowing = this.cbPreventAdd.Checked;
            dls.PreventShrinking = this.cbPreventRemove.Checked;
            dls.PreventDelete = this.cbPreventDelete.Checked;
            return dls;
         }
         set
         {
            m_bInitializing = true;
            this.cbPreventAdd.Checked = value.PreventGrowing;
            this.cbPreventRemove.Checked = value.PreventShrinking;
            this.cbPreventDelete.Checked = value.PreventDelete;
            // Example: growing prevented, shrinking and delete allowed gives the mixed case, so
            // cbAllowAll becomes Indeterminate.
            if (cbPreventAdd.Checked && cbPreventRemove.Checked && cbPreventDelete.Checked)
            {
               //alle gesetzt
               this.cbAllowAll.Checked = true;
            }
            else if (!cbPreventAdd.Checked && !cbPreventRemove.Checked && !cbPreventDelete.Checked)
            {
               //alle frei
               this.cbAllowAll.Checked=false;
            }
            else
            {
               //uneindeutig
               this.cbAllowAll.CheckState=CheckState.Indeterminate;
            }
            // Cleared so that the user's next click on any box closes the pop-up.
            m_bInitializing = false;
         }
      }

      private void cbAllowAll_CheckedChanged(object sender, EventArgs e)
      {
         if (m_bInitializing)
         {
            return;
         }

         // A mixed state has no single value to copy to the three boxes, so nothing changes and
         // the form stays open.
         if (this.cbAllowAll.CheckState==CheckState.Indeterminate)
         {
            return;
         }

         // Without the guard, each of the three writes would run its own handler and call Hide;
         // instead the form is hidden once, after all three are set.
         m_bInitializing = true;
         this.cbPreventAdd.Checked=this.cbAllowAll.Checked;
         this.cbPreventRemove.Checked=this.cbAllowAll.Checked;
         this.cbPreventDelete.Checked = this.cbAllowAll.Checked;

         m_bInitializing = false;

         //close
         this.Hide();
      }

      private void cbPreventAdd_CheckedChanged(object sender, EventArgs e)
      {
         if (m_bInitializing)
         {
            return;
         }
         //close
         this.Hide();
      }

      private void cbPreventRemove_CheckedChanged(object sender, EventArgs e)
      {
         if (m_bInitializing)
         {
            return;
         }
         //close
         this.Hide();
      }

      private void cbPreventDelete_CheckedChanged(object sender, System.EventArgs e)
      {
         if (m_bInitializing)
         {
            return;
         }
         //close
         this.Hide();
      }

      /// <summary>
      /// Escape only hides the form; any boxes the user has already toggled keep their new state.
      /// </summary>
      private void SetDistrictLockMode_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Escape)
         {
            //close
            this.Hide();
         }
      }

      private void SetDistrictLockMode_MouseClick(object sender, MouseEventArgs e)
      {
         // e.X and e.Y are client coordinates, so they are tested against the client rectangle.
         if (!this.ClientRectangle.Contains(e.X,e.Y))
         {
            //close
            this.Hide();
         }
      }
   }

   public partial class SetReferenceLockMode : System.Windows.Forms.Form
   {
      bool m_bInitializing;

      public SetReferenceLockMode()
      {
         InitializeComponent();
      }

      public ReferenceLockStates LockStates
      {
         get 
         {
            // The single box maps to the state: checked gives NewLocked and unchecked gives
            // NewUnlocked.
            if (!this.cbPreventAdd.Checked)
            {
               return ReferenceLockStates.NewUnlocked();
            }
            return ReferenceLockStates.NewLocked();
         }
         set
         {
            // Set so that loading the value does not trigger cbPreventAdd_CheckedChanged and hide
            // the form.
            m_bInitializing = true;
            if (value.Locked)
            {
               this.cbPreventAdd.Checked = true;
            }
            else
            {
               this.cbPreventAdd.Checked = false;
            }
            m_bInitializing = false;
         }
      }

      private void cbPreventAdd_CheckedChanged(object sender, EventArgs e)
      {
         if (m_bInitializing)
         {
            return;
         }
         //close
         this.Hide();
      }

      /// <summary>
      /// Despite its name, this handler is wired to this form's own KeyDown in its
      /// InitializeComponent.
      /// </summary>
      private void SetDistrictLockMode_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Escape)
         {
            //close
            this.Hide();
         }
      }

      private void SetDistrictLockMode_MouseClick(object sender, MouseEventArgs e)
      {
         if (!this.ClientRectangle.Contains(e.X, e.Y))
         {
            //close
            this.Hide();
         }
      }
   }

}
