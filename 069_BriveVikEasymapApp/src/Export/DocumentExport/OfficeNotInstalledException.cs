using System;

namespace BriveVik.Easymap.App.Export.DocumentExport {
    /// <summary>
    /// The Office program an export needs (e.g. "Microsoft Word") is not installed or could not be
    /// started.
    /// </summary>
    [Serializable]
    public class OfficeNotInstalledException : Exception {

        public OfficeNotInstalledException(string product, Exception innerException)
            : this(product, innerException?.Message, innerException) {
        }

        public OfficeNotInstalledException(string product, string description, Exception innerException)
            : base(CreateMessage(product, description), innerException) {
            Product = product;
        }

        /// <summary>
        /// The name of the Office program.
        /// </summary>
        public string Product { get; private set; }

        private static string CreateMessage(string product, string description) {
            string message = string.Format("{0} ist nicht installiert oder konnte nicht gestartet werden.", product);
            if (!string.IsNullOrEmpty(description))
                message += Environment.NewLine + description;
            return message;
        }
    }
}
