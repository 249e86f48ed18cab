namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.UI
{
    partial class PageGeocoderChooser
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.geocoderChooser1 = new GeocoderChooser();
            this.SuspendLayout();
            // 
            // geocoderChooser1
            // 
            this.geocoderChooser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.geocoderChooser1.Location = new System.Drawing.Point(0, 0);
            this.geocoderChooser1.Name = "geocoderChooser1";
            this.geocoderChooser1.Size = new System.Drawing.Size(641, 532);
            this.geocoderChooser1.TabIndex = 0;
            // 
            // PageGeocoderChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.geocoderChooser1);
            this.Name = "PageGeocoderChooser";
            this.Size = new System.Drawing.Size(641, 532);
            this.ResumeLayout(false);
        }

        private GeocoderChooser geocoderChooser1;
    }
}
