// Stand-in for the runtime library that the generated procedures use: the procedure base class,
// the context that holds a run's data stores, and the settings file.
using System;
using System.Collections.Generic;
using System.Xml;
using GeneXus.Configuration;
using GeneXus.Data.ADO;
using Mono.Data.Sqlite;

namespace GeneXus.Configuration
{
   public static class Config
   {
      private static string configFileName;

      /// <summary>The settings file; without one set, the running program's own .exe.config.</summary>
      public static string ConfigFileName
      {
         get { return configFileName ?? AppDomain.CurrentDomain.SetupInformation.ConfigurationFile; }
         set { configFileName = value; }
      }
   }
}

namespace GeneXus.Application
{
   public interface IGxContext
   {
      short Gx_err { get; set; }
      void SetDefaultTheme( string theme );
      IGxDataStore GetDataStore( string name );
      void SetSubmitInitialConfig( IGxContext context );
      void CloseConnections( );
      void CommitDataStores( string name );
      string GetPhysicalPath( );
      string GetMessage( string id, string language );
   }

   public class GxContext : IGxContext
   {
      private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
      {
         { "GXM_noupdate", "The row was not written: a row with the same key already exists." }
      };

      private readonly Dictionary<string, GxDataStore> dataStores = new Dictionary<string, GxDataStore>();
      private string configFileName = Config.ConfigFileName;
      private string theme;

      public short Gx_err { get; set; }

      public void SetDefaultTheme( string theme )
      {
         this.theme = theme;
      }

      /// <summary>Opens a data store for each connection string of the settings file.</summary>
      internal void LoadDataStores( )
      {
         XmlDocument settings = new XmlDocument();
         settings.Load(configFileName);
         foreach ( XmlElement add in settings.SelectNodes("/configuration/connectionStrings/add") )
         {
            SqliteConnectionStringBuilder connection = new SqliteConnectionStringBuilder(add.GetAttribute("connectionString"));
            connection.DataSource = System.IO.Path.Combine(GetPhysicalPath(), connection.DataSource);
            dataStores[add.GetAttribute("name")] = new GxDataStore(add.GetAttribute("name"), connection.ToString());
         }
      }

      /// <summary>A store the settings do not name is handed out too, and fails only when used.</summary>
      public IGxDataStore GetDataStore( string name )
      {
         GxDataStore dataStore;
         if ( ! dataStores.TryGetValue(name, out dataStore) )
         {
            dataStores[name] = dataStore = new GxDataStore(name, null);
         }
         return dataStore;
      }

      /// <summary>A procedure submitted to the background runs with its caller's settings.</summary>
      public void SetSubmitInitialConfig( IGxContext context )
      {
         CloseConnections();
         dataStores.Clear();
         configFileName = ((GxContext)context).configFileName;
         LoadDataStores();
      }

      /// <summary>Rolls back what was not committed and closes every connection.</summary>
      public void CloseConnections( )
      {
         foreach ( GxDataStore dataStore in dataStores.Values )
         {
            dataStore.Close();
         }
      }

      public void CommitDataStores( string name )
      {
         foreach ( GxDataStore dataStore in dataStores.Values )
         {
            dataStore.Commit();
         }
      }

      public string GetPhysicalPath( )
      {
         return AppDomain.CurrentDomain.BaseDirectory;
      }

      public string GetMessage( string id, string language )
      {
         string message;
         return messages.TryGetValue(id, out message) ? message : id;
      }
   }
}

namespace GeneXus.Procedure
{
   using GeneXus.Application;

   public abstract class GXProcedure
   {
      protected IGxContext context;
      protected bool IsMain;

      public virtual void initialize( )
      {
      }

      /// <summary>Releases the connections of a procedure that owns its context. It never ends the
      /// process.</summary>
      protected void exitApplication( )
      {
         if ( IsMain )
         {
            context.CloseConnections();
         }
      }
   }
}
