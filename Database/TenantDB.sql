-- =====================================================================================
-- TenantDB: tenant directory (connection string "TenantDB" in App.config).
--
-- TenantHelper.GetTenantDataFromDB calls [<DBOwner>].[eServiceJob_GetTenantData]
-- with @TenantCode and reads every column below with ToString (the last row wins).
-- Users: ERPMaster (eServicePlus utilities), TransactionCountJob, DocumentCountJob,
-- DataArchive, eInspectionPlusAnalyser, eSchedulerPushVisualNotfData, NonClockedOutUsersJob,
-- eServicePlusNotifications and every GenericRepository.SetContext(tenant[, app]).
--
-- One tenant, T1, whose databases are all on the SQL Server stand-in (127.0.0.1,14330).
-- eServiceJob is the jobs' own database, JobLocalDB. Owners dbo, provider
-- System.Data.SqlClient (compared ordinally by DBProperty).
-- =====================================================================================

CREATE TABLE Tenant (
    TenantCode                         nvarchar(50) NOT NULL PRIMARY KEY,
    TenantDesc                         nvarchar(200) NULL,
    eServicePlusConnString             nvarchar(1000) NULL,
    ERPConnString                      nvarchar(1000) NULL,
    eSchedulerConnString               nvarchar(1000) NULL,
    eServiceTechConnString             nvarchar(1000) NULL,
    eServiceJobConnString              nvarchar(1000) NULL,
    HangFireConnString                 nvarchar(1000) NULL,
    XappsAuditConnString               nvarchar(1000) NULL,
    eFormsConnString                   nvarchar(1000) NULL,
    eInspectionConnString              nvarchar(1000) NULL,
    eInspectionPlusConnString          nvarchar(1000) NULL,
    eInspectionPlusAnalyserConnString  nvarchar(1000) NULL,
    XIConnString                       nvarchar(1000) NULL,
    e360ConnString                     nvarchar(1000) NULL,
    eWarehouseConnString               nvarchar(1000) NULL,
    ExtendDbOwner                      nvarchar(50) NULL,
    ExtendDbProvider                   nvarchar(100) NULL,
    LocalDbOwner                       nvarchar(50) NULL,
    LocalDbProvider                    nvarchar(100) NULL,
    IDMDbOwner                         nvarchar(50) NULL
);
GO

CREATE PROCEDURE dbo.eServiceJob_GetTenantData
    @TenantCode nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TenantCode, TenantDesc,
           eServicePlusConnString, ERPConnString, eSchedulerConnString, eServiceTechConnString,
           eServiceJobConnString, HangFireConnString, XappsAuditConnString, eFormsConnString,
           eInspectionConnString, eInspectionPlusConnString, eInspectionPlusAnalyserConnString,
           XIConnString, e360ConnString, eWarehouseConnString,
           ExtendDbOwner, ExtendDbProvider, LocalDbOwner, LocalDbProvider, IDMDbOwner
    FROM Tenant
    WHERE TenantCode = @TenantCode;
END
GO

-- Tenant T1. Databases without a Database/<name>.sql (HangFire, XappsAudit, eInspectionPlus,
-- XI, e360, eWarehouse) are not read by any job; the stand-in creates them empty.
INSERT INTO Tenant (TenantCode, TenantDesc,
    eServicePlusConnString, ERPConnString, eSchedulerConnString, eServiceTechConnString,
    eServiceJobConnString, HangFireConnString, XappsAuditConnString, eFormsConnString,
    eInspectionConnString, eInspectionPlusConnString, eInspectionPlusAnalyserConnString,
    XIConnString, e360ConnString, eWarehouseConnString,
    ExtendDbOwner, ExtendDbProvider, LocalDbOwner, LocalDbProvider, IDMDbOwner)
VALUES ('T1', 'Eltavex Demo (local stand-in)',
    'Server=127.0.0.1,14330;Database=eServicePlus;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=ERP;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=eScheduler;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=eServiceTech;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=JobLocalDB;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=HangFire;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=XappsAudit;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=eForms;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=eInspection;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=eInspectionPlus;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=eInspectionPlusAnalyser;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=XI;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=e360;User Id=sa;Password=x;Encrypt=False',
    'Server=127.0.0.1,14330;Database=eWarehouse;User Id=sa;Password=x;Encrypt=False',
    'dbo', 'System.Data.SqlClient', 'dbo', 'System.Data.SqlClient', 'dbo');
GO
