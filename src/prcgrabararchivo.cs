/*
 * Writes a string to a text file as UTF-8 without a byte order mark, replacing any existing
 * content. The certificate importer uses it to save each failed file's error text as the
 * _Error.txt note beside the rejected copy. Like the other procedures, it can run standalone or
 * share a caller's context. Its cleanup closes connections only in the standalone case.
 */
using System;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Programs;
using GeneXus.Utils;
namespace GeneXus.Programs
{
   public class prcgrabararchivo : GXProcedure
   {
      public prcgrabararchivo( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Shares the caller's context, so cleanup leaves its connections open.
      /// </summary>
      public prcgrabararchivo( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void release( )
      {
      }

      /// <summary>
      /// Write failures surface as exceptions from StreamWriter, not through the outputs, which
      /// start as empty and false.
      /// </summary>
      public void execute( string aP0_filename ,
                           string aP1_xml ,
                           out string aP2_ErrorDescripcion ,
                           out bool aP3_Error )
      {
         this.AV10filename = aP0_filename;
         this.AV11xml = aP1_xml;
         this.AV9ErrorDescripcion = "" ;
         this.AV8Error = false ;
         initialize();
         executePrivate();
         aP2_ErrorDescripcion=this.AV9ErrorDescripcion;
         aP3_Error=this.AV8Error;
      }

      /// <summary>
      /// Same write, with the error flag returned as the result.
      /// </summary>
      public bool executeUdp( string aP0_filename ,
                              string aP1_xml ,
                              out string aP2_ErrorDescripcion )
      {
         this.AV10filename = aP0_filename;
         this.AV11xml = aP1_xml;
         this.AV9ErrorDescripcion = "" ;
         this.AV8Error = false ;
         initialize();
         executePrivate();
         aP2_ErrorDescripcion=this.AV9ErrorDescripcion;
         aP3_Error=this.AV8Error;
         return AV8Error ;
      }

      /// <summary>
      /// Writes on a thread-pool thread with a fresh instance and returns at once, before the file
      /// exists.
      /// </summary>
      public void executeSubmit( string aP0_filename ,
                                 string aP1_xml ,
                                 out string aP2_ErrorDescripcion ,
                                 out bool aP3_Error )
      {
         prcgrabararchivo objprcgrabararchivo;
         objprcgrabararchivo = new prcgrabararchivo();
         objprcgrabararchivo.AV10filename = aP0_filename;
         objprcgrabararchivo.AV11xml = aP1_xml;
         objprcgrabararchivo.AV9ErrorDescripcion = "" ;
         objprcgrabararchivo.AV8Error = false ;
         objprcgrabararchivo.context.SetSubmitInitialConfig(context);
         objprcgrabararchivo.initialize();
         System.Threading.ThreadPool.QueueUserWorkItem( new System.Threading.WaitCallback(executePrivateCatch ),objprcgrabararchivo);
         aP2_ErrorDescripcion=this.AV9ErrorDescripcion;
         aP3_Error=this.AV8Error;
      }

      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((prcgrabararchivo)stateInfo).executePrivate();
         }
         catch ( Exception ex )
         {
            GXUtil.SaveToEventLog("Design", ex);
            throw ex;
         }
      }

      void executePrivate( )
      {
         // Passing false omits the byte order mark, so the file starts directly with the text.
         System.Text.UTF8Encoding utf8EncodingNoBOM = new System.Text.UTF8Encoding(false);
         // With append false, an existing file at this path is truncated before writing.
         bool append = false;
         System.IO.StreamWriter sw = new System.IO.StreamWriter(AV10filename, append, utf8EncodingNoBOM);
         sw.Write(AV11xml);
         // Closing flushes the buffered text to disk; the file is complete only after this call.
         sw.Close();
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
         AV9ErrorDescripcion = "";
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private bool AV8Error ;
      private string AV11xml ;
      private string AV10filename ;
      private string AV9ErrorDescripcion ;
      private bool aP3_Error ;
   }

}
