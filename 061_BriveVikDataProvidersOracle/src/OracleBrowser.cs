using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;

namespace BriveVik.Data.Providers.Oracle
{
   /// <summary>
   /// This class can be used to query all known (browser) instances for known oracle databases.
   /// </summary>
   /// <remarks>
   /// <para>
   /// Example:<br/>
   /// <code>
   /// cbInstances.Items.Clear();<br/>
   /// foreach (OracleBrowser.KnownOracleInstance inst in OracleBrowser.KnownOracleInstances) {<br/>
   ///     cbInstances.Items.Add(inst.InstanceName);<br/>
   ///     if (cbInstances.SelectedIndex&lt;0) cbInstances.SelectedIndex=0;<br/>
   /// }
   /// </code>
   /// </para>
   /// </remarks>
   public static class OracleBrowser
   {
      /// <summary>
      /// The list of known instances.
      /// </summary>
      private static List<KnownOracleInstance> s_list = null;

      /// <summary>
      /// Resets the list of known instances
      /// </summary>
      public static void Reset()
      {
         s_list = null;
      }


      /// <summary>
      /// Gets the known oracle instances.<br/>
      /// Returns an empty list if no data source enumerator is available or its result cannot be processed.
      /// </summary>
      public static List<KnownOracleInstance> KnownOracleInstances
      {
         get
         {
            if ( s_list != null )
               return s_list;
            List<KnownOracleInstance> list = new List<KnownOracleInstance>();
            OracleClientFactory factory = null;
            factory = OracleClientFactory.Instance;
            if ( factory == null || !factory.CanCreateDataSourceEnumerator )
               return s_list = list;

            System.Data.Common.DbDataSourceEnumerator enumerator=factory.CreateDataSourceEnumerator();
            System.Data.DataTable tbl = enumerator.GetDataSources();
            if ( tbl.Columns.Count!=5 )
               return s_list = list;      // cannot process

            foreach ( DataRow row in tbl.Rows ) {
               KnownOracleInstance koi = new KnownOracleInstance();
               int.TryParse(row["Port"].ToString(), out koi.Port);
               koi.InstanceName = row["InstanceName"].ToString();
               koi.ServiceName = row["ServiceName"].ToString();
               koi.Protocol = row["Protocol"].ToString();
               koi.ServerName = row["ServerName"].ToString();
               list.Add(koi);
            }
            s_list = list;
            return s_list;
         }
      }

      /// <summary>
      /// Gets the <see cref="KnownOracleInstance"/> for the specified instance name.
      /// </summary>
      /// <param name="instanceName">The instance name</param>
      /// <returns></returns>
      public static KnownOracleInstance FindInstance(string instanceName)
      {
         if ( instanceName == null )
            return null;                  
         foreach ( KnownOracleInstance koi in KnownOracleInstances ) {
            if ( instanceName.Equals(koi.InstanceName) )
               return koi;
         }
         return null;
      }

      /// <summary>
      /// A class holding information about a known oracle instance.
      /// </summary>
      public class KnownOracleInstance
      {
         /// <summary>
         /// the server name of the instance.
         /// </summary>
         public string ServerName;
         /// <summary>
         /// The service name (the database name).
         /// </summary>
         public string ServiceName;
         /// <summary>
         /// The protocol used by the databse instance.
         /// </summary>
         public string Protocol;
         /// <summary>
         /// The name of the named instance.
         /// </summary>
         public string InstanceName;
         /// <summary>
         /// The port used by the database.
         /// </summary>
         public int Port;
      }

      /// <summary>
      /// Gets the list of known instance names.
      /// </summary>
      public static List<string> Knowninstances
      {
         get
         {
            List<string> lst = new List<string>();
            foreach ( KnownOracleInstance i in KnownOracleInstances ) {
               if ( !string.IsNullOrEmpty(i.InstanceName) && !lst.Contains(i.InstanceName) )
                  lst.Add(i.InstanceName);
            }
            lst.Sort();
            return lst;
         }
      }


      /// <summary>
      /// Gets a list of all server names where a service is installed.
      /// </summary>
      public static List<string> KnownServers
      {
         get
         {
            List<string> lst = new List<string>();
            foreach ( KnownOracleInstance i in KnownOracleInstances ) {
               if ( !string.IsNullOrEmpty(i.ServerName) && !lst.Contains(i.ServerName) )
                  lst.Add(i.ServerName);
            }
            lst.Sort();
            return lst;
         }
      }


      /// <summary>
      /// Gets the list of SIDs for the specified server.
      /// </summary>
      /// <param name="server">The name of the oracle server.</param>
      /// <returns></returns>
      public static List<string> GetSIDs(string server)
      {
         List<string> lst = new List<string>();
         if ( string.IsNullOrEmpty(server) )
            return lst;

         foreach ( KnownOracleInstance i in KnownOracleInstances ) {
            if ( server.Equals(i.ServerName) && !string.IsNullOrEmpty(i.ServiceName) && !lst.Contains(i.ServiceName) )
               lst.Add(i.ServiceName);
         }
         lst.Sort();
         return lst;
      }


      /// <summary>
      /// Gets all known port numbers under the specified server.
      /// </summary>
      /// <param name="server">Server name</param>
      /// <returns></returns>
      public static List<int> GetPorts(string server)
      {
         List<int> lst = new List<int>();
         if ( string.IsNullOrEmpty(server) )
            return lst;

         foreach ( KnownOracleInstance i in KnownOracleInstances ) {
            if ( server.Equals(i.ServerName) && i.Port != 0 && !lst.Contains(i.Port) )
               lst.Add(i.Port);
         }
         lst.Sort();
         return lst;
      }
   }
}
