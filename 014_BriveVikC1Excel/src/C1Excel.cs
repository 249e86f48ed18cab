/*
 * Offers one static factory method that returns a newly constructed C1XLBook on every call, with
 * nothing cached or shared.
 */
namespace BriveVik.C1Excel
{
  public static class C1Excel
  {

    public static C1.C1Excel.C1XLBook CreateC1XLBook()
    {
      return new C1.C1Excel.C1XLBook();
    }

  }
}
