/*
 * Looks up one configuration value by its code in the Parametros table and returns it, or an empty
 * string when no row has that code. executePrivate runs cursor P000G2 filtered on the code, takes
 * only the first row and stops. The helper class prcgetparm__default defines that query, binds the
 * code and reads back the two columns. A caller can pass its own context so that the lookup uses
 * the caller's connection.
 */
using System;
using System.Data;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Programs;
using GeneXus.Utils;
namespace GeneXus.Programs
{
   public class prcgetparm : GXProcedure
   {
      /// <summary>
      /// Standalone instance with its own context; IsMain makes cleanup close its connections.
      /// </summary>
      public prcgetparm( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Shares the caller's context, so cleanup leaves the caller's connections open.
      /// </summary>
      public prcgetparm( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
      }

      public void release( )
      {
      }

      /// <summary>
      /// initialize rebuilds the data provider on every call, so one instance can serve several
      /// lookups in turn.
      /// </summary>
      public void execute( string aP0_parametroCode ,
                           out string aP1_ParametroValor )
      {
         this.AV8parametroCode = aP0_parametroCode;
         this.AV9ParametroValor = "" ;
         initialize();
         executePrivate();
         aP1_ParametroValor=this.AV9ParametroValor;
      }

      /// <summary>
      /// Same lookup, with the value returned directly.
      /// </summary>
      public string executeUdp( string aP0_parametroCode )
      {
         this.AV8parametroCode = aP0_parametroCode;
         this.AV9ParametroValor = "" ;
         initialize();
         executePrivate();
         aP1_ParametroValor=this.AV9ParametroValor;
         return AV9ParametroValor ;
      }

      /// <summary>
      /// Runs the lookup on a thread-pool thread with a fresh instance whose context copies the
      /// caller's submit configuration, and returns at once.
      /// </summary>
      public void executeSubmit( string aP0_parametroCode ,
                                 out string aP1_ParametroValor )
      {
         prcgetparm objprcgetparm;
         objprcgetparm = new prcgetparm();
         objprcgetparm.AV8parametroCode = aP0_parametroCode;
         objprcgetparm.AV9ParametroValor = "" ;
         objprcgetparm.context.SetSubmitInitialConfig(context);
         objprcgetparm.initialize();
         System.Threading.ThreadPool.QueueUserWorkItem( new System.Threading.WaitCallback(executePrivateCatch ),objprcgetparm);
         aP1_ParametroValor=this.AV9ParametroValor;
      }

      /// <summary>
      /// Logs any exception from the background run to the event log, then rethrows it.
      /// </summary>
      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((prcgetparm)stateInfo).executePrivate();
         }
         catch ( Exception ex )
         {
            GXUtil.SaveToEventLog("Design", ex);
            throw ex;
         }
      }

      void executePrivate( )
      {
         // Reset on every run, so a previous lookup's result cannot carry over.
         AV12ParametroFound = 0;
         /* Using cursor P000G2 */
         pr_default.execute(0, new Object[] {AV8parametroCode});
         // Status 101 means no row matched. The break makes this a first-row read even when
         // several rows share the code.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A162ParametroCode = P000G2_A162ParametroCode[0];
            A163ParametroValor = P000G2_A163ParametroValor[0];
            AV12ParametroFound = 1;
            AV9ParametroValor = A163ParametroValor;
            /* Exiting from a For First loop. */
            break;
         }
         pr_default.close(0);
         // No matching row yields an empty value, never null.
         if ( AV12ParametroFound == 0 )
         {
            AV9ParametroValor = "";
         }
         cleanup();
      }

      public void cleanup( )
      {
         CloseOpenCursors();
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      public override void initialize( )
      {
         // One-element buffers that getResults fills with the current row.
         P000G2_A162ParametroCode = new string[] {""} ;
         P000G2_A163ParametroValor = new string[] {""} ;
         A162ParametroCode = "";
         A163ParametroValor = "";
         pr_default = new DataStoreProvider(context, new prcgetparm__default(),
            new Object[][] {
                new Object[] {
               P000G2_A162ParametroCode, P000G2_A163ParametroValor
               }
            }
         );
         context.Gx_err = 0;
      }

      private short AV12ParametroFound ;
      private string AV8parametroCode ;
      private string AV9ParametroValor ;
      private string A162ParametroCode ;
      private string A163ParametroValor ;
      private IGxDataStore dsCouldAPP ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private string[] P000G2_A162ParametroCode ;
      private string[] P000G2_A163ParametroValor ;
      private string aP1_ParametroValor ;
   }

   public class prcgetparm__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP000G2 ;
            prmP000G2 = new Object[] {
            new Object[] {"@AV8parametroCode",SqlDbType.VarChar,40,0}
            } ;
            // The code is bound as a VarChar of up to 40 characters and compared for equality;
            // NOLOCK reads without taking shared locks.
            def= new CursorDef[] {
                new CursorDef("P000G2", "SELECT [ParametroCode], [ParametroValor] FROM [Parametros] WITH (NOLOCK) WHERE [ParametroCode] = @AV8parametroCode ORDER BY [ParametroCode] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP000G2,1, GxCacheFrequency.OFF,false,true )
            };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               // Column 1 is the code and column 2 is the value, matching the order of the SELECT.
               case 0 :
                  ((string[]) buf[0])[0] = rslt.getVarchar(1);
                  ((string[]) buf[1])[0] = rslt.getVarchar(2);
                  return;
         }
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               case 0 :
                  // The only parameter is the code, at position 1.
                  stmt.SetParameter(1, (string)parms[0]);
                  return;
         }
      }
   }

}
