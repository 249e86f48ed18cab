/*
 * Drop-down button that lists the scripting expressions of a scripting context and reports the one
 * the user picks. The menu is built on first opening from the context bound through
 * ScriptingContextProvider; entries are grouped by category and sorted, and the context is then
 * unbound. Entries marked for later filling expand on their own first opening. A click, or the
 * extended editor, stores the text in SelectedExpressionText and raises ExpressionSelected. The
 * text box methods read the tag under a selection and write the result back over it.
 */
namespace BriveVik.Data.Common.Scripting.UI {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Linq;
  using System.Windows.Forms;
  using Services;
  using Common = BriveVik.Common;
  using Drawing = BriveVik.Drawing;
  using Geometry = BriveVik.Geometry;
  using UIElements = BriveVik.Common.UIElements;
  using Controls = BriveVik.Common.Controls;
  using BriveVik.Common.Controls.Buttons;
  using Data.Common.Winforms.Scripting.UI;

  public class TextMakroToolStrip : DropDownButton {

      private IContainer components;
      private ToolStripSeparator toolStripSeparator2;
      private ToolStripMenuItem toolStripMenuItemErweitert;

      [DefaultValue(true)]
      public bool UseDelayedFill { get; set; } = true;
      public TextMakroToolStrip()
        : base() {
        // Size is kept across InitializeComponent, since applying resources to this control may
        // change it.
        var sz = this.Size;

        this.InitializeComponent();
        this.Size = sz;

        base.DropDownOpening += this.toolTextmakros_DropDownOpening;
      }

      TextMakroToolStripOptions _options = TextMakroToolStripOptions.Default | TextMakroToolStripOptions.Variables;
      [DefaultValue(TextMakroToolStripOptions.Default)]
      public TextMakroToolStripOptions Options {
        get => this._options;
        // A new value clears the built menu, so the next opening rebuilds it with these options.
        set {
          if(this.Options == value)
            return;
          this._options = value;
          this.Reset();
        }
      }

      private bool ShouldSerializeToolTipText {
        get {
          return false;
        }
      }

      private bool ShouldSerializeButtonText {
        get {
          return false;
        }
      }

      public IScriptingContextProvider ScriptingContextProvider { get; set; }
      public string SelectedExpressionText { get; set; }
      public event EventHandler ExpressionSelected;

      /// <summary>
      /// Set once the menu is built; Reset clears it together with every entry in the button's
      /// drop-down.
      /// </summary>
      private bool _IsFilled = false;
      public void Reset() {
        this._IsFilled = false;
        base.Button.DropDown.Items.Clear();
      }

      private void toolTextmakros_DropDownOpening(object sender, EventArgs e) {
        if(this._IsFilled == true)
          return;
        Services.Telemetry.LogAction($"{nameof(TextMakroToolStrip)}.{nameof(this.DropDownOpening)}");
        using(new Common.WaitCursor(this)) {
          var liInsertItems = new List<InsertScriptingExpressionItem>();
          // The context is bound only while items are generated; finally unbinds it even if
          // generation or insertion throws.
          var sc = this.ScriptingContextProvider.BindScriptingContext();
          try {
            var t = sc.GetType();
            var l = new List<InsertScriptingExpressionItem>();
            InsertScriptingExpressionItemHelper.GenerateItems(l, null, t, sc, this.Options, true);
            this.InsertItems(l, this.Button);

            this.SortItems(this.Button);
            }
          finally {
            this.ScriptingContextProvider.UnbindScriptingContext(sc);
            }

          // Remove then Add moves the separator and the extended-editor entry behind the sorted
          // entries; Remove does nothing when Reset already cleared them.
          this.Button.DropDown.Items.Remove(this.toolStripSeparator2);
          this.Button.DropDown.Items.Add(this.toolStripSeparator2);
          this.Button.DropDown.Items.Remove(this.toolStripMenuItemErweitert);
          this.Button.DropDown.Items.Add(this.toolStripMenuItemErweitert);

          this._IsFilled = true;
          }
      }

