// Namespaces of the add-in API that the files import but from which they use no type.
namespace Easymap.AddIn.Serialization { }
namespace Easymap.AddIn.Misc { }
namespace Easymap.AddIn.Graph { }
namespace Easymap.AddIn.FileStore { }
namespace Easymap.AddIn.Office { }
namespace Easymap.AddIn.Common.Geometry { }
namespace Easymap.AddIn.Common.Diagnostics { }
