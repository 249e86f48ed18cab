/*
 * Handler signatures for creating a new symbol style or text style, each with its own event-args
 * type.
 */
namespace BriveVik.Maps.Providers.MELRANIA.Element.Helper
{
    public delegate void UICreateNewSymboldarstellungEventHandler(object sender, UICreateNewSymboldarstellungEventArgs e);
    public delegate void UICreateNewTextdarstellungEventHandler(object sender, UICreateNewTextdarstellungEventArgs e);
}
