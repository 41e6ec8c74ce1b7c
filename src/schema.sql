-- The tables that the procedures' cursors use, for SQLite (the stand-in for SQL Server).
CREATE TABLE Parametros (
   ParametroCode VARCHAR(40) NOT NULL PRIMARY KEY,
   ParametroValor VARCHAR(256) NOT NULL
);

CREATE TABLE Empresa (
   EmpresaId BIGINT NOT NULL PRIMARY KEY,
   EmpresaRUC BIGINT NOT NULL
);

CREATE TABLE CertificadosElectronicos (
   EmpresaId BIGINT NOT NULL REFERENCES Empresa (EmpresaId),
   CertificadoThumbPrint VARCHAR(40) NOT NULL,
   CertificadoSerialNumber VARCHAR(256) NOT NULL,
   CertificadoSubject VARCHAR(256) NOT NULL,
   CertificadoFechaInicio DATETIME NOT NULL,
   CertificadoFechaFin DATETIME NOT NULL,
   CertificadoActivo SMALLINT NOT NULL,
   CertificadoEmisor VARCHAR(256) NOT NULL,
   CertificadoEmpresa SMALLINT NULL,
   CertificadoFechaFinReal DATETIME NULL,
   PRIMARY KEY (EmpresaId, CertificadoThumbPrint)
);
