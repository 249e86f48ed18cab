using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Easymap.App.Description;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.BaseProperties;
using BriveVik.Easymap.App.Export;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Misc;
using BriveVik.Maps.Enumerations;
using BriveVik.WindowlessComponents.Shapes;
using BriveVik.WindowlessComponents.Shapes.ShapeDescriptions;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Blankmap;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.SpecialBase;
using BriveVik.WindowlessComponents.Stamps;
using BriveVik.WindowlessComponents.TextElement;
using BriveVik.WindowlessComponents.TextElement.ShapedText;
using BriveVik.WindowlessComponents.WindowlessComponents;
using BriveVik.WindowlessComponents.WindowlessComponents.Defaults;
#nullable enable
namespace BriveVik.Easymap.App.Aleph.Kopieren {
}
