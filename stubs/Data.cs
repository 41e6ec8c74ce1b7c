// Stand-in for the runtime library that the generated procedures use: the data layer. SQL Server
// is replaced by SQLite (Mono.Data.Sqlite); the cursors' SQL runs as written, less SQL Server's
// table hint " WITH (NOLOCK)".
using System;
using System.Collections.Generic;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier.ADO;
using Mono.Data.Sqlite;

namespace GeneXus.Cache
{
   public enum GxCacheFrequency
   {
      OFF
   }

   /// <summary>Remembers when each table was last changed, so cached reads of it can be told stale.</summary>
   public class GxSmartCacheProvider
   {
      private readonly Dictionary<string, DateTime> updated = new Dictionary<string, DateTime>();

      public void SetUpdated( string table )
      {
         updated[table] = DateTime.UtcNow;
      }
   }
}

namespace GeneXus.Data
{
   [Flags]
   public enum GxErrorMask
   {
      GX_NOMASK = 0,
      GX_MASKLOOPLOCK = 1
   }

   public interface IFieldGetter
   {
      long getLong( int ordinal );
      string getVarchar( int ordinal );
   }

   public interface IFieldSetter
   {
      void SetParameter( int ordinal, object value );
      void setNull( int ordinal );
   }
}

namespace GeneXus.Data.ADO
{
   public interface IGxDataStore
   {
      GxSmartCacheProvider SmartCacheProvider { get; }
   }

   /// <summary>One database: a connection opened on first use, with a transaction that lasts until
   /// the next commit or close.</summary>
   public class GxDataStore : IGxDataStore
   {
      private readonly string name;
      private readonly string connectionString;
      private SqliteConnection connection;
      private SqliteTransaction transaction;

      public GxDataStore( string name, string connectionString )
      {
         this.name = name;
         this.connectionString = connectionString;
         SmartCacheProvider = new GxSmartCacheProvider();
      }

      public GxSmartCacheProvider SmartCacheProvider { get; private set; }

      internal SqliteCommand CreateCommand( string statement )
      {
         if ( connectionString == null )
         {
            throw new InvalidOperationException("The settings name no database for data store " + name);
         }
         if ( connection == null )
         {
            connection = new SqliteConnection(connectionString);
            connection.Open();
         }
         if ( transaction == null )
         {
            transaction = connection.BeginTransaction();
         }
         SqliteCommand command = connection.CreateCommand();
         command.Transaction = transaction;
         command.CommandText = statement.Replace(" WITH (NOLOCK)", "");
         return command;
      }

      internal void Commit( )
      {
         if ( transaction != null )
         {
            transaction.Commit();
            transaction = null;
         }
      }

      internal void Close( )
      {
         if ( transaction != null )
         {
            transaction.Rollback();
            transaction = null;
         }
         if ( connection != null )
         {
            connection.Close();
            connection = null;
         }
      }
   }
}

namespace GeneXus.Data.NTier.ADO
{
   /// <summary>Reads the columns of one fetched row, numbered from 1.</summary>
   public class GxFieldGetter : IFieldGetter
   {
      private readonly object[] row;

      public GxFieldGetter( object[] row )
      {
         this.row = row;
      }

      public long getLong( int ordinal )
      {
         return row[ordinal - 1] is DBNull ? 0 : Convert.ToInt64(row[ordinal - 1]);
      }

      public string getVarchar( int ordinal )
      {
         return row[ordinal - 1] is DBNull ? "" : Convert.ToString(row[ordinal - 1]);
      }
   }

   /// <summary>Binds a command's parameters by position, under the names of the cursor's parameter list.</summary>
   public class GxFieldSetter : IFieldSetter
   {
      private readonly SqliteCommand command;
      private readonly object[] parameters;

      public GxFieldSetter( SqliteCommand command, object[] parameters )
      {
         this.command = command;
         this.parameters = parameters;
      }

      public void SetParameter( int ordinal, object value )
      {
         command.Parameters.Add(new SqliteParameter((string)((object[])parameters[ordinal - 1])[0], value));
      }

      public void setNull( int ordinal )
      {
         SetParameter(ordinal, DBNull.Value);
      }
   }
}

namespace GeneXus.Data.NTier
{
   public static class DataStoreUtil
   {
      public static void LoadDataStores( IGxContext context )
      {
         ((GxContext)context).LoadDataStores();
      }
   }

