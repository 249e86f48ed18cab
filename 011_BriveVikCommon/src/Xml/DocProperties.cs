using System;

namespace BriveVik.Common.Xml
{
    public class DocProperties
    {
        public string AppName { get; set; }               /* Name of the creating application */
        public Version AppVersion { get; set; }           /* Version of the creating application  */
        public string DocTitle { get; set; }              /* Name given to the document */
        public string DocSubject { get; set; }            /* The topic of the document's content */
        public string DocDescription { get; set; }        /* Paragraph describing the document's content */
        public string DocCreator { get; set; }            /* The original author of the document */
        public string DocLastModifiedBy { get; set; }     /* The last person who changed this document */
        public string DocKeywords { get; set; }           /* List of words describing this docuemnt */
        public string DocCategory { get; set; }           /* A categorization of the document */
        public string DocStatus { get; set; }             /* Where the document is in the editing process */
        public DateTime DocLastModified { get; set; }     /* The time this document was last changed */
        public DateTime DocCreated { get; set; }          /* The time this document was created */
        public int DocRevision { get; set; }              /* The revision of the document */
        public Version DocVersion { get; set; }           /* Version of the document format */
    }
}
