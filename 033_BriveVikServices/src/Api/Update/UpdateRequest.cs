/*
 * Describes the installed product to the update check.
 */
namespace BriveVik.Services.Api.Update
{
    using System;

    public class UpdateRequest
    {
        public UpdateRequest()
        {
            // new Version() is 0.0, so both versions read "0.0" until the caller sets them.
            FileVersion = new Version().ToString();
            ProductVersion = new Version().ToString();
        }

        public string ProductName { get; set; }

        public string Locale { get; set; }

        public string ProductVersion { get; set; }

        public string FileVersion { get; set; }
    }
}
