/*
 * Wraps WinForms paint data. The graphics is converted once at construction, and the clip
 * rectangle is converted again on every read.
 */
using WF = System.Windows.Forms.PaintEventArgs;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.WindowlessComponents
{
 public class PaintEventArgsF: WindowlessComponentEventArgs
 {
  public PaintEventArgsF(WF args): base(args)
  {
   // Null args or a null Graphics leave Graphics null instead of throwing.
   this._ltGraphics = args?.Graphics?.FromGDI();
  }

  public static implicit operator WF(PaintEventArgsF args)
  {
   return (WF)args.m_InnerEventArgs;
  }

  public IGraphics Graphics
  {
   get
   {
    return this._ltGraphics;
   }
  } // Graphics
  private IGraphics _ltGraphics;

  public Rectangle ClipRectangle
  {
   get
   {
    return ((WF)m_InnerEventArgs).ClipRectangle.FromGDI();
   }
  } // ClipRectangle
 } // PaintEventArgsF
} // BriveVik.WindowlessComponents
