/*
 * Gathers URIs for a component at a point. AddLink appends to whatever list Links currently holds,
 * including one that was assigned from outside.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents
{
 public class LinkEventArgsF: PositionedWindowlessComponentEventArgs
 {
  public LinkEventArgsF(): base(EventArgs.Empty)
  {
  }

  public List<Uri> Links
  {
   get
   {
    return m_links;
   }
   set
   {
    m_links = value;
   }
  }

  public void AddLink(Uri link)
  {
   this.Links.Add(link);
  }
  private List<Uri> m_links = new List<Uri>();
 } // LinkEventArgsF
} // BriveVik.WindowlessComponents
