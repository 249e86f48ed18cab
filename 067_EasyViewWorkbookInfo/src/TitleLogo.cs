/*
 * Serializable title logo settings: the uploaded file's original name, its stored name and a
 * position, starting as empty strings and position none.
 */
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo;

[DataContract]
public class TitleLogo {
    public TitleLogo() {
        OriginalFilename = "";
        Filename = "";
        Position = TitleLogoPosition.none;
    }

    [DataMember]
    public string? OriginalFilename { get; set; }
    [DataMember]
    public string? Filename { get; set; }
    [DataMember]
    public TitleLogoPosition Position { get; set; }
}
