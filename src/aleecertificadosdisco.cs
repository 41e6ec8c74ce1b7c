/*
 * Imports every .pfx file from a configured source folder, one file at a time, and sorts each into
 * an OK folder or an error folder. The three folder paths come from parameter rows read through
 * prcgetparm. The same password, taken from the first command-line argument or the execute
 * argument, is used for every file. Each file's path goes to importartodoscertificados, and its
 * error flag and thumbprint decide where the file is copied. On failure prcgrabararchivo writes
 * the error text beside the copy, and in both branches the source file is deleted after being
 * copied.
 */
using System;
using System.Collections;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Configuration;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Programs;
using GeneXus.Utils;
namespace GeneXus.Programs
{
   public class aleecertificadosdisco : GXProcedure
   {
      /// <summary>
      /// Any argument starting with \config: sets the configuration file name to the rest of that
      /// argument; Substring(8) drops the eight-character prefix, so \config:app.config gives
      /// app.config. The first remaining argument is the password, or empty when there is none.
      /// Returns 0 after a run and 1 when an exception escapes, after logging and printing it.
      /// </summary>
      public static int Main( string[] args )
      {
         try
         {
            ArrayList accumulator = new ArrayList();
            foreach ( string arg in args )
            {
               if ( arg.StartsWith(@"\config:") )
               {
                  Config.ConfigFileName = arg.Substring(8);
               }
               else
               {
                  accumulator.Add(arg);
               }
            }
            args = (string[])(accumulator.ToArray(typeof(string)));
            String tmpArg = (args.Length ==0 ? "" : args[0]);
            new aleecertificadosdisco().execute( tmpArg);
            return 0;
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Design", e);
            Console.WriteLine(e.ToString());
            return 1;
         }
      }

      public void executeCmdLine( string[] args )
      {
         String tmpArg = (args.Length ==0 ? "" : args[0]);
         execute( tmpArg);
      }

      /// <summary>
      /// Runs standalone with its own context, and IsMain makes cleanup close the connections that
      /// context opened.
      /// </summary>
      public aleecertificadosdisco( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Shares the caller's context, so cleanup leaves those connections open for the caller.
      /// </summary>
      public aleecertificadosdisco( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void release( )
      {
      }

      /// <summary>
      /// The password must be stored before initialize runs; initialize leaves it alone but resets
      /// every other working field.
      /// </summary>
      public void execute( string aP0_password )
      {
         this.AV27password = aP0_password;
         initialize();
         executePrivate();
      }

      /// <summary>
      /// Runs the import on a thread-pool thread with a fresh instance whose context copies the
      /// caller's submit configuration. It returns at once, and exceptions from that run are only
      /// logged and printed.
      /// </summary>
      public void executeSubmit( string aP0_password )
      {
         aleecertificadosdisco objaleecertificadosdisco;
         objaleecertificadosdisco = new aleecertificadosdisco();
         objaleecertificadosdisco.AV27password = aP0_password;
         objaleecertificadosdisco.context.SetSubmitInitialConfig(context);
         objaleecertificadosdisco.initialize();
         System.Threading.ThreadPool.QueueUserWorkItem( new System.Threading.WaitCallback(executePrivateCatch ),objaleecertificadosdisco);
      }

      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((aleecertificadosdisco)stateInfo).executePrivate();
         }
         catch ( Exception ex )
         {
            GXUtil.SaveToEventLog("Design", ex);
            System.Console.WriteLine(ex.ToString());
         }
      }

