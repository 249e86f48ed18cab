/*
 * Handler signature for events that deliver search results in SearchResultsArgs.
 */
namespace BriveVik.Easymap.Controls.Suche
{
    public delegate void SearchResultsHandler(object sender, SearchResultsArgs e);

}