   public class CursorDef
   {
      /// <summary>
      /// The hold, helper, output, fetch size, cache and read-only arguments are ignored in this
      /// stub, and the constructor below also drops the name and error mask, so GX_MASKLOOPLOCK has
      /// no effect here; the GeneXus runtime's CursorDef keeps these values for use when the cursor
      /// runs.
      /// </summary>
      public CursorDef( string name, string statement, bool hold, GxErrorMask errorMask, bool hasOutput, IDataStoreHelper helper, object[] parameters, int fetchSize, GxCacheFrequency cacheFrequency, bool cacheable, bool readOnly )
         : this(name, statement, errorMask, parameters)
      {
      }

      public CursorDef( string name, string statement, GxErrorMask errorMask, object[] parameters )
      {
         Statement = statement;
         Parameters = parameters;
      }

      public string Statement { get; private set; }
      /// <summary>One entry a parameter, in the order of setParameters: { name, type, length, decimals }.</summary>
      public object[] Parameters { get; private set; }
   }

   public interface ICursor
   {
      CursorDef Definition { get; }
   }

   public abstract class Cursor : ICursor
   {
      protected Cursor( CursorDef definition )
      {
         Definition = definition;
      }

      public CursorDef Definition { get; private set; }
   }

   /// <summary>A SELECT whose rows are read one at a time.</summary>
   public class ForEachCursor : Cursor
   {
      public ForEachCursor( CursorDef definition ) : base(definition)
      {
      }
   }

   /// <summary>An INSERT, UPDATE or DELETE.</summary>
   public class UpdateCursor : Cursor
   {
      public UpdateCursor( CursorDef definition ) : base(definition)
      {
      }
   }

   public interface IDataStoreHelper
   {
      ICursor[] getCursors( );
      void getResults( int cursor, IFieldGetter rslt, object[] buf );
      void setParameters( int cursor, IFieldSetter stmt, object[] parms );
   }

   public abstract class DataStoreHelperBase
   {
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor );
      void execute( int cursor, object[] parms );
      void readNext( int cursor );
      short getStatus( int cursor );
      void close( int cursor );
   }

   /// <summary>Runs a helper's cursors on data store Default. Status: 0 a row or a done update, 101 no
   /// more rows, 1 a duplicate key on an insert.</summary>
   public class DataStoreProvider : IDataStoreProvider
   {
      private readonly GxDataStore dataStore;
      private readonly IDataStoreHelper helper;
      private readonly object[][] buffers;
      private readonly ICursor[] cursors;
      private readonly short[] status;
      private readonly Queue<object[]>[] rows;

      public DataStoreProvider( IGxContext context, IDataStoreHelper helper, object[][] buffers )
      {
         dataStore = (GxDataStore)context.GetDataStore("Default");
         this.helper = helper;
         this.buffers = buffers;
         cursors = helper.getCursors();
         status = new short[cursors.Length];
         rows = new Queue<object[]>[cursors.Length];
      }

      public void execute( int cursor )
      {
         execute(cursor, new object[0]);
      }

      /// <summary>A SELECT's rows are all fetched here, so that the caller may write while it loops;
      /// the first row is then in the buffers.</summary>
      public void execute( int cursor, object[] parms )
      {
         using ( SqliteCommand command = dataStore.CreateCommand(cursors[cursor].Definition.Statement) )
         {
            helper.setParameters(cursor, new GxFieldSetter(command, cursors[cursor].Definition.Parameters), parms);
            if ( cursors[cursor] is ForEachCursor )
            {
               rows[cursor] = new Queue<object[]>();
               using ( SqliteDataReader reader = command.ExecuteReader() )
               {
                  while ( reader.Read() )
                  {
                     object[] row = new object[reader.FieldCount];
                     reader.GetValues(row);
                     rows[cursor].Enqueue(row);
                  }
               }
               readNext(cursor);
               return;
            }
            try
            {
               command.ExecuteNonQuery();
               status[cursor] = 0;
            }
            catch ( SqliteException e ) when ( e.ErrorCode == SQLiteErrorCode.Constraint && e.Message.Contains("UNIQUE") )
            {
               status[cursor] = 1;
            }
         }
      }

      public void readNext( int cursor )
      {
         if ( rows[cursor] == null || rows[cursor].Count == 0 )
         {
            status[cursor] = 101;
            return;
         }
         helper.getResults(cursor, new GxFieldGetter(rows[cursor].Dequeue()), buffers[cursor]);
         status[cursor] = 0;
      }

      public short getStatus( int cursor )
      {
         return status[cursor];
      }

      public void close( int cursor )
      {
         rows[cursor] = null;
      }
   }
}
