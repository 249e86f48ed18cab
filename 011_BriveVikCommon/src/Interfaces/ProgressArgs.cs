using System;
using System.Threading;

namespace BriveVik.Common.Interfaces
{
#nullable enable
  /// <summary>
  /// Progress state with cancellation, an id, and a title combined from header and operation title.
  /// </summary>
  public class ProgressArgs : ProgressOperationArgs
  {
    public CancellationTokenSource? CancellationTokenSource { get; set; }
    ///<summary>list uniq id for this progress</summary>
    public Guid ActionID { set; get; }

    ///<summary>set true if progressbar is finished(and can be closed)</summary>
    public bool Finished { set; get; }

    public string? HeaderTitle {  get; set; }

    public string CombinedTitle
    {
      get
      {
        // Example: header "Export" and title "page 2" give "Export page 2". A blank part leaves no
        // extra space.
        string title = HeaderTitle??"";
        if (!string.IsNullOrWhiteSpace(Title))
        {
          if (!string.IsNullOrWhiteSpace(title))
            title += " ";
          title += Title;
        }
        return title;
      }
    }
  }
}
