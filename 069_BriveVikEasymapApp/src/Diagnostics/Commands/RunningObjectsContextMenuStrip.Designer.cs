namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  partial class RunningObjectsContextMenuStrip
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.toolMarkierteLoeschen = new System.Windows.Forms.ToolStripMenuItem();
      this.toolSetDeletedRaw = new System.Windows.Forms.ToolStripMenuItem();
      this.toolProperties = new System.Windows.Forms.ToolStripMenuItem();
      this.toolLoeschweitergabeZeigen = new System.Windows.Forms.ToolStripMenuItem();
      this.SuspendLayout();
      // 
      // toolMarkierteLoeschen
      // 
      this.toolMarkierteLoeschen.Name = "toolMarkierteLoeschen";
      this.toolMarkierteLoeschen.Size = new System.Drawing.Size(265, 22);
      this.toolMarkierteLoeschen.Text = "Markierte löschen";
      this.toolMarkierteLoeschen.Click += new System.EventHandler(this.toolMarkierteLoeschen_Click);
      // 
      // toolSetDeletedRaw
      // 
      this.toolSetDeletedRaw.Name = "toolSetDeletedRaw";
      this.toolSetDeletedRaw.Size = new System.Drawing.Size(265, 22);
      this.toolSetDeletedRaw.Text = "markierte als gelöscht kennzeichnen";
      this.toolSetDeletedRaw.Click += new System.EventHandler(this.toolSetDeletedRaw_Click);
      // 
      // toolProperties
      // 
      this.toolProperties.Name = "toolProperties";
      this.toolProperties.Size = new System.Drawing.Size(265, 22);
      this.toolProperties.Text = "Eigenschaften...";
      this.toolProperties.Click += new System.EventHandler(this.toolProperties_Click);
      // 
      // toolLoeschweitergabeZeigen
      // 
      this.toolLoeschweitergabeZeigen.Name = "toolLoeschweitergabeZeigen";
      this.toolLoeschweitergabeZeigen.Size = new System.Drawing.Size(265, 22);
      this.toolLoeschweitergabeZeigen.Text = "Löschweitergabe zeigen";
      this.toolLoeschweitergabeZeigen.Click += new System.EventHandler(this.toolLoeschweitergabeZeigen_Click);
      // 
      // RunningObjectsContextMenuStrip
      // 
      this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolMarkierteLoeschen,
            this.toolSetDeletedRaw,
            this.toolProperties,
            this.toolLoeschweitergabeZeigen});
      this.Size = new System.Drawing.Size(266, 92);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ToolStripMenuItem toolMarkierteLoeschen;
    private System.Windows.Forms.ToolStripMenuItem toolSetDeletedRaw;
    private System.Windows.Forms.ToolStripMenuItem toolLoeschweitergabeZeigen;
    private System.Windows.Forms.ToolStripMenuItem toolProperties;
  }
}
