/*
 * Callback signature that receives a sender object and the zones to invalidate.
 */
namespace BriveVik.Maps.Analysis.Common
{
   public delegate void AsynchronInvalidationHandler(object settings, AsynchronInvalidationArgs e);
}
