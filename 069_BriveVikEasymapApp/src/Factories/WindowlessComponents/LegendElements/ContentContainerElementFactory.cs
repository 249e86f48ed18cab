/*
 * Inserts a newly created element into the document's content container as one undo step and
 * attaches a control UI to it. Insert adds the component and gives a windowless component a
 * default location and a transparent look. It then runs the InternalFinish hook, and finally
 * creates, registers and binds the control UI and calls OnAddedControlUI. Subclasses supply
 * Create, CreateControlUI and GetUndoAction. Document must be set first.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
  /// <summary>
  /// Erstellt ein Komponenten-Element, das dem ContentContainer als Kind angefügt werden
  /// kann.
  /// </summary>
  public abstract class ContentContainerElementFactory
  {

    #region Document (Implementation of IControlUIManaging)

    public EMDocument Document { get; set; }

    /// <summary>
    /// Null when the document or its node manager is null, and Insert then refuses.
    /// </summary>
    public ContentContainer ContentContainer { get { return this.Document?.NodeManager?.ContentContainer; } }

    #endregion Document (Implementation of IControlUIManaging)

    /// <summary>
    /// Erzeugt ein Legendenelement für Einfügen in den Content der Legendenkomposition
    /// </summary>
    public abstract BriveVik.Common.ComponentModel.ILTComponent Create();

    public virtual bool CanInsertInto(Common.ComponentModel.ILTContainer ce) { return ce is ContentContainer; }

    protected virtual void InternalFinish(ILTComponent component) { }

    protected abstract IControlUI CreateControlUI();

    private void AddControlControlUI(ILTComponent component)
    {
      IControlUI controlUI = this.CreateControlUI();
      controlUI.Document = this.Document;
      // The UI is tied to the component only by its name. It is added to the manager before Bind
      // runs.
      controlUI.ControlName = component.Name;
      this.Document.ControlUIManager.ControlUIs.Add(controlUI);
      controlUI.Bind();

      this.OnAddedControlUI(controlUI);

    }

    /// <summary>
    /// Wird aufgerufen, nachdem die ControlUI hinzugefügt wurde.
    /// </summary>
    /// <param name="controlUI"></param>
    protected virtual void OnAddedControlUI(IControlUI controlUI) { }


    /// <returns><c>true</c>, wenn das Element an eine Stelle einsetzbar ist, andernfalls <c>false</c>.</returns>
    public virtual bool Insert(ILTComponent component, ILTContainer ce)
    {
        // The component always goes into ContentContainer, and ce only decides through
        // CanInsertInto whether insertion is allowed. A false return leaves the undo history
        // untouched.
        if (!CanInsertInto(ce) || ContentContainer == null) return false;

        BeforeInsert(component, ce);
        try
        {
            ContentContainer.Items.Add(component);
            
            InitWindowlessComponent(component);

            InternalFinish(component);
            
            AddControlControlUI(component);
        }
        finally
        {
          // Runs even when a step throws, so the undo container opened before the insert is
          // closed. The exception still propagates.
          AfterInsert(component, ce);
        }

        return true;
    }

    private void InitWindowlessComponent(ILTComponent component)
    {
      WindowlessComponent wc = component as WindowlessComponent;
      if(wc == null) return;

      // A missing location becomes a 200 by 200 square at the origin. Border, fill and shadow are
      // reset in every case.
      if(wc.Location == null)
      {
        ParallelogramF p = new ParallelogramF(new RectangleF(0,0,200, 200));
        wc.Location = p;
      }

      wc.Border = Pens.Transparent;
      wc.Fill = Brushes.Transparent;
      wc.Shadow = Pens.Transparent;
    }

    protected virtual string GetUndoAction()
    {
      // Flags a subclass without its own label. The fixed fallback text still names the undo step.
      TraceHelper.Assert(false, "Sollte überschrieben werden.");
      return "Element in Steuerungsfenster einfügen";
    }

    private void BeforeInsert(ILTComponent component, ILTContainer ce)
    {
      if(this.Document?.UndoManager != null) this.Document.UndoManager.BeginContainer(this.GetUndoAction());
    }

    private void AfterInsert(ILTComponent component, ILTContainer ce)
    {
     if(this.Document?.UndoManager != null) this.Document.UndoManager.EndContainer();
    }
  }
}
