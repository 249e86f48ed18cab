/*
 * Factory signature that produces a geography from connection arguments and open flags.
 */
using BriveVik.BrinoVik;
using BriveVik.Common;
using BriveVik.Common.Strings;


namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
    public delegate MGeographie CreateGeoDelegate(ArgumentDictionary htConn, OpenFlags of);

}
