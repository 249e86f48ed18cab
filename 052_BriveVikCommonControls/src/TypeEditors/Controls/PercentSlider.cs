/*
 * Keeps a float Value within ValueMinimum..ValueMaximum and shows it as a whole number between
 * DisplayMinimum and DisplayMaximum, both in a numeric field and in a horizontal scrollbar.
 * Setting Value clamps it, converts it to the display scale and writes it into both controls. Two
 * counters suppress the change events those controls raise in return. When the user moves either
 * control, its handler converts the number back and sets Value, so every edit passes through one
 * setter and raises ValueChanged. ValueFinallySelected fires separately, after a scrollbar move or
 * when the numeric field commits by losing focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Textfields;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
    /// <summary>
    /// A "trackbar" that shows a numeric value between DisplayMinimum and DisplayMaximum
    /// in a numeric field and a scrollbar.
    /// </summary>
    [ToolboxItem(false)]
    public class PercentSlider : UserControl {

        /// <summary>
        /// Size after InitializeComponent has applied the resources. GetPreferredSize reports this
        /// size as fixed.
        /// </summary>
        Size _designSize;
        /// <summary>
        /// Nonzero while the Value setter is writing into the child controls. The final-selection
        /// checks require it to be zero.
        /// </summary>
        int _settingValue;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private NumericUpDownCommit numericUpDown1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.Panel panelFill;



        public PercentSlider() {
            InitializeComponent();
            _designSize = this.Size;

            this.DisplayMinimum=0;
            // Replaces the scrollbar Maximum of 255 set in InitializeComponent, giving both
            // controls the range 0..100.
            this.DisplayMaximum=100;

            // With LargeChange 1 the scrollbar's highest reachable value equals its Maximum, so
            // the user can drag all the way to DisplayMaximum.
            BriveVik.Common.Logging.TraceHelper.Assert(this.hScrollBar1.LargeChange==1,"LargeChange muss 1 sein.",false);
            }

        public override Size GetPreferredSize(Size proposedSize) {
            return PreferredSizeCalculations.CalcPreferredSizeFixed(this, new Size(_designSize.Width, _designSize.Height), proposedSize );
            }

        public event System.EventHandler ValueChanged;

        [DefaultValue((float)0)]
        public float ValueMinimum{
            get; set; 
        }
        [DefaultValue((float)100)]
        public float ValueMaximum{
            get; set; 
        } = 100f;
        [DefaultValue((int)100)]
        public int DisplayMaximum{
            get {return (int)this.numericUpDown1.Maximum;}
            // Sets both controls' limits while m_nIgnoreEvents is raised. Any change the controls
            // make to their value to fit the new limits is therefore not written back into Value.
            set {m_nIgnoreEvents++; this.numericUpDown1.Maximum = value; this.hScrollBar1.Maximum = value; m_nIgnoreEvents--; }
        }

        [DefaultValue((int)0 )]
        public int DisplayMinimum{
            get {return (int)this.numericUpDown1.Minimum;}
            set {m_nIgnoreEvents++; this.numericUpDown1.Minimum = value; this.hScrollBar1.Minimum = value; m_nIgnoreEvents--; }
        }

        /// <summary>
        /// Starts at -1, outside the default 0..100 range, so the equality check never skips the
        /// first assignment of an in-range value.
        /// </summary>
        private float m_value = -1f;

        /// <summary>
        /// Maps a Value onto the display scale with MathEx.MapIntervalToInterval and rounds to the
        /// nearest integer, because both child controls hold whole numbers.
        /// </summary>
        private int ValueToDisplay(float f){
            int i = (int)System.Math.Round(MathEx.MapIntervalToInterval(f,this.ValueMinimum,this.ValueMaximum,this.DisplayMinimum,this.DisplayMaximum));
            return i;
            }
        private float DisplayToValue(int f){
            float ret = (float)MathEx.MapIntervalToInterval(f,this.DisplayMinimum,this.DisplayMaximum,this.ValueMinimum,this.ValueMaximum);
            return ret;
            }


        /// <summary>
        /// Gets or sets the assigned value.
        /// </summary>
        public float Value{
            get{
                return this.m_value;
                }
            set{
                // An equal value returns early: the controls are not touched and ValueChanged does
                // not fire.
                if(value==this.Value) return;

                // Ordering the bounds lets ValueMinimum exceed ValueMaximum. With 100 and 0 the
                // range is still 0..100, and 120 is clamped to 100 after the trace assertion.
                float min = System.Math.Min(this.ValueMinimum,this.ValueMaximum);
                float max = System.Math.Max(this.ValueMinimum,this.ValueMaximum);

                if(value<min){
                    TraceHelper.Assert("Der editierte Wert liegt außerhalb des erlaubten Bereichs und wird angepasst.",false);
                    value = min;
                    }
                if(value>max){
                    TraceHelper.Assert("Der editierte Wert liegt außerhalb des erlaubten Bereichs und wird angepasst.",false);
                    value=max;
                    }
                
                // Both counters stay raised while the controls are updated, so the controls'
                // change handlers return at once. The finally block restores the counters even if
                // an assignment throws.
                _settingValue++;
                m_nIgnoreEvents++;
                try{
                    this.m_value = value;
                    int dspVal = ValueToDisplay(this.m_value);
                    numericUpDown1.Value = (decimal)dspVal;
                    hScrollBar1.Value  = dspVal;
                    }
                 finally{
                    m_nIgnoreEvents--;
                    _settingValue--;
                    }
                
                // Raised after the counters are restored, when both controls already show the new
                // value.
                if(ValueChanged!=null) ValueChanged(this,EventArgs.Empty);
                }
            }

        /// <summary>
        /// Counts nested updates. While it is above zero, the child controls' change handlers
        /// ignore their events.
        /// </summary>
        int m_nIgnoreEvents;

        private void numericUpDown1_ValueChanged(object sender, EventArgs e) {
            if(m_nIgnoreEvents>0) return;
            // Holding the counter during the setter call stops the scrollbar update made inside
            // the setter from re-entering hScrollBar1_ValueChanged.
            m_nIgnoreEvents++;
            this.Value = DisplayToValue((int)numericUpDown1.Value);
            m_nIgnoreEvents--;
            }

        private void hScrollBar1_ValueChanged(object sender, EventArgs e) {
            if(m_nIgnoreEvents>0) return;
            m_nIgnoreEvents++;
            this.Value = DisplayToValue(hScrollBar1.Value);
            m_nIgnoreEvents--;

            // Reached only when the move did not come from the Value setter or from the numeric
            // field, so each such scrollbar move is reported as a final selection.
            if(this._settingValue==0 && this.m_nIgnoreEvents==0) {
                this.RaiseValueFinallySelected();        
                }
            }

        private void NumericUpDown1_CommitChange(object sender, NumericUpDownCommitChangeEventArgs e) {
            if(this._settingValue==0 && this.m_nIgnoreEvents==0) {
                // Only a commit caused by leaving the field counts as final. Other commit reasons
                // pass without raising the event.
                if(e.CommitReason==NumericUpDownCommitReasons.LeaveControl){
                    this.RaiseValueFinallySelected();        
                    }    
                }
            }

        public event System.EventHandler ValueFinallySelected;
        private void RaiseValueFinallySelected() {
            if(ValueFinallySelected!=null) ValueFinallySelected(this,EventArgs.Empty);
            }

        protected override void Dispose(bool disposing) {
            // components owns the tooltip. The child controls are disposed by the base class
            // through Controls.
            if(disposing && components!=null) {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PercentSlider));
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.numericUpDown1 = new NumericUpDownCommit();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelFill = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.panelRight.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // hScrollBar1
            // 
            resources.ApplyResources(this.hScrollBar1, "hScrollBar1");
            this.hScrollBar1.LargeChange = 1;
            this.hScrollBar1.Maximum = 255;
            this.hScrollBar1.Name = "hScrollBar1";
            this.toolTip1.SetToolTip(this.hScrollBar1, resources.GetString("hScrollBar1.ToolTip"));
            this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Name = "numericUpDown1";
            this.toolTip1.SetToolTip(this.numericUpDown1, resources.GetString("numericUpDown1.ToolTip"));
            this.numericUpDown1.CommitChange += new NumericUpDownCommitChangeEventHandler(this.NumericUpDown1_CommitChange);
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.numericUpDown1);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.hScrollBar1);
            resources.ApplyResources(this.panelFill, "panelFill");
            this.panelFill.Name = "panelFill";
            // 
            // PercentSlider
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.panelRight);
            this.Name = "PercentSlider";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panelFill.ResumeLayout(false);
            this.ResumeLayout(false);
            }


        }
    }
