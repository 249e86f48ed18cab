namespace BriveVik.Easymap.Aggregation.UI.GridColumnHandlers
{
   partial class SetDistrictLockMode
   {
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetDistrictLockMode));
         this.cbAllowAll = new System.Windows.Forms.CheckBox();
         this.cbPreventAdd = new System.Windows.Forms.CheckBox();
         this.cbPreventRemove = new System.Windows.Forms.CheckBox();
         this.cbPreventDelete = new System.Windows.Forms.CheckBox();
         this.SuspendLayout();
         // 
         // cbAllowAll
         // 
         resources.ApplyResources(this.cbAllowAll, "cbAllowAll");
         this.cbAllowAll.Name = "cbAllowAll";
         this.cbAllowAll.UseVisualStyleBackColor = true;
         this.cbAllowAll.CheckedChanged += new System.EventHandler(this.cbAllowAll_CheckedChanged);
         // 
         // cbPreventAdd
         // 
         resources.ApplyResources(this.cbPreventAdd, "cbPreventAdd");
         this.cbPreventAdd.Name = "cbPreventAdd";
         this.cbPreventAdd.UseVisualStyleBackColor = true;
         this.cbPreventAdd.CheckedChanged += new System.EventHandler(this.cbPreventAdd_CheckedChanged);
         // 
         // cbPreventRemove
         // 
         resources.ApplyResources(this.cbPreventRemove, "cbPreventRemove");
         this.cbPreventRemove.Name = "cbPreventRemove";
         this.cbPreventRemove.UseVisualStyleBackColor = true;
         this.cbPreventRemove.CheckedChanged += new System.EventHandler(this.cbPreventRemove_CheckedChanged);
         // 
         // cbPreventDelete
         // 
         resources.ApplyResources(this.cbPreventDelete, "cbPreventDelete");
         this.cbPreventDelete.Name = "cbPreventDelete";
         this.cbPreventDelete.UseVisualStyleBackColor = true;
         this.cbPreventDelete.CheckedChanged += new System.EventHandler(this.cbPreventDelete_CheckedChanged);
         // 
         // SetDistrictLockMode
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.cbPreventDelete);
         this.Controls.Add(this.cbPreventRemove);
         this.Controls.Add(this.cbPreventAdd);
         this.Controls.Add(this.cbAllowAll);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
         this.Name = "SetDistrictLockMode";
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetDistrictLockMode_KeyDown);
         this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SetDistrictLockMode_MouseClick);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.CheckBox cbAllowAll;
      private System.Windows.Forms.CheckBox cbPreventAdd;
      private System.Windows.Forms.CheckBox cbPreventRemove;
      private System.Windows.Forms.CheckBox cbPreventDelete;
   }

   partial class SetReferenceLockMode
   {
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetReferenceLockMode));
         this.cbPreventAdd = new System.Windows.Forms.CheckBox();
         this.SuspendLayout();
         // 
         // cbPreventAdd
         // 
         resources.ApplyResources(this.cbPreventAdd, "cbPreventAdd");
         this.cbPreventAdd.Name = "cbPreventAdd";
         this.cbPreventAdd.UseVisualStyleBackColor = true;
         this.cbPreventAdd.CheckedChanged += new System.EventHandler(this.cbPreventAdd_CheckedChanged);
         // 
         // SetReferenceLockMode
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.cbPreventAdd);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
         this.Name = "SetReferenceLockMode";
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetDistrictLockMode_KeyDown);
         this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SetDistrictLockMode_MouseClick);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.CheckBox cbPreventAdd;
   }
}