      /// <summary>
      /// Merges items into node's drop-down under a key of Category, or DisplayName when there is
      /// no category. An existing entry named like the key is reused: it receives the item's
      /// children, or the item itself if it has none. For example, "Text"/"Left" followed by
      /// "Text"/"Right" yield one "Text" entry holding both. Entry names equal their text so that
      /// Find can match them.
      /// </summary>
      private void InsertItems(List<InsertScriptingExpressionItem> items, ToolStripDropDownItem node) {
        foreach(var item in items) {
          string categoryname = string.IsNullOrEmpty(item.Category) ? item.DisplayName : item.Category;
          var spanningitem = string.IsNullOrEmpty(categoryname) ? null
                : node.DropDown.Items.Find(categoryname, false).Cast<ToolStripDropDownItem>().FirstOrDefault();
          ToolStripDropDownItem addeditem = null;
          if(spanningitem != null) {
            if(item.Items.Count > 0)
              this.InsertItems(item.Items, spanningitem);
            else
              addeditem = this.CreateToolstripItem(spanningitem, item);
            }
          else {
            if(!string.IsNullOrEmpty(item.Category)) {
              var t1 = node.DropDown.Items.AddPreventSeparator(categoryname) as ToolStripDropDownItem;
              t1.Name = t1.Text;
              t1.Tag = item;
              // A class with children uses the category entry itself as the parent of its children.
              if(item.IsClass == false || item.Items.Count == 0)
                addeditem = this.CreateToolstripItem(t1, item);
              else
                addeditem = t1;
              }
            else
              addeditem = this.CreateToolstripItem(node, item);

            // Children are inserted now. Children produced later get a "..." placeholder and a
            // one-time opening handler. Entries merged into an existing key get neither.
            if(addeditem != null && item.Items.Count > 0) {
              this.InsertItems(item.Items, addeditem);
              }
            else if(addeditem != null && item.PendingFillItems == true && item.FillItems != null) {
              addeditem.DropDownItems.Add("...");
              addeditem.DropDownOpening += this.InsertedNode_DropDownOpening;
              }
            }
          }
      }

      /// <summary>
      /// The flag is cleared and the handler detached before filling, so the entry expands only
      /// once. The placeholder is replaced by the children FillItems adds, which are then inserted
      /// and sorted.
      /// </summary>
      private void InsertedNode_DropDownOpening(object sender, EventArgs e) {
        var me = sender as ToolStripDropDownItem;
        var sel = me?.Tag as InsertScriptingExpressionItem;
        if(sel == null || sel.PendingFillItems == false || sel.FillItems == null)
          return;
        sel.PendingFillItems = false;
        me.DropDownOpening -= this.InsertedNode_DropDownOpening;
        me.DropDownItems.Clear();
        sel.FillItems.Invoke(sel.Items);
        sel.FillItems = null;
        this.InsertItems(sel.Items, me);
        this.SortItems(me);
      }
      private void SortItems(ToolStripDropDownItem item) {
        if(item == null)
          return;
        // Rebuilds the collection in text order, then recurses into sub-entries that have their
        // own drop-down.
        var li = item.DropDown.Items.Cast<ToolStripItem>().OrderBy(i => i.Text).ToArray();
        item.DropDown.Items.Clear();
        item.DropDown.Items.AddRange(li);
        foreach(var i in item.DropDown.Items) {
          var di = i as ToolStripDropDownItem;
          this.SortItems(di);
          }
      }

      private ToolStripDropDownItem CreateToolstripItem(ToolStripDropDownItem parent, InsertScriptingExpressionItem item) {
        var ti = parent.DropDown.Items.AddPreventSeparator(item.DisplayName) as ToolStripDropDownItem;
        ti.Name = ti.Text;
        ti.Click += this.cat_Click;
        ti.ToolTipText = item.Description;
        ti.Tag = item;

        return ti;
      }

      private void cat_Click(object sender, EventArgs e) {
        var bt = (sender as ToolStripItem).Tag as InsertScriptingExpressionItem;
        if(bt == null)
          return;
        var fName = bt.GetFunctionName();
        // Constant values are wrapped in braces, for example "x" becomes "{x}".
        if(bt.ScriptingExpressionItemType == ScriptingExpressionItemTypes.ConstantValue) {
          fName = TextMakroToolStrip.AddBrackets(fName);
          }
        this.SelectedExpressionText = fName;
        Services.Telemetry.LogAction($"{nameof(TextMakroToolStrip)}.{nameof(this.ExpressionSelected)}", properties: new Dictionary<string, string>() { { "Expression", this.SelectedExpressionText } });
        if(this.ExpressionSelected != null)
          this.ExpressionSelected(this, EventArgs.Empty);
        }

