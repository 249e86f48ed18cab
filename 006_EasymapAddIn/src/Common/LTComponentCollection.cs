namespace Easymap.AddIn.Common
{
}
