/*
 * Exception type with a parameterless constructor and one that passes a message to the base class.
 */
using System;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Exceptions {
  public class ItemCaptionExistException:Exception {
    public ItemCaptionExistException() { }
    public ItemCaptionExistException(string message) : base(message) { }
  }
}