      /// <summary>
      /// Entfernt geschweifte Klammern (sofern vorhanden) vor und nach dem Ausdruck
      /// </summary>
      public static string TrimBrackets(string s) {
        // All leading '{' and trailing '}' are removed before whitespace is trimmed: "{{a}}" gives
        // "a", but " {a} " gives "{a}" because the outer spaces stop the brace trimming.
        if(s == null)
          return s;
        return s.TrimStart(new char[] { '{' }).TrimEnd(new char[] { '}' }).Trim();
        }

      public static string AddBrackets(string s) {
        if(String.IsNullOrEmpty(s))
          return s;
        return $"{{{s}}}";
        }

      private void toolErweitert_Click(object sender, EventArgs e) {
        // The editor receives the expression without braces and its result is wrapped again;
        // ExpressionSelected fires only if the text changed.
        var ExpressionText = AddBrackets(EditExpressionSelector.EditExpression(this, this.ScriptingContextProvider, TextMakroToolStrip.TrimBrackets(this.SelectedExpressionText), false));
        if(ExpressionText != this.SelectedExpressionText) {
          this.SelectedExpressionText = ExpressionText;
          this.ExpressionSelected?.Invoke(this, EventArgs.Empty);
          Services.Telemetry.LogAction($"{nameof(TextMakroToolStrip)}.frmInsertScriptingExpression.InsertExpression", properties: new Dictionary<string, string>() { { "Expression", this.SelectedExpressionText } });
          }
        }

      /// <summary>
      /// Selects the whole first tag that contains the selection start or end and keeps its
      /// expression; with no such tag the stored text becomes empty.
      /// </summary>
      public void InitializeFromTextbox(TextBox textBox) {
        string ret = "";

        var iStart = textBox.SelectionStart;
        var iEnd = iStart + textBox.SelectionLength;
        if(iStart >= 0) {
          var parser = new ScriptingTagParser();
          var tags = parser.Parse(textBox.Text);
          foreach(var tag in tags) {
            if(iStart >= tag.StartIndex && iStart < tag.EndIndex
                || iEnd > tag.StartIndex && iEnd <= tag.EndIndex) {
              textBox.Focus();
              textBox.SelectionStart = tag.StartIndex;
              // EndIndex is inclusive: a tag from 4 to 9 selects 6 characters.
              textBox.SelectionLength = tag.EndIndex - tag.StartIndex + 1;
              ret = tag.Expression;
              break;
              }
            }
          }

        this.SelectedExpressionText = ret;
        }

      public void ApplyToTextbox(TextBox textBox) {
        // Overwrites the selection, which InitializeFromTextbox widened to the whole tag.
        textBox.SelectedText = this.SelectedExpressionText;
        }

      protected override void Dispose(bool disposing) {
        // Drops subscribers so the disposed control holds no references to them.
        this.ExpressionSelected = null;
        if(disposing && this.components != null)
          this.components.Dispose();
        base.Dispose(disposing);
        }

      private void InitializeComponent() {
        var resources = new ComponentResourceManager(typeof(TextMakroToolStrip));
        this.toolStripSeparator2 = new ToolStripSeparator();
        this.toolStripMenuItemErweitert = new ToolStripMenuItem();
        this.SuspendLayout();
        // 
        // toolStripSeparator2
        // 
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
        // 
        // toolStripMenuItemErweitert
        // 
        this.toolStripMenuItemErweitert.Name = "toolStripMenuItemErweitert";
        resources.ApplyResources(this.toolStripMenuItemErweitert, "toolStripMenuItemErweitert");
        this.toolStripMenuItemErweitert.Click += this.toolErweitert_Click;
        // 
        // TextMakroToolStrip
        // 
        resources.ApplyResources(this, "$this");
        this.DisplayStyle = ToolStripItemDisplayStyle.Text;
        this.DropDownItems.AddRange(new ToolStripItem[] {
            this.toolStripSeparator2,
            this.toolStripMenuItemErweitert});
        this.FillArea = true;
        this.Name = "TextMakroToolStrip";
        this.UseDefaultButtonDisplayStyle = true;
        this.ResumeLayout(false);
        }

    }
  }
