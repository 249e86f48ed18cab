/*
 * Lists the states of an isoline computation. New is the default value, zero.
 */
namespace BriveVik.Maps.Analysis.Common.Services
{
   internal enum IsolineState
   {
      New, Calculating, Finished, Error
   }
}
