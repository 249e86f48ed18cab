/*
 * Event data for finding components at a point. It carries the point, a message type and the
 * Handled and Catched flags, and it collects the matches in Objects.
 */
using System;
using System.Collections.Generic;
using BriveVik.WindowlessComponents;
using BriveVik.Geometry;
using LTDrawingF = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents
{
 public class GetAtEventArgs: PositionedWindowlessComponentEventArgs
 {
  public GetAtEventArgs(  EventArgs             e,
                          LTDrawingF.PointF     point,
                          MessageTypes     messageType,
                          bool             handled = false,
                          bool             catched = false): base(e)
  {
   this.Point    = point;
   this.Handled  = handled;
   this.Catched  = catched;
   this.m_InnerMessageType = messageType;
  }

  /// <summary>
  /// The message type can be changed after construction, unlike the other constructor inputs, which
  /// sit in settable base properties.
  /// </summary>
  public MessageTypes MessageType
  {
   get { return this.m_InnerMessageType; }
   set { this.m_InnerMessageType = value; }
  }

  private MessageTypes m_InnerMessageType;

  /// <summary>
  /// Only a getter is offered, so receivers add to this list in place. Each instance starts with
  /// its own empty list.
  /// </summary>
  public List<WindowlessComponent> Objects
  {
   get
   {
    return m_Objects;
   }
  }
  private List<WindowlessComponent> m_Objects = new List<WindowlessComponent>();

 } // GetAtEventArgs
} // BriveVik.WindowlessComponents
