/*
 * Creates objects of one fixed type through Activator.CreateInstance. That call needs a
 * parameterless constructor, and subclasses can override Create to build them differently.
 */
using System;

namespace BriveVik.WindowlessComponents
{
 public class DragDropFactory
 {
  public DragDropFactory(Type t)
  {
   this.m_Type = t;
  }

  public Type Type { get { return this.m_Type; } }

  public virtual object Create()
  {
   return Activator.CreateInstance(this.m_Type);
  }
  protected Type m_Type;
 } // DragDropFactory
} // BriveVik.WindowlessComponents
