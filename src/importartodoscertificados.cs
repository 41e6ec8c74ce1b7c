/*
 * Installs one PFX certificate into the local machine's personal store and records it in
 * CertificadosElectronicos for the company whose RUC appears in the certificate subject.
 * executePrivate loads the file with the given password and adds it to the store. It then reads
 * the subject, issuer, validity dates, serial number and thumbprint, and parses the RUC from the
 * text after SERIALNUMBER=RUC. Two fixed RUC values link the certificate to every Empresa row; any
 * other RUC links it only to rows whose EmpresaRUC matches. For each linked company,
 * ActualizarCertificadoEmpresa inserts a row and then updates other rows. Results return through
 * the error flag, error text and thumbprint, and each handled exit passes through cleanup, which
 * commits.
 */
using System;
using System.Data;
using System.Security.Cryptography.X509Certificates;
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
   public class importartodoscertificados : GXProcedure
   {
      /// <summary>
      /// Standalone instance with its own context and data stores; IsMain makes cleanup close the
      /// connections.
      /// </summary>
      public importartodoscertificados( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Shares the caller's context and data stores, so the caller keeps its connections open
      /// after cleanup.
      /// </summary>
      public importartodoscertificados( IGxContext context )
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
      /// Outputs are reset before the run. A handled failure leaves error true with a message in
      /// FEError. The thumbprint is still returned when the failure comes after it was read, such
      /// as a missing RUC or an unknown company.
      /// </summary>
      public void execute( string aP0_Archivo ,
                           string aP1_Password ,
                           out bool aP2_error ,
                           out string aP3_FEError ,
                           out string aP4_CertificadoThumbPrint )
      {
         this.AV13Archivo = aP0_Archivo;
         this.AV14Password = aP1_Password;
         this.AV19error = false ;
         this.AV18FEError = "" ;
         this.AV16CertificadoThumbPrint = "" ;
         initialize();
         executePrivate();
         aP2_error=this.AV19error;
         aP3_FEError=this.AV18FEError;
         aP4_CertificadoThumbPrint=this.AV16CertificadoThumbPrint;
      }

      /// <summary>
      /// Runs the same steps as execute, but hands the thumbprint back as the return value.
      /// </summary>
      public string executeUdp( string aP0_Archivo ,
                                string aP1_Password ,
                                out bool aP2_error ,
                                out string aP3_FEError )
      {
         this.AV13Archivo = aP0_Archivo;
         this.AV14Password = aP1_Password;
         this.AV19error = false ;
         this.AV18FEError = "" ;
         this.AV16CertificadoThumbPrint = "" ;
         initialize();
         executePrivate();
         aP2_error=this.AV19error;
         aP3_FEError=this.AV18FEError;
         aP4_CertificadoThumbPrint=this.AV16CertificadoThumbPrint;
         return AV16CertificadoThumbPrint ;
      }

      /// <summary>
      /// Queues the run on a thread-pool thread with a fresh instance whose context takes the
      /// caller's submit configuration, and returns at once.
      /// </summary>
      public void executeSubmit( string aP0_Archivo ,
                                 string aP1_Password ,
                                 out bool aP2_error ,
                                 out string aP3_FEError ,
                                 out string aP4_CertificadoThumbPrint )
      {
         importartodoscertificados objimportartodoscertificados;
         objimportartodoscertificados = new importartodoscertificados();
         objimportartodoscertificados.AV13Archivo = aP0_Archivo;
         objimportartodoscertificados.AV14Password = aP1_Password;
         objimportartodoscertificados.AV19error = false ;
         objimportartodoscertificados.AV18FEError = "" ;
         objimportartodoscertificados.AV16CertificadoThumbPrint = "" ;
         objimportartodoscertificados.context.SetSubmitInitialConfig(context);
         objimportartodoscertificados.initialize();
         System.Threading.ThreadPool.QueueUserWorkItem( new System.Threading.WaitCallback(executePrivateCatch ),objimportartodoscertificados);
         aP2_error=this.AV19error;
         aP3_FEError=this.AV18FEError;
         aP4_CertificadoThumbPrint=this.AV16CertificadoThumbPrint;
      }

      /// <summary>
      /// Logs any exception from the background run to the event log, then rethrows it.
      /// </summary>
      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((importartodoscertificados)stateInfo).executePrivate();
         }
         catch ( Exception ex )
         {
            GXUtil.SaveToEventLog("Design", ex);
            throw ex;
         }
      }

      void executePrivate( )
      {
         // The flags put the private key in the machine key set, mark it exportable and keep it
         // after the object is released, so the key stays with the installed certificate. This
         // constructor is outside the try, so a wrong password or an unreadable file raises an
         // exception to the caller instead of setting the error flag.
         X509Certificate2 x509 = new System.Security.Cryptography.X509Certificates.X509Certificate2(AV13Archivo, AV14Password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
         X509Store store = new System.Security.Cryptography.X509Certificates.X509Store(StoreName.My, StoreLocation.LocalMachine);
         Console.WriteLine("prueba");
         try
         {
            Console.WriteLine("prueba2");
            // Opening LocalMachine\My for writing needs rights on the machine store; a refusal
            // here or in Add is handled by the catch.
            store.Open(OpenFlags.ReadWrite);
            store.Add(x509);
         }
         catch (Exception ex)
         {
            Console.WriteLine("Prueba3");
            // A certificate that can't be installed is an error, and no row is written for it.
            AV19error = true;
            // The full exception text, stack trace included, becomes the message that the caller
            // saves in the _Error.txt note.
            AV18FEError = ex.ToString();
            cleanup();
            // Returning from the catch still runs the finally block, so the store is closed after
            // cleanup has committed.
            return;
         }
         finally
         {
            store.Close();
         }

         // Passing false takes the name from the subject rather than the issuer; SimpleName
         // normally gives the common name.
         AV8CertificadoSubject = x509.GetNameInfo(X509NameType.SimpleName, false);
         AV9CertificadoEmisor = x509.Issuer;
         AV10CertificadoFechaInicio = x509.NotBefore;
         AV11CertificadoFechaFin = x509.NotAfter;
         // The thumbprint is the SHA-1 hash as 40 hex characters, which matches the VarChar(40)
         // parameters of the insert and update.
         AV16CertificadoThumbPrint = x509.Thumbprint;
         AV12CertificadoSerialNumber = x509.SerialNumber;
         AV24SplitCertificadoSubject = x509.Subject;
         Console.WriteLine(AV24SplitCertificadoSubject);
         Console.WriteLine(AV18FEError);
         // Splits the subject on the literal marker. For "CN=X, SERIALNUMBER=RUC123456789012, O=Y"
         // the pieces are "CN=X, " and "123456789012, O=Y". A subject without the marker has no
         // second piece, and the certificate is an error.
         AV21SerialNumberSplit = GxRegex.Split(AV24SplitCertificadoSubject,"SERIALNUMBER=RUC");
         // Count is 1 when the marker is absent. A subject with the marker twice gives 3 pieces,
         // and only the second piece is read.
         if ( AV21SerialNumberSplit.Count < 2 )
         {
            AV19error = true;
            AV18FEError = "El certificado no tiene RUC";
            cleanup();
            return;
         }
         Console.WriteLine(AV21SerialNumberSplit.ToJSonString(false));
         Console.WriteLine(AV22StrEmpresaRUC);
         // Collections here are 1-based: GetString(2) is the text after the marker. Splitting it
         // on commas and taking piece 1 keeps only the digits. When no comma follows the RUC, the
         // whole rest of the subject is used.
         AV22StrEmpresaRUC = GxRegex.Split( AV21SerialNumberSplit.GetString(2),",").GetString(1);
         Console.WriteLine(AV22StrEmpresaRUC);
         // Val reads the text with a dot as the decimal separator, and the cast to long drops any
         // fraction. The result is the key compared with EmpresaRUC.
         AV20EmpresaRUC = (long)(NumberUtil.Val(AV22StrEmpresaRUC, "."));
         Console.WriteLine(StringUtil.Str( AV20EmpresaRUC, 12, 0));
         // A blank thumbprint ends the run with an error and no row is written.
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV16CertificadoThumbPrint)) )
         {
            // These two RUC values take a separate path: the unfiltered cursor P00B72 links the
            // certificate to every company, each with CertificadoEmpresa 2.
            if ( ( AV20EmpresaRUC == 214844360018L ) || ( AV20EmpresaRUC == 219999830019L ) )
            {
               /* Using cursor P00B72 */
               pr_default.execute(0);
               // Status 101 marks the end of the rows. Each readNext refills the one-element
               // buffers that are read at the top of the loop.
               while ( (pr_default.getStatus(0) != 101) )
               {
                  A169EmpresaRUC = P00B72_A169EmpresaRUC[0];
                  A1EmpresaId = P00B72_A1EmpresaId[0];
                  AV17empresaID = A1EmpresaId;
                  AV23CertificadoEmpresa = 2;
                  /* Execute user subroutine: 'ACTUALIZARCERTIFICADOEMPRESA' */
                  ActualizarCertificadoEmpresa ();
                  if ( returnInSub )
                  {
                     pr_default.close(0);
                     cleanup();
                     return;
                  }
                  pr_default.readNext(0);
               }
               pr_default.close(0);
            }
            else
            {
               // Stays 0 unless some Empresa row has this RUC. Several matching rows each get
               // their own certificate row with CertificadoEmpresa 1.
               AV28EmpresaFound = 0;
               /* Using cursor P00B73 */
               pr_default.execute(1, new Object[] {AV20EmpresaRUC});
               while ( (pr_default.getStatus(1) != 101) )
               {
                  A169EmpresaRUC = P00B73_A169EmpresaRUC[0];
                  A1EmpresaId = P00B73_A1EmpresaId[0];
                  AV28EmpresaFound = 1;
                  AV23CertificadoEmpresa = 1;
                  AV17empresaID = A1EmpresaId;
                  /* Execute user subroutine: 'ACTUALIZARCERTIFICADOEMPRESA' */
                  ActualizarCertificadoEmpresa ();
                  if ( returnInSub )
                  {
                     pr_default.close(1);
                     cleanup();
                     return;
                  }
                  pr_default.readNext(1);
               }
               pr_default.close(1);
               // With no matching company nothing is inserted, and the message shows the RUC in a
               // 12-character field.
               if ( AV28EmpresaFound == 0 )
               {
                  AV19error = true;
                  AV18FEError = "Emprea no existe - RUT : " + StringUtil.Str( AV20EmpresaRUC, 12, 0);
               }
            }
         }
         else
         {
            AV19error = true;
            AV18FEError = "No se puede acceder al certificado";
         }
         cleanup();
      }

      /// <summary>
      /// Inserts one certificate row for the company in AV17empresaID, using the fields read in
      /// executePrivate, and then runs the P00B75 update. Callers must set AV17empresaID and
      /// AV23CertificadoEmpresa before calling.
      /// </summary>
      protected void ActualizarCertificadoEmpresa( )
      {
         /* 'ACTUALIZARCERTIFICADOEMPRESA' Routine */
         A1EmpresaId = AV17empresaID;
         A354CertificadoThumbPrint = AV16CertificadoThumbPrint;
         /*
            INSERT RECORD ON TABLE CertificadosElectronicos

         */
         A345CertificadoSubject = AV8CertificadoSubject;
         A350CertificadoEmisor = AV9CertificadoEmisor;
         A346CertificadoFechaInicio = AV10CertificadoFechaInicio;
         A347CertificadoFechaFin = AV11CertificadoFechaFin;
         // FechaFinReal starts equal to the certificate's NotAfter. Clearing the n flags makes
         // setParameters bind these values instead of NULL.
         A491CertificadoFechaFinReal = AV11CertificadoFechaFin;
         n491CertificadoFechaFinReal = false;
         A351CertificadoSerialNumber = AV12CertificadoSerialNumber;
         A488CertificadoEmpresa = AV23CertificadoEmpresa;
         n488CertificadoEmpresa = false;
         // New rows are always stored as active, with the value 1.
         A348CertificadoActivo = 1;
         /* Using cursor P00B74 */
         pr_default.execute(2, new Object[] {A1EmpresaId, A354CertificadoThumbPrint, A351CertificadoSerialNumber, A345CertificadoSubject, A346CertificadoFechaInicio, A347CertificadoFechaFin, A348CertificadoActivo, A350CertificadoEmisor, n488CertificadoEmpresa, A488CertificadoEmpresa, n491CertificadoFechaFinReal, A491CertificadoFechaFinReal});
         pr_default.close(2);
         dsDefault.SmartCacheProvider.SetUpdated("CertificadosElectronicos");
         // Status 1 after the insert is treated as a failed write: it sets Gx_err and the
         // GXM_noupdate message. The update below runs in either case.
         if ( (pr_default.getStatus(2) == 1) )
         {
            context.Gx_err = 1;
            Gx_emsg = context.GetMessage( "GXM_noupdate", "");
         }
         else
         {
            context.Gx_err = 0;
            Gx_emsg = "";
         }
         /* End Insert */
         /* Using cursor P00B75 */
         pr_default.execute(3, new Object[] {AV17empresaID, AV16CertificadoThumbPrint, AV23CertificadoEmpresa});
         pr_default.close(3);
         // Marks the table as changed in the smart cache, so cached reads of it are refreshed.
         dsDefault.SmartCacheProvider.SetUpdated("CertificadosElectronicos");
         dsDefault.SmartCacheProvider.SetUpdated("CertificadosElectronicos");
      }

      /// <summary>
      /// Commits under the procedure's name before closing. Because it runs on success and on
      /// handled errors alike, rows inserted before a later error are kept.
      /// </summary>
      public void cleanup( )
      {
         context.CommitDataStores("ImportarTodosCertificados");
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

      /// <summary>
      /// Builds pr_default with one buffer list per cursor, in the cursor order of
      /// importartodoscertificados__default. Cursors 2 and 3 return no rows and get empty lists.
      /// </summary>
      public override void initialize( )
      {
         AV8CertificadoSubject = "";
         AV9CertificadoEmisor = "";
         AV10CertificadoFechaInicio = DateTime.MinValue;
         AV11CertificadoFechaFin = DateTime.MinValue;
         AV12CertificadoSerialNumber = "";
         AV24SplitCertificadoSubject = "";
         AV21SerialNumberSplit = new GxSimpleCollection();
         AV22StrEmpresaRUC = "";
         // These are one-element arrays, and getResults overwrites index 0 for each fetched row.
         P00B72_A169EmpresaRUC = new long[1] ;
         P00B72_A1EmpresaId = new long[1] ;
         P00B73_A169EmpresaRUC = new long[1] ;
         P00B73_A1EmpresaId = new long[1] ;
         A354CertificadoThumbPrint = "";
         A345CertificadoSubject = "";
         A350CertificadoEmisor = "";
         A346CertificadoFechaInicio = DateTime.MinValue;
         A347CertificadoFechaFin = DateTime.MinValue;
         A491CertificadoFechaFinReal = DateTime.MinValue;
         A351CertificadoSerialNumber = "";
         Gx_emsg = "";
         pr_default = new DataStoreProvider(context, new importartodoscertificados__default(),
            new Object[][] {
                new Object[] {
               P00B72_A169EmpresaRUC, P00B72_A1EmpresaId
               }
               , new Object[] {
               P00B73_A169EmpresaRUC, P00B73_A1EmpresaId
               }
               , new Object[] {
               }
               , new Object[] {
               }
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private short AV23CertificadoEmpresa ;
      private short AV28EmpresaFound ;
      private short A488CertificadoEmpresa ;
      private short A348CertificadoActivo ;
      private long AV20EmpresaRUC ;
      private long A169EmpresaRUC ;
      private long A1EmpresaId ;
      private long AV17empresaID ;
      private string AV22StrEmpresaRUC ;
      private string Gx_emsg ;
      private DateTime AV10CertificadoFechaInicio ;
      private DateTime AV11CertificadoFechaFin ;
      private DateTime A346CertificadoFechaInicio ;
      private DateTime A347CertificadoFechaFin ;
      private DateTime A491CertificadoFechaFinReal ;
      private bool AV19error ;
      private bool returnInSub ;
      private bool n491CertificadoFechaFinReal ;
      private bool n488CertificadoEmpresa ;
      private string AV13Archivo ;
      private string AV14Password ;
      private string AV16CertificadoThumbPrint ;
      private string AV18FEError ;
      private string AV8CertificadoSubject ;
      private string AV9CertificadoEmisor ;
      private string AV12CertificadoSerialNumber ;
      private string AV24SplitCertificadoSubject ;
      private string A354CertificadoThumbPrint ;
      private string A345CertificadoSubject ;
      private string A350CertificadoEmisor ;
      private string A351CertificadoSerialNumber ;
      private IGxDataStore dsCouldAPP ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private long[] P00B72_A169EmpresaRUC ;
      private long[] P00B72_A1EmpresaId ;
      private long[] P00B73_A169EmpresaRUC ;
      private long[] P00B73_A1EmpresaId ;
      private string aP4_CertificadoThumbPrint ;
      [ObjectCollection(ItemType=typeof( string ))]
      private IGxCollection AV21SerialNumberSplit ;
   }

   /// <summary>
   /// Defines four SQL statements by index: 0 and 1 read Empresa, 2 inserts into
   /// CertificadosElectronicos and 3 updates it. The index passed to pr_default.execute selects the
   /// statement here, in setParameters and in getResults.
   /// </summary>
   public class importartodoscertificados__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new ForEachCursor(def[1])
         ,new UpdateCursor(def[2])
         ,new UpdateCursor(def[3])
         };
      }

      /// <summary>
      /// Built on first use and then shared by every instance, because def is static.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00B74 ;
            // Parameters are listed in statement order; the ninth and tenth may be sent as NULL.
            prmP00B74 = new Object[] {
            new Object[] {"@EmpresaId",SqlDbType.BigInt,18,0} ,
            new Object[] {"@CertificadoThumbPrint",SqlDbType.VarChar,40,0} ,
            new Object[] {"@CertificadoSerialNumber",SqlDbType.VarChar,256,0} ,
            new Object[] {"@CertificadoSubject",SqlDbType.VarChar,256,0} ,
            new Object[] {"@CertificadoFechaInicio",SqlDbType.DateTime,8,0} ,
            new Object[] {"@CertificadoFechaFin",SqlDbType.DateTime,8,0} ,
            new Object[] {"@CertificadoActivo",SqlDbType.SmallInt,4,0} ,
            new Object[] {"@CertificadoEmisor",SqlDbType.VarChar,256,0} ,
            new Object[] {"@CertificadoEmpresa",SqlDbType.SmallInt,4,0} ,
            new Object[] {"@CertificadoFechaFinReal",SqlDbType.DateTime,8,0}
            } ;
            Object[] prmP00B75 ;
            prmP00B75 = new Object[] {
            new Object[] {"@EmpresaId",SqlDbType.BigInt,18,0} ,
            new Object[] {"@CertificadoThumbPrint",SqlDbType.VarChar,40,0} ,
            new Object[] {"@AV23CertificadoEmpresa",SqlDbType.SmallInt,4,0}
            } ;
            Object[] prmP00B72 ;
            prmP00B72 = new Object[] {
            } ;
            Object[] prmP00B73 ;
            prmP00B73 = new Object[] {
            new Object[] {"@AV20EmpresaRUC",SqlDbType.BigInt,12,0}
            } ;
            // NOLOCK lets the Empresa reads skip shared locks, which means they can see
            // uncommitted rows.
            def= new CursorDef[] {
                new CursorDef("P00B72", "SELECT [EmpresaRUC], [EmpresaId] FROM [Empresa] WITH (NOLOCK) ORDER BY [EmpresaId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00B72,0, GxCacheFrequency.OFF,false,true )
               ,new CursorDef("P00B73", "SELECT [EmpresaRUC], [EmpresaId] FROM [Empresa] WITH (NOLOCK) WHERE [EmpresaRUC] = @AV20EmpresaRUC ORDER BY [EmpresaId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00B73,1, GxCacheFrequency.OFF,false,true )
               ,new CursorDef("P00B74", "INSERT INTO [CertificadosElectronicos] ([EmpresaId], [CertificadoThumbPrint], [CertificadoSerialNumber], [CertificadoSubject], [CertificadoFechaInicio], [CertificadoFechaFin], [CertificadoActivo], [CertificadoEmisor], [CertificadoEmpresa], [CertificadoFechaFinReal])  VALUES (@EmpresaId, @CertificadoThumbPrint, @CertificadoSerialNumber, @CertificadoSubject, @CertificadoFechaInicio, @CertificadoFechaFin, @CertificadoActivo, @CertificadoEmisor, @CertificadoEmpresa, @CertificadoFechaFinReal)", GxErrorMask.GX_NOMASK,prmP00B74)
               ,new CursorDef("P00B75", "UPDATE [CertificadosElectronicos] SET [CertificadoEmpresa]=0 WHERE ([EmpresaId] <> @EmpresaId) AND ([CertificadoThumbPrint] <> @CertificadoThumbPrint) AND ([CertificadoEmpresa] = @AV23CertificadoEmpresa)", GxErrorMask.GX_NOMASK,prmP00B75)
            };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               // Columns are 1-based, EmpresaRUC first and EmpresaId second, and are written into
               // the buffers registered in initialize.
               case 0 :
                  ((long[]) buf[0])[0] = rslt.getLong(1);
                  ((long[]) buf[1])[0] = rslt.getLong(2);
                  return;
               case 1 :
                  ((long[]) buf[0])[0] = rslt.getLong(1);
                  ((long[]) buf[1])[0] = rslt.getLong(2);
                  return;
               // The insert and the update return no rows.
               case 2 :
                  return;
               case 3 :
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
                  return;
               case 1 :
                  stmt.SetParameter(1, (long)parms[0]);
                  return;
               // The parms array puts each nullable column's flag just before its value: index 8
               // flags index 9, and index 10 flags index 11. A true flag binds NULL.
               case 2 :
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (string)parms[1]);
                  stmt.SetParameter(3, (string)parms[2]);
                  stmt.SetParameter(4, (string)parms[3]);
                  stmt.SetParameter(5, (DateTime)parms[4]);
                  stmt.SetParameter(6, (DateTime)parms[5]);
                  stmt.SetParameter(7, (short)parms[6]);
                  stmt.SetParameter(8, (string)parms[7]);
                  if ( (bool)parms[8] )
                  {
                     stmt.setNull( 9 );
                  }
                  else
                  {
                     stmt.SetParameter(9, (short)parms[9]);
                  }
                  if ( (bool)parms[10] )
                  {
                     stmt.setNull( 10 );
                  }
                  else
                  {
                     stmt.SetParameter(10, (DateTime)parms[11]);
                  }
                  return;
               case 3 :
                  stmt.SetParameter(1, (long)parms[0]);
                  stmt.SetParameter(2, (string)parms[1]);
                  stmt.SetParameter(3, (short)parms[2]);
                  return;
         }
      }
   }

}