      void executePrivate( )
      {
         // Each lookup yields an empty string when its parameter row is missing.
         new prcgetparm(context ).execute(  "ImportarCertificadoOrigen", out  AV24ImportarCertificadoOrigen) ;
         new prcgetparm(context ).execute(  "ImportarCertificadoDestinoError", out  AV8ImportarCertificadoDestinoError) ;
         new prcgetparm(context ).execute(  "ImportarCertificadoDestinoOK", out  AV23ImportarCertificadoDestinoOK) ;
         AV14directory.Source = AV24ImportarCertificadoOrigen;
         AV32FileIndex = 1;
         // The collection uses 1-based indexes, so the loop runs from 1 up to ItemCount.
         AV31Files = AV14directory.GetFiles("*.pfx");
         while ( AV32FileIndex <= AV31Files.ItemCount )
         {
            AV20File = AV31Files.Item(AV32FileIndex);
            System.Console.WriteLine("&File:"+AV20File.GetName());
            System.Console.WriteLine("&File.GetAbsoluteName:"+AV20File.GetAbsoluteName());
            AV21filename = AV20File.GetAbsoluteName();
            new importartodoscertificados(context ).execute(  AV21filename,  AV27password, out  AV18ErrorBool, out  AV17ErrDesc1, out  AV28CertificadoThumbPrint) ;
            // A file counts as imported only when no error was reported and the returned
            // thumbprint is non-blank.
            if ( ! ( AV18ErrorBool || String.IsNullOrEmpty(StringUtil.RTrim( AV28CertificadoThumbPrint)) ) )
            {
               // The destination is the trimmed OK folder, a backslash and the bare file name.
               // Copying and then deleting the original moves the file.
               AV11ArchivoPFXOK = StringUtil.Trim( AV23ImportarCertificadoDestinoOK) + "\\" + AV20File.GetName();
               AV20File.Copy(AV11ArchivoPFXOK);
               AV20File.Delete();
            }
            else
            {
               AV10ArchivoPFXError = StringUtil.Trim( AV8ImportarCertificadoDestinoError) + "\\" + AV20File.GetName();
               AV20File.Copy(AV10ArchivoPFXError);
               // Cuts the name at its first dot. For empresa.cert.pfx the search returns 8,
               // Posicion is 7, and the note is written as <error folder>\empresa_Error.txt.
               AV25Posicion = (short)(StringUtil.StringSearch( AV20File.GetName(), ".", 1)-1);
               AV9ArchivoTXTError = StringUtil.Substring( AV20File.GetName(), 1, AV25Posicion);
               AV9ArchivoTXTError = StringUtil.Trim( AV8ImportarCertificadoDestinoError) + "\\" + StringUtil.Trim( AV9ArchivoTXTError) + "_Error.txt";
               // The note holds the import's error text.
               AV26XML = AV17ErrDesc1;
               // The writer's outputs land in AV17ErrDesc1 and AV19ErrorBool1, so the import's
               // error text had to be copied to AV26XML before this call.
               new prcgrabararchivo(context ).execute(  AV9ArchivoTXTError,  AV26XML, out  AV17ErrDesc1, out  AV19ErrorBool1) ;
               AV20File.Delete();
            }
            AV32FileIndex = AV32FileIndex+1;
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
         AV24ImportarCertificadoOrigen = "";
         AV8ImportarCertificadoDestinoError = "";
         AV23ImportarCertificadoDestinoOK = "";
         AV14directory = new GxDirectory(context.GetPhysicalPath());
         AV31Files = new GxFileCollection();
         AV20File = new GxFile(context.GetPhysicalPath());
         AV21filename = "";
         AV17ErrDesc1 = "";
         AV28CertificadoThumbPrint = "";
         AV11ArchivoPFXOK = "";
         AV10ArchivoPFXError = "";
         AV9ArchivoTXTError = "";
         AV26XML = "";
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private short AV25Posicion ;
      private int AV32FileIndex ;
      private bool AV18ErrorBool ;
      private bool AV19ErrorBool1 ;
      private string AV26XML ;
      private string AV27password ;
      private string AV24ImportarCertificadoOrigen ;
      private string AV8ImportarCertificadoDestinoError ;
      private string AV23ImportarCertificadoDestinoOK ;
      private string AV21filename ;
      private string AV17ErrDesc1 ;
      private string AV28CertificadoThumbPrint ;
      private string AV11ArchivoPFXOK ;
      private string AV10ArchivoPFXError ;
      private string AV9ArchivoTXTError ;
      private GxFile AV20File ;
      private GxDirectory AV14directory ;
      private GxFileCollection AV31Files ;
   }

}
