/*
 * A DataSource whose Find uses an LTKeyComparerIndex when the caller passes no index type. An
 * explicitly given index type is passed to the base unchanged.
 */
using System;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
   internal class KeyComparerDataSource : DataSource
   {
      public KeyComparerDataSource(object innerDataSource, bool bAutoGenerateColumns)
         : base(innerDataSource, bAutoGenerateColumns)
      {
      }

      public override int Find(PropertyDescriptor property, Type indexType, object key)
      {
         if (indexType == null)
            indexType = typeof(LTKeyComparerIndex);

         return base.Find(property, indexType, key);
      }
   }
}
