/*
 * Integration tests run the generated certificate procedures against a throwaway SQLite database
 * through the stubbed runtime. The constructor points the static Config.ConfigFileName at a
 * settings file in a fresh folder before any procedure runs, so each procedure's context loads
 * data store Default from that file. xUnit builds a new Jobs for every test and calls Dispose
 * after it. Tests seed rows and check results through Sql, which opens a connection of its own
 * rather than using the procedures' data stores. The pfx files and schema.sql are read relative to
 * the current directory.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using GeneXus.Configuration;
using GeneXus.Programs;
using Mono.Data.Sqlite;
using Xunit;

// Config.ConfigFileName is static: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
   /// <summary>Each test gets a folder of its own with a database made from src/schema.sql and a
   /// settings file naming it. Companies 1 and 2 hold the RUCs of acme.pfx and beta.pfx; nobody
   /// holds nadie.pfx's; grupo.pfx carries a group RUC.</summary>
   public class Jobs : IDisposable
   {
      const string Password = "test";
      /// <summary>
      /// A new GUID-named folder for each instance keeps tests from sharing a database or a
      /// settings file.
      /// </summary>
      readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      readonly string database;

      public Jobs( )
      {
         Directory.CreateDirectory(folder);
         database = Path.Combine(folder, "test.db");
         // The data source is an absolute path, so when LoadDataStores combines it with the base
         // directory, Path.Combine keeps it as it is.
         File.WriteAllText(Path.Combine(folder, "test.config"), "<configuration><connectionStrings><add name=\"Default\" connectionString=\"Data Source=" + database + "\"/></connectionStrings></configuration>");
         Config.ConfigFileName = Path.Combine(folder, "test.config");
         Sql(File.ReadAllText("schema.sql"));
         Sql("INSERT INTO Empresa VALUES (1, 210000000017), (2, 210000000025)");
      }

      public void Dispose( )
      {
         Directory.Delete(folder, true);
      }

      object Sql( string statement, params object[] values )
      {
         using ( SqliteConnection connection = new SqliteConnection("Data Source=" + database) )
         {
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = statement;
            for ( int i = 0; i < values.Length; i++ )
            {
               command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
            }
            return command.ExecuteScalar();
         }
      }

      long Kind( long empresaId )
      {
         // Convert.ToInt64 turns a null result into 0, so a company with no certificate row reads
         // the same as one whose CertificadoEmpresa is 0.
         return Convert.ToInt64(Sql("SELECT CertificadoEmpresa FROM CertificadosElectronicos WHERE EmpresaId = @p0", empresaId));
      }

      string Import( string pfx, out bool error, out string errorText )
      {
         string thumbprint;
         // The pfx is passed as an absolute path under the data folder of the current directory,
         // and the thumbprint is the procedure's last output.
         new importartodoscertificados().execute(Path.GetFullPath(Path.Combine("data", pfx)), Password, out error, out errorText, out thumbprint);
         return thumbprint;
      }

      [Fact]
      public void LooksASettingUp( )
      {
         Sql("INSERT INTO Parametros VALUES (@p0, @p1)", "ImportarCertificadoOrigen", "/srv/in");
         string value;
         // prcgetparm gives a setting's value both through an out parameter and, through
         // executeUdp, as a return value; a code with no row yields an empty string.
         new prcgetparm().execute("ImportarCertificadoOrigen", out value);
         Assert.Equal("/srv/in", value);
         Assert.Equal("", new prcgetparm().executeUdp("ImportarCertificadoDestinoOK"));
      }

      [Fact]
      public void WritesATextFileWithoutByteOrderMark( )
      {
         string description;
         bool error;
         // A longer text is written first, so the exact bytes checked after the shorter second
         // write show that the file is replaced whole and that no byte order mark precedes the
         // text.
         new prcgrabararchivo().execute(folder + "\\note.txt", "a longer first text", out description, out error);
         new prcgrabararchivo().executeUdp(folder + "\\note.txt", "ñandú", out description);
         Assert.Equal(new byte[] { 0xC3, 0xB1, 0x61, 0x6E, 0x64, 0xC3, 0xBA }, File.ReadAllBytes(Path.Combine(folder, "note.txt")));
      }

      [Fact]
      public void ImportsACertificateIntoTheStoreAndTheDatabase( )
      {
         bool error;
         string errorText;
         X509Certificate2 acme = new X509Certificate2(Path.Combine("data", "acme.pfx"), Password);
         // The LocalMachine store is written, so the test needs rights to change it. acme is
         // removed first, so finding it afterwards shows that the import added it.
         X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
         store.Open(OpenFlags.ReadWrite);
         store.Remove(acme);
         store.Close();

         Assert.Equal(acme.Thumbprint, Import("acme.pfx", out error, out errorText));
         Assert.False(error, errorText);
         store.Open(OpenFlags.ReadOnly);
         Assert.Single(store.Certificates.Find(X509FindType.FindByThumbprint, acme.Thumbprint, false));
         store.Close();
         // Every condition must hold on the company 1 row, or the query returns null and the
         // assert fails: active, subject ACME SA, and equal end dates.
         Assert.Equal(acme.Thumbprint, Sql("SELECT CertificadoThumbPrint FROM CertificadosElectronicos WHERE EmpresaId = 1 AND CertificadoActivo = 1 AND CertificadoSubject = 'ACME SA' AND CertificadoFechaFinReal = CertificadoFechaFin"));
         Assert.Equal(1L, Kind(1));

         string beta = Import("beta.pfx", out error, out errorText);
         Assert.False(error, errorText);
         Assert.Equal(beta, Sql("SELECT CertificadoThumbPrint FROM CertificadosElectronicos WHERE EmpresaId = 2"));
         Assert.Equal(1L, Kind(2));
         // Importing beta's certificate marks company 2 with 1 and brings company 1 from 1 down to
         // 0.
         Assert.Equal(0L, Kind(1));
      }

      [Fact]
      public void ImportingAgainKeepsTheRowAndStillResetsTheOthers( )
      {
         bool error;
         string errorText;
         Import("acme.pfx", out error, out errorText);
         Import("beta.pfx", out error, out errorText);

         // This second import of acme runs after beta left company 2 marked 1. The test expects
         // company 1 to still have a single row and company 2 to be back at 0.
         Import("acme.pfx", out error, out errorText);
         Assert.False(error, errorText);
         Assert.Equal(1L, Sql("SELECT COUNT(*) FROM CertificadosElectronicos WHERE EmpresaId = 1"));
         Assert.Equal(0L, Kind(2));
      }

      [Fact]
      public void AGroupCertificateGoesToEveryCompany( )
      {
         bool error;
         string errorText;
         Import("grupo.pfx", out error, out errorText);
         Assert.False(error, errorText);
         Assert.Equal(2L, Kind(1));
         Assert.Equal(2L, Kind(2));
      }

      [Fact]
      public void AnUnknownTaxNumberIsAnErrorAndWritesNoRow( )
      {
         bool error;
         string errorText;
         Import("nadie.pfx", out error, out errorText);
         Assert.True(error);
         // The message must match exactly, RUC included. The count on the table shows that the
         // failed import leaves no row at all.
         Assert.Equal("Emprea no existe - RUT : 219999999999", errorText);
         Assert.Equal(0L, Sql("SELECT COUNT(*) FROM CertificadosElectronicos"));
      }

      /// <summary>
      /// Creates the in, ok and error folders and stores them as the three settings that the
      /// unattended run reads. They are returned in that order, so folders[0] is the source.
      /// </summary>
      string[] Folders( )
      {
         string[] folders = { Path.Combine(folder, "in"), Path.Combine(folder, "ok"), Path.Combine(folder, "error") };
         string[] codes = { "ImportarCertificadoOrigen", "ImportarCertificadoDestinoOK", "ImportarCertificadoDestinoError" };
         for ( int i = 0; i < folders.Length; i++ )
         {
            Directory.CreateDirectory(folders[i]);
            Sql("INSERT INTO Parametros VALUES (@p0, @p1)", codes[i], folders[i]);
         }
         return folders;
      }

      [Fact]
      public void TheUnattendedRunSortsTheFiles( )
      {
         string[] folders = Folders();
         File.Copy(Path.Combine("data", "acme.pfx"), Path.Combine(folders[0], "acme.pfx"));
         // The source gets one file that imports and one that fails, the second with a dot inside
         // its name.
         File.Copy(Path.Combine("data", "nadie.pfx"), Path.Combine(folders[0], "nadie.2026.pfx"));

         // Main takes the password first and the settings file after a "\config:" prefix. A run in
         // which one file fails still returns 0.
         Assert.Equal(0, aleecertificadosdisco.Main(new[] { Password, "\\config:" + Config.ConfigFileName }));
         Assert.Empty(Directory.GetFiles(folders[0]));
         Assert.True(File.Exists(Path.Combine(folders[1], "acme.pfx")));
         Assert.True(File.Exists(Path.Combine(folders[2], "nadie.2026.pfx")));
         // The error text file is named nadie_Error.txt, not after the full name nadie.2026, so
         // the test pins that the name is cut at its first dot. It holds the same message as a
         // direct import.
         Assert.Equal("Emprea no existe - RUT : 219999999999", File.ReadAllText(Path.Combine(folders[2], "nadie_Error.txt")));
         Assert.Equal(1L, Sql("SELECT COUNT(*) FROM CertificadosElectronicos WHERE EmpresaId = 1"));
      }

      [Fact]
      public void AWrongPasswordEndsTheRunWithCode1( )
      {
         string[] folders = Folders();
         File.Copy(Path.Combine("data", "acme.pfx"), Path.Combine(folders[0], "acme.pfx"));
         // Only the wrong password is passed, with no settings argument, so the run relies on the
         // Config.ConfigFileName that the constructor set. The test expects exit code 1.
         Assert.Equal(1, aleecertificadosdisco.Main(new[] { "wrong" }));
      }
   }
}
