/*
 * Gathers tooltip texts for a point. AddTooltip appends to whichever list Tooltips currently
 * holds.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents
{
 public class TooltipEventArgsF: PositionedWindowlessComponentEventArgs
 {
  public TooltipEventArgsF() : base(EventArgs.Empty)
  {
  }

  public List<string> Tooltips
  {
   get
   {
    return m_tooltips;
   }
   set
   {
    m_tooltips = value;
   }
  }

  public void AddTooltip(string tooltip)
  {
   this.Tooltips.Add(tooltip);
  }

  private List<string> m_tooltips = new List<string>();
 } // TooltipEventArgsF
} // BriveVik.WindowlessComponents
