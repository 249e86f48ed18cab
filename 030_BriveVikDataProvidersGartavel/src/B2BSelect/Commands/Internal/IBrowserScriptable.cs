/*
 * Declares the state a browser window carries for scripting: a query selection, user name,
 * password, cart and selection identifiers, and a count, all readable and writable.
 */
using System;

using BriveVik.B2BSelect.Models;


namespace BriveVik.Data.Providers.Gartavel.B2BSelect.Commands.Internal
{
    public interface IBrowserScriptable
    {
        #region Interface properties

        QueryModel Selection { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        Guid CartID { get; set; }

        Guid SelectionID { get; set; }
        int  Count       { get; set; }
        #endregion //Interface properties
    }
}
