/*
 * Lets the user edit a Klassifizierung through a class grid (EditKlassenList), a class-count
 * spinner and three radio buttons that pick how classes are built from the assigned data. Changing
 * the count or the mode runs RestoreVerteilung, which rebuilds or resizes the classes, updates the
 * grid and raises KlassifizierungChanged. Nothing is rebuilt until both Klassifizierung and Daten
 * are assigned. Assigning Daten regenerates with the current mode and then switches to the user
 * mode.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Classify
{
	/// <summary>
	/// UserControl to edit Klassifizierung instances in a fairly simple manner
	/// </summary>
	public class SimpleEditCtrl : UserControl
	{
		private Klassifizierung m_klassifizierung;
		private Klassifizierung m_savedKlassifizierung;
		private IEnumerable m_daten;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton btnUser;
		private System.Windows.Forms.RadioButton btnEqual;
		private System.Windows.Forms.RadioButton btnDistant;
		private System.Windows.Forms.Label lblCount;
		private System.Windows.Forms.NumericUpDown udCount;
		private System.Windows.Forms.Panel panel1;
		private EditKlassenList klassenliste;

		/// <summary>
		/// Delegate type for events.
		/// </summary>
		public delegate void KlassifizierungChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Called when Klassifizerung is changed by control.
		/// </summary>
		[Description("Klassifizierung has changed.")]
		public event KlassifizierungChangedEventHandler KlassifizierungChanged;
		
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public SimpleEditCtrl()
		{
			// This call is required by the designer.
			InitializeComponent();

			klassenliste.AllowedBrushTypes = Common.Graphics.BrushTypes.Solid;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Clearing the event on disposal drops the references the control holds to its
			// subscribers.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing)
				KlassifizierungChanged = null;
			base.Dispose( disposing );
		}

		/// <summary>
		/// Klassifizerung instance to edit.
		/// </summary>
		public Klassifizierung Klassifizierung
		{
			get
			{
				return m_klassifizierung;
			}
			set
			{
				m_klassifizierung = null;
				// Checking this button raises CheckedChanged; with no instance assigned yet,
				// RestoreVerteilung returns early and leaves the new instance untouched.
				btnUser.Checked = true;
				m_klassifizierung = value;
				// The clone is taken before the grid binds the instance.
				m_savedKlassifizierung = (m_klassifizierung == null) ? null : ((Klassifizierung)m_klassifizierung.Clone());
				klassenliste.Klassifizierung = m_klassifizierung;
				klassenliste.UpdateKlassen();
				// Setting Value raises ValueChanged when it differs, so RestoreVerteilung runs in
				// user mode with the same count. A Count outside MinKlassen..MaxKlassen makes
				// NumericUpDown throw.
				if (value != null)
					udCount.Value = m_klassifizierung.Count;
			}
		}

		/// <summary>
		/// Data to determine data range from ('Daten') and compute class distributions from.
		/// </summary>
		public IEnumerable Daten
		{
			get
			{
				return m_daten;
			}
			set
			{
				m_daten = value;
				klassenliste.Daten = value;
				// Regenerates with the mode still selected. If that mode was not user, setting
				// btnUser at the end raises CheckedChanged, and the extra RestoreVerteilung calls
				// in user mode keep the count just produced.
				RestoreVerteilung();
				klassenliste.UpdateKlassen();
				btnUser.Checked = true;
			}
		}

		/// <summary>
		/// Minimum selectable number of classes.
		/// </summary>
		[Description("Minimum selectable class count."), DefaultValue(1)]
		public decimal MinKlassen
		{
			get
			{
				return udCount.Minimum;
			}
			set
			{
				// Minimum must stay within 0..Maximum, or an Exception is thrown.
				if (value >= 0 && value <= udCount.Maximum)
					udCount.Minimum = value;
				else
					throw new Exception("Ungültiger Wert für MinKlassen");
			}
		}

		/// <summary>
		/// Maximum selectable number of classes.
		/// </summary>
		[Description("Maximum selectable class count."), DefaultValue(100)]
		public decimal MaxKlassen
		{
			get
			{
				return udCount.Maximum;
			}
			set
			{
				// Maximum must not fall below Minimum, or an Exception is thrown.
				if (value >= udCount.Minimum)
					udCount.Maximum = value;
				else
					throw new Exception("Ungültiger Wert für MaxKlassen");
			}
		}

		/// <summary>
		/// Show/Hide description column.
		/// </summary>
		[Description("Display description column."), DefaultValue(true)]
		public bool ShowBezeichnung
		{
			get
			{
				return klassenliste.ShowBezeichnung;
			}
			set
			{
				klassenliste.ShowBezeichnung = value;
			}
		}

		/// <summary>
		/// Show/Hide 'Rest Klasse' row.
		/// </summary>
		[Description("Display remaining ('RestKlasse') row."), DefaultValue(false)]
		public bool ShowRestKlasse
		{
			get
			{
				return klassenliste.ShowRestKlasse;
			}
			set
			{
				klassenliste.ShowRestKlasse = value;
			}
		}

		/// <summary>
		/// Show/Hide distribution column.
		/// </summary>
		[Description("Display distribution ('Verteilung') column."), DefaultValue(false)]
		public bool ShowVerteilung
		{
			get
			{
				return klassenliste.ShowVerteilung;
			}
			set
			{
				klassenliste.ShowVerteilung = value;
			}
		}
		
		/// <summary>
		/// Show/Hide cases column
		/// </summary>
		[Description("Display cases ('Belegung') column."), DefaultValue(true)]
		public bool ShowBelegung
		{
			get
			{
				// Any grid mode other than None reads as true. Writing true always selects
				// ValueOnly.
				return klassenliste.ShowBelegung != BriveVik.Classify.WinForms.UI.ShowBelegungModes.None;
			}
			set
			{
				klassenliste.ShowBelegung = value ? BriveVik.Classify.WinForms.UI.ShowBelegungModes.ValueOnly : BriveVik.Classify.WinForms.UI.ShowBelegungModes.None;
			}
		}

		/// <summary>
		/// Update from changed Klassifizierung and redraw.
		/// </summary>
		[Description("Update from changed Klassifizierung and redraw.")]
		public void UpdateKlassen()
		{
			klassenliste.UpdateKlassen();
			if (m_klassifizierung != null)
				udCount.Value = m_klassifizierung.Count;
		}

		// Guess user's mode from data
		public void SetVerteilungByDetection()
		{
			// Checking a radio button that was not already checked triggers RestoreVerteilung, so
			// the classes are regenerated in the detected mode.
			GenModes verteilung = KlassifizierungHelper.DetectVerteilung(m_klassifizierung, m_daten, false);
			switch (verteilung)
			{
				case GenModes.Äquidistant:
					btnDistant.Checked = true;
				break;
				case GenModes.Gleichverteilt:
					btnEqual.Checked = true;
				break;
				default:
				btnUser.Checked = true;
				break;
			}
		}

		/// <summary>
		/// Grows or shrinks only at the end. With 3 classes and nKlassen 5, empty classes are
		/// inserted at indices 3 and 4. With 4 classes and nKlassen 2, indices 3 and then 2 are
		/// deleted.
		/// </summary>
		private void UpdAnzahlKlassen(int nKlassen)
		{
			while (nKlassen > m_klassifizierung.Count)
				m_klassifizierung.InsertKlasse(m_klassifizierung.Count, null);
			while (nKlassen < m_klassifizierung.Count)
				m_klassifizierung.DeleteKlasse(m_klassifizierung.Count - 1);
		}

		private void RestoreVerteilung()
		{
			// With no instance or no data, nothing is changed and no event is raised.
			if ((m_klassifizierung == null) || (m_daten == null))
				return;
			using (new Common.WaitCursor())
			{
				// The generators return the count they actually produced, which may differ from
				// the one requested.
				int nKlassen = (int)udCount.Value;
				// Colors are saved before the classes are rebuilt and restored afterwards.
				m_klassifizierung.SaveColors();
				if (btnEqual.Checked)
					nKlassen = m_klassifizierung.GenGleichverteilt(nKlassen, m_daten);
				else if (btnDistant.Checked)
					nKlassen = m_klassifizierung.GenAequidistant(nKlassen, m_daten);
				else
					UpdAnzahlKlassen(nKlassen);
				m_klassifizierung.RestoreColors();
				// If the count differs from the spinner, ValueChanged re-enters this method with
				// the new count.
				udCount.Value = nKlassen;
				klassenliste.UpdateKlassen();
			}
			if (KlassifizierungChanged != null)
				KlassifizierungChanged(this, new EventArgs());
		}

		void udCount_ValueChanged(object sender, EventArgs e)
		{
			RestoreVerteilung();
		}

		/// <summary>
		/// Shared by all three radio buttons. One mode switch raises CheckedChanged on both the old
		/// and the new button, so RestoreVerteilung runs twice.
		/// </summary>
		void modesChanged(object sender, EventArgs e)
		{
			RestoreVerteilung();
		}

		/// <summary>
		/// The radio buttons sit in panel1 and form their own exclusive group. The spinner starts
		/// at 4, with a minimum of 1 and the NumericUpDown default maximum of 100.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnUser = new System.Windows.Forms.RadioButton();
			this.btnEqual = new System.Windows.Forms.RadioButton();
			this.btnDistant = new System.Windows.Forms.RadioButton();
			this.lblCount = new System.Windows.Forms.Label();
			this.udCount = new System.Windows.Forms.NumericUpDown();
			this.panel1 = new System.Windows.Forms.Panel();
			this.klassenliste = new BriveVik.Classify.EditKlassenList();
			((System.ComponentModel.ISupportInitialize)(this.udCount)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnUser
			// 
			this.btnUser.AutoSize = true;
			this.btnUser.Location = new System.Drawing.Point(168, 7);
			this.btnUser.Name = "btnUser";
			this.btnUser.Size = new System.Drawing.Size(67, 17);
			this.btnUser.TabIndex = 0;
			this.btnUser.Text = "&Benutzer";
			this.btnUser.CheckedChanged += new System.EventHandler(this.modesChanged);
			// 
			// btnEqual
			// 
			this.btnEqual.AutoSize = true;
			this.btnEqual.Location = new System.Drawing.Point(80, 7);
			this.btnEqual.Name = "btnEqual";
			this.btnEqual.Size = new System.Drawing.Size(86, 17);
			this.btnEqual.TabIndex = 1;
			this.btnEqual.Text = "&Gleichverteilt";
			this.btnEqual.CheckedChanged += new System.EventHandler(this.modesChanged);
			// 
			// btnDistant
			// 
			this.btnDistant.AutoSize = true;
			this.btnDistant.Location = new System.Drawing.Point(1, 7);
			this.btnDistant.Name = "btnDistant";
			this.btnDistant.Size = new System.Drawing.Size(77, 17);
			this.btnDistant.TabIndex = 2;
			this.btnDistant.Text = "&Äquidistant";
			this.btnDistant.CheckedChanged += new System.EventHandler(this.modesChanged);
			// 
			// lblCount
			// 
			this.lblCount.AutoSize = true;
			this.lblCount.Location = new System.Drawing.Point(3, 9);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(42, 13);
			this.lblCount.TabIndex = 3;
			this.lblCount.Text = "Anzahl:";
			// 
			// udCount
			// 
			this.udCount.Location = new System.Drawing.Point(47, 4);
			this.udCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.udCount.Name = "udCount";
			this.udCount.Size = new System.Drawing.Size(42, 20);
			this.udCount.TabIndex = 4;
			this.udCount.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			this.udCount.ValueChanged += new System.EventHandler(this.udCount_ValueChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnEqual);
			this.panel1.Controls.Add(this.btnUser);
			this.panel1.Controls.Add(this.btnDistant);
			this.panel1.Location = new System.Drawing.Point(96, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(234, 24);
			this.panel1.TabIndex = 6;
			// 
			// klassenliste
			// 
			this.klassenliste.AllowedBrushTypes = Common.Graphics.BrushTypes.Solid;
			this.klassenliste.AllowEditColors = false;
			this.klassenliste.AllowGaps = false;
			this.klassenliste.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.klassenliste.CustomTagType = null;
			this.klassenliste.Daten = null;
			this.klassenliste.EditedFeature = BriveVik.Classify.EditedFeature.Color;
			this.klassenliste.Klassifizierung = null;
			this.klassenliste.Location = new System.Drawing.Point(3, 31);
			this.klassenliste.Mode = BriveVik.Classify.EditKlassenListModes.VonBis;
			this.klassenliste.Name = "klassenliste";
			this.klassenliste.OffeneKlassengrenze = "...";
			this.klassenliste.ShowBezeichnung = false;
			this.klassenliste.ShowRestKlasse = false;
			this.klassenliste.ShowRowHeaders = BriveVik.Classify.RowHeaderMode.Numbering;
			this.klassenliste.Size = new System.Drawing.Size(327, 116);
			this.klassenliste.TabIndex = 5;
			// 
			// SimpleEditCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.klassenliste);
			this.Controls.Add(this.udCount);
			this.Controls.Add(this.lblCount);
			this.MinimumSize = new System.Drawing.Size(333, 150);
			this.Name = "SimpleEditCtrl";
			this.Size = new System.Drawing.Size(333, 150);
			((System.ComponentModel.ISupportInitialize)(this.udCount)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
