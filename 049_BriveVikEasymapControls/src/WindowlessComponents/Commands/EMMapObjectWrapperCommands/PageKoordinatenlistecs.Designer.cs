using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using C1.Win.C1FlexGrid;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.LegendComponents.PropertyPages;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Common.Controls;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMMapObjectWrapperCommands
{
	public class PageKoordinatenlistecs : BriveVik.Common.Controls.Wizard.WizardPage
	{
		public class HighlightPointArgs : EventArgs
		{
			public Drawing.PointF Koordinate { get; set; }
		}

		private Dictionary<Drawing.PointF, int> _pointLookup = new Dictionary<Drawing.PointF, int>();
		private int _nLastTeilpoly = -1;
		private int _startPt = -1;

		public PageKoordinatenlistecs()
		{
			InitializeComponent();
			dataGridView1.DefaultDataError();
		}

		private void dataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			if (HighlightPoint == null) return;
			if (dataGridView1.SelectedRows.Count != 1) return;
			var dr = dataGridView1.SelectedRows[0];
			HighlightPointArgs hpa = new HighlightPointArgs();
			hpa.Koordinate = (Drawing.PointF)dr.Tag;
			HighlightPoint(this, hpa);
		}

		public event EventHandler<HighlightPointArgs> HighlightPoint;
		public void AddKoordinate(Drawing.PointF fpt, int nTeilpoly)
		{
			int nRow = dataGridView1.Rows.Add(fpt.X, fpt.Y, dataGridView1.RowCount + 1, nTeilpoly + 1);
			var dr = dataGridView1.Rows[nRow];
			dr.Tag = fpt;

			if (nTeilpoly != _nLastTeilpoly)
			{
				_nLastTeilpoly = nTeilpoly;
				_startPt = nRow;
			}

			int nLast = -1;
			if (_pointLookup.TryGetValue(fpt, out nLast))
			{
				//doppelter Punkt am Anfang des Polygons oder einer Pfadsegments? -> ignore
				bool ignoreDuplicate = nLast == _startPt
					&& _startPt < nRow - 1;

				if (!ignoreDuplicate)
				{
					Color c = Color.Yellow;
					if (nLast == nRow - 1) c = Color.Orange;
					dataGridView1.Rows[nLast].DefaultCellStyle.BackColor = c;
					dr.DefaultCellStyle.BackColor = c;
				}
			}
			else
				_pointLookup[fpt] = nRow;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnX = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPoly = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewContextMenu1 = new BriveVik.Common.Controls.DataGridView.DataGridViewContextMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnX,
            this.ColumnY,
            this.ColumnNr,
            this.ColumnPoly});
            this.dataGridView1.ContextMenuStrip = this.dataGridViewContextMenu1;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(429, 357);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // ColumnX
            // 
            this.ColumnX.HeaderText = "X";
            this.ColumnX.Name = "ColumnX";
            this.ColumnX.ReadOnly = true;
            // 
            // ColumnY
            // 
            this.ColumnY.HeaderText = "Y";
            this.ColumnY.Name = "ColumnY";
            this.ColumnY.ReadOnly = true;
            // 
            // ColumnNr
            // 
            this.ColumnNr.HeaderText = "N";
            this.ColumnNr.Name = "ColumnNr";
            this.ColumnNr.ReadOnly = true;
            // 
            // ColumnPoly
            // 
            this.ColumnPoly.HeaderText = "P";
            this.ColumnPoly.Name = "ColumnPoly";
            this.ColumnPoly.ReadOnly = true;
            // 
            // dataGridViewContextMenu1
            // 
            this.dataGridViewContextMenu1.Name = "dataGridViewContextMenu1";
            this.dataGridViewContextMenu1.ShowCutPaste = false;
            this.dataGridViewContextMenu1.Size = new System.Drawing.Size(149, 70);
            // 
            // PageKoordinatenlistecs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "PageKoordinatenlistecs";
            this.Size = new System.Drawing.Size(429, 357);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

		}

        
        #endregion

        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnX;
        private DataGridViewTextBoxColumn ColumnY;
        private DataGridViewTextBoxColumn ColumnNr;
        private DataGridViewTextBoxColumn ColumnPoly;
        private Common.Controls.DataGridView.DataGridViewContextMenu dataGridViewContextMenu1;
    }
}
