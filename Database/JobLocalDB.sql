-- =====================================================================================
-- JobLocalDB: the jobs' own database (connection string "JobLocalDB" in App.config, and
-- eServiceJobConnString of tenant T1 in TenantDB).
--
-- Used through three paths:
--   * EF Core (LocalDbContext): trneToolsJob, trnJobInformation (one row per job run and per
--     tenant/company; written by every job through eltaVexJobMaster).
--   * Enterprise Library DataManager("JobLocalDB"): the eJobs_* / eJob_* procedures, called by
--     bare name as stored procedures.
--   * DBHelper on eServiceJobConnString: eJob_SaveNotification from eserviceplusnotif
--     (12 parameters only).
--   * DBHelper on eServiceJobConnString (DatabaseType.Tenant falls to that branch):
--     eScheduler_InsertUpdateActHrs_<SPSuffix> from visualnotification, with the
--     assignment log it reads and the actual hours it keeps.
--
-- @WhereClause / @UpdateClause are built in C# by HelperClass.GetWhereClauseQueryString /
-- GetUpdateQueryString: a predicate WITHOUT the WHERE keyword, e.g.
--   (TenantCode = 'T1') AND (Status = 'open' OR Status = 'failed') AND (Attempt < 4)
-- and a SET list WITHOUT the SET keyword, e.g.  Status = 'inprogress', JobId = 42
-- Both must be non-empty where a procedure uses them.
--
-- Batches are separated by GO (CREATE PROCEDURE must start a batch in SQL Server).
-- =====================================================================================

-- -------------------------------------------------------------------------------------
-- EF tables (LocalDbContext: ToTable + HasKey, all other columns by convention:
-- string -> nvarchar(max) NULL, DateTime -> datetime2 NOT NULL, bool -> bit NOT NULL).
-- -------------------------------------------------------------------------------------
CREATE TABLE trneToolsJob (
    eltaVexJobID       int IDENTITY(1,1) PRIMARY KEY,
    JobName            nvarchar(max) NULL,
    ProductName        nvarchar(max) NULL,
    ProductType        nvarchar(max) NULL,
    ProductTeam        nvarchar(max) NULL,
    ExcecutionDateTime datetime2 NOT NULL,
    ServerName         nvarchar(max) NULL,
    LogPath            nvarchar(max) NULL,
    Eventlogger        nvarchar(max) NULL,
    IsJobCompleted     bit NOT NULL,
    IsSuccessful       bit NOT NULL,
    ErrorMessage       nvarchar(max) NULL,
    JobType            nvarchar(max) NULL
);
GO

CREATE TABLE trnJobInformation (
    JobInfoID          int IDENTITY(1,1) PRIMARY KEY,
    StartUTCTime       datetime2 NOT NULL,
    EndUTCTime         datetime2 NULL,
    TenantCode         nvarchar(max) NULL,
    Customer           nvarchar(max) NULL,
    Enviroment         nvarchar(max) NULL,
    ApplicationName    nvarchar(max) NULL,
    Company            nvarchar(max) NULL,
    ProccessedRowCount nvarchar(max) NULL,
    ErrorMessage       nvarchar(max) NULL,
    eltaVexJobID       int NOT NULL,
    JobName            nvarchar(max) NULL
);
GO

-- -------------------------------------------------------------------------------------
-- Application configuration (eJobs_GetAppConfig; AppConfigurationMaster).
-- Key lookups in C# ignore case; ApplicationName lookups (getValueKeywithAppName) are
-- case-sensitive. Rows come back in ApplicationConfigurationId order: the first row with
-- a key wins.
-- -------------------------------------------------------------------------------------
CREATE TABLE ApplicationConfiguration (
    ApplicationConfigurationId int IDENTITY(1,1) PRIMARY KEY,
    ConfigKey        nvarchar(100) NOT NULL,
    ConfigValue      nvarchar(max) NULL,
    Description      nvarchar(500) NULL,
    GroupType        nvarchar(100) NOT NULL,
    ApplicationName  nvarchar(100) NULL,
    CreatedBy        nvarchar(50) NULL DEFAULT ('setup'),
    CreatedOn        datetime NULL DEFAULT (getutcdate()),
    ModifiedBy       nvarchar(50) NULL,
    ModifiedOn       datetime NULL
);
GO

-- Tenant code information (eJobs_GetTenantCodeInfo; TeanantCodeMaster). Domain/UID/PWD,
-- when set, make the mail and idmupload jobs impersonate a Windows user: left NULL here.
CREATE TABLE TenantCodeInfo (
    TenantCode   nvarchar(50) NOT NULL PRIMARY KEY,
    Customer     nvarchar(100) NULL,
    Environment  nvarchar(100) NULL,
    Domain       nvarchar(100) NULL,
    UID          nvarchar(100) NULL,
    PWD          nvarchar(256) NULL
);
GO

-- Notification vendor settings (eJobs_GetNotificationConfig; NotificationSettingMaster).
CREATE TABLE NotificationConfiguration (
    NotificationConfigurationID int IDENTITY(1,1) PRIMARY KEY,
    NotificationType nvarchar(20) NOT NULL,
    Vendor           nvarchar(50) NOT NULL,
    TenantCode       nvarchar(50) NOT NULL,
    ApplicationName  nvarchar(50) NOT NULL,
    ConfigKey        nvarchar(100) NOT NULL,
    ConfigValue      nvarchar(max) NULL
);
GO

-- Notification queue (eJobs_GetNotifications, eJobs_UpdateGroupOfNotifications,
-- eJob_SaveNotification; NotificationInfoMaster). Status: open, inprogress, sent, failed.
-- notificationTO / notificationCC / Attachments are comma-separated lists.
CREATE TABLE Notification (
    NotificationId    int IDENTITY(1,1) PRIMARY KEY,
    NotificationType  nvarchar(20) NULL,
    Vendor            nvarchar(50) NULL,
    TenantCode        nvarchar(50) NULL,
    CreatedDate       datetime NULL DEFAULT (getutcdate()),
    Subject           nvarchar(1000) NULL,
    Body              nvarchar(max) NULL,
    notificationTO    nvarchar(max) NULL,
    notificationCC    nvarchar(max) NULL,
    OtherData         nvarchar(max) NULL,
    NotificationFrom  nvarchar(256) NULL,
    Attachments       nvarchar(max) NULL,
    ScheduleDateTime  datetime NULL,
    IsBodyHtml        bit NOT NULL DEFAULT (0),
    ApplicationName   nvarchar(50) NULL,
    Priority          int NOT NULL DEFAULT (0),
    Status            nvarchar(20) NOT NULL DEFAULT ('open'),
    StartDateTime     datetime NULL,
    SentDateTime      datetime NULL,
    DeliveryDateTime  datetime NULL,
    Attempt           int NOT NULL DEFAULT (0),
    JobId             int NULL
);
GO

-- Per-recipient delivery state of a notification (eJobs_GetRecipients, eJobs_SaveRecipient,
-- eJobs_DeleteRecipient). RecipientType: TO or CC.
CREATE TABLE NotificationRecipient (
    RecipientID     int IDENTITY(1,1) PRIMARY KEY,
    NotificationID  int NOT NULL,
    Recipient       nvarchar(256) NULL,
    RecipientType   nvarchar(10) NULL,
    ErrorMessage    nvarchar(max) NULL
);
GO

-- File-upload queue of the idmupload job (eJobs_GetFiles, eJobs_UpdateGroupOfFiles,
-- eJob_SaveFile; DocumentToUploadMaster). Status: open, inprogress, uploaded, failed.
-- FileAttributeObj is the IDM item JSON with the literal BASE64STRING where the file goes.
-- JobId holds eltaVexJobID as text (the caller sends a string, "" before the first claim).
CREATE TABLE DocumentUpload (
    DocumentID        int IDENTITY(1,1) PRIMARY KEY,
    FileName          nvarchar(260) NULL,
    FilePath          nvarchar(1000) NULL,
    FileAttributeObj  nvarchar(max) NULL,
    IsUploaded        bit NOT NULL DEFAULT (0),
    TransactionNo     nvarchar(100) NULL,
    CreatedDate       datetime NOT NULL DEFAULT (getutcdate()),
    ApplicationName   nvarchar(50) NULL,
    Status            nvarchar(20) NOT NULL DEFAULT ('open'),
    Message           nvarchar(max) NULL,
    TenantCode        nvarchar(50) NULL,
    OtherId           nvarchar(100) NULL,
    UserName          nvarchar(100) NULL,
    UserId            nvarchar(100) NULL,
    StartDatetime     datetime NULL,
    Attempt           int NOT NULL DEFAULT (0),
    SentAck           bit NOT NULL DEFAULT (0),
    JobId             nvarchar(50) NULL,
    PId               nvarchar(200) NULL,
    AckDatetime       datetime NULL,
    UploadDatetime    datetime NULL,
    Company           nvarchar(10) NULL,
    DocSource         nvarchar(50) NULL
);
GO

-- visualnotification: the eScheduler assignments (Action Alloc, Dealloc, Realloc) that
-- eScheduler_InsertUpdateActHrs_<SPSuffix> turns into actual hours. The procedure is run on
-- the tenant's eServiceJob connection (this database), so what it reads is here, in the
-- columns of the eScheduler database's eInfra_AssignmentLog.
CREATE TABLE eInfra_AssignmentLog (
    AssignmentLogId      int IDENTITY(1,1) PRIMARY KEY,
    ParentId             int NULL,
    Company              varchar(6) NOT NULL,
    ServiceCenter        varchar(10) NOT NULL,
    ServiceOrder         varchar(20) NOT NULL,
    SegmentNo            int NOT NULL,
    EmployeeCode         varchar(50) NOT NULL,
    AssignmentStartDate  datetime NULL,
    AssignmentEndDate    datetime NULL,
    ActivityHours        decimal(18,2) NOT NULL DEFAULT (0),
    [Action]             varchar(10) NOT NULL,
    CreatedOn            datetime NOT NULL,
    CreatedBy            varchar(50) NULL
);
GO

-- Actual hours per assigned segment and technician, kept by eScheduler_InsertUpdateActHrs_T1.
CREATE TABLE eScheduler_ActualHours (
    ActualHoursId  int IDENTITY(1,1) PRIMARY KEY,
    Company        varchar(6) NOT NULL,
    ServiceCenter  varchar(10) NOT NULL,
    ServiceOrder   varchar(20) NOT NULL,
    SegmentNo      int NOT NULL,
    EmployeeCode   varchar(50) NOT NULL,
    ActHours       decimal(18,2) NOT NULL,
    ModifiedOn     datetime NOT NULL
);
GO

-- =====================================================================================
-- Procedures
-- =====================================================================================

-- Every job: configuration rows of its group(s) and of the common group.
CREATE PROCEDURE dbo.eJobs_GetAppConfig
    @WhereClause nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    EXEC('SELECT ApplicationConfigurationId, ConfigKey, ConfigValue, Description, GroupType, ApplicationName, CreatedBy, CreatedOn, ModifiedBy, ModifiedOn FROM ApplicationConfiguration WHERE ' + @WhereClause + ' ORDER BY ApplicationConfigurationId');
END
GO

-- Customer / environment (and impersonation account) of a tenant code.
CREATE PROCEDURE dbo.eJobs_GetTenantCodeInfo
    @WhereClause nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    EXEC('SELECT TenantCode, Customer, Environment, Domain, UID, PWD FROM TenantCodeInfo WHERE ' + @WhereClause);
END
GO

-- mail / push / sms: vendor settings by type, vendor, tenant and application.
CREATE PROCEDURE dbo.eJobs_GetNotificationConfig
    @WhereClause nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    EXEC('SELECT NotificationConfigurationID, ConfigKey, ConfigValue, NotificationType, Vendor, ApplicationName FROM NotificationConfiguration WHERE ' + @WhereClause + ' ORDER BY NotificationConfigurationID');
END
GO

-- mail / push / sms: returns the due notifications, then claims them with the update
-- fragment (Status = 'inprogress', JobId = <eltaVexJobID>). Read first, claim second: the
-- claimed rows no longer match the where fragment (Status open/failed).
CREATE PROCEDURE dbo.eJobs_GetNotifications
    @WhereClause  nvarchar(max),
    @UpdateClause nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    EXEC('SELECT NotificationId, Priority, NotificationType, Vendor, TenantCode, CreatedDate, Subject, Body, notificationTO, notificationCC, OtherData, NotificationFrom, Attachments, ScheduleDateTime, IsBodyHtml, ApplicationName, Status, StartDateTime, SentDateTime, DeliveryDateTime, Attempt FROM Notification WHERE ' + @WhereClause + ' ORDER BY Priority, NotificationId');
    EXEC('UPDATE Notification SET ' + @UpdateClause + ' WHERE ' + @WhereClause);
END
GO

-- Group update of notifications (defined in NotificationInfoMaster; no caller today).
CREATE PROCEDURE dbo.eJobs_UpdateGroupOfNotifications
    @WhereClause  nvarchar(max),
    @UpdateClause nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    EXEC('UPDATE Notification SET ' + @UpdateClause + ' WHERE ' + @WhereClause);
END
GO

-- Save one notification.
--  * mail/push/sms (DataManager, 21 parameters): @NotificationId <> 0, every column written back.
--  * eserviceplusnotif (DBHelper, 12 parameters, no @NotificationId): a new row, Status 'open'.
-- Returns the notification id (ExecuteScalar in DataManager.SaveData).
CREATE PROCEDURE dbo.eJob_SaveNotification
    @NotificationId    int = 0,
    @NotificationType  nvarchar(20) = NULL,
    @Vendor            nvarchar(50) = NULL,
    @TenantCode        nvarchar(50) = NULL,
    @CreatedDate       datetime = NULL,
    @Subject           nvarchar(1000) = NULL,
    @Body              nvarchar(max) = NULL,
    @NotificationFrom  nvarchar(256) = NULL,
    @notificationTO    nvarchar(max) = NULL,
    @notificationCC    nvarchar(max) = NULL,
    @Attachments       nvarchar(max) = NULL,
    @IsBodyHtml        bit = 0,
    @ScheduleDateTime  datetime = NULL,
    @Priority          int = 0,
    @OtherData         nvarchar(max) = NULL,
    @ApplicationName   nvarchar(50) = NULL,
    @Status            nvarchar(20) = NULL,
    @StartDatetime     datetime = NULL,
    @SentDateTime      datetime = NULL,
    @DeliveryDateTime  datetime = NULL,
    @Attempt           int = 0
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO Notification (NotificationType, Vendor, TenantCode, CreatedDate, Subject, Body, NotificationFrom, notificationTO, notificationCC, Attachments, IsBodyHtml, ScheduleDateTime, Priority, OtherData, ApplicationName, Status, StartDateTime, SentDateTime, DeliveryDateTime, Attempt)
    SELECT @NotificationType, @Vendor, @TenantCode, coalesce(@CreatedDate, getutcdate()), @Subject, @Body, @NotificationFrom, @notificationTO, @notificationCC, @Attachments, coalesce(@IsBodyHtml, 0), @ScheduleDateTime, coalesce(@Priority, 0), @OtherData, @ApplicationName, coalesce(@Status, 'open'), @StartDatetime, @SentDateTime, @DeliveryDateTime, coalesce(@Attempt, 0)
    WHERE coalesce(@NotificationId, 0) = 0;

    UPDATE Notification
    SET NotificationType = @NotificationType, Vendor = @Vendor, TenantCode = @TenantCode, CreatedDate = @CreatedDate,
        Subject = @Subject, Body = @Body, NotificationFrom = @NotificationFrom, notificationTO = @notificationTO,
        notificationCC = @notificationCC, Attachments = @Attachments, IsBodyHtml = coalesce(@IsBodyHtml, 0),
        ScheduleDateTime = @ScheduleDateTime, Priority = coalesce(@Priority, 0), OtherData = @OtherData,
        ApplicationName = @ApplicationName, Status = coalesce(@Status, Status), StartDateTime = @StartDatetime,
        SentDateTime = @SentDateTime, DeliveryDateTime = @DeliveryDateTime, Attempt = coalesce(@Attempt, 0)
    WHERE NotificationId = @NotificationId;

    SELECT CASE WHEN coalesce(@NotificationId, 0) = 0 THEN CAST(scope_identity() AS int) ELSE @NotificationId END AS NotificationId;
END
GO

-- Stored recipients of a notification (retries, Attempt > 1). The caller passes no update
-- list, so @UpdateClause is accepted and not used.
CREATE PROCEDURE dbo.eJobs_GetRecipients
    @WhereClause  nvarchar(max),
    @UpdateClause nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    EXEC('SELECT RecipientID, Recipient, NotificationID, ErrorMessage, RecipientType FROM NotificationRecipient WHERE ' + @WhereClause + ' ORDER BY RecipientID');
END
GO

-- A recipient that failed: @RecipientID 0 = new row, else update.
CREATE PROCEDURE dbo.eJobs_SaveRecipient
    @Recipient      nvarchar(256) = NULL,
    @ErrorMessage   nvarchar(max) = NULL,
    @NotificationID int,
    @RecipientID    int = 0,
    @RecipientType  nvarchar(10) = NULL
AS
BEGIN
    INSERT INTO NotificationRecipient (NotificationID, Recipient, RecipientType, ErrorMessage)
    SELECT @NotificationID, @Recipient, @RecipientType, @ErrorMessage
    WHERE coalesce(@RecipientID, 0) = 0;

    UPDATE NotificationRecipient
    SET NotificationID = @NotificationID, Recipient = @Recipient, RecipientType = @RecipientType, ErrorMessage = @ErrorMessage
    WHERE RecipientID = @RecipientID;
END
GO

-- A stored recipient that has now been reached.
CREATE PROCEDURE dbo.eJobs_DeleteRecipient
    @RecipientID int
AS
BEGIN
    DELETE FROM NotificationRecipient WHERE RecipientID = @RecipientID;
END
GO

-- idmupload: returns the documents to upload, then claims them (Status = 'inprogress').
CREATE PROCEDURE dbo.eJobs_GetFiles
    @WhereClause  nvarchar(max),
    @UpdateClause nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    EXEC('SELECT DocumentID, FileName, FilePath, FileAttributeObj, IsUploaded, TransactionNo, CreatedDate, ApplicationName, Status, Message, TenantCode, OtherId, UserName, UserId, StartDatetime, Attempt, SentAck, JobId, PId, AckDatetime, UploadDatetime, Company, DocSource FROM DocumentUpload WHERE ' + @WhereClause + ' ORDER BY DocumentID');
    EXEC('UPDATE DocumentUpload SET ' + @UpdateClause + ' WHERE ' + @WhereClause);
END
GO

-- idmupload: group update (no IDM token: Status = 'failed', Message = '...').
CREATE PROCEDURE dbo.eJobs_UpdateGroupOfFiles
    @WhereClause  nvarchar(max),
    @UpdateClause nvarchar(max)
AS
BEGIN
    EXEC('UPDATE DocumentUpload SET ' + @UpdateClause + ' WHERE ' + @WhereClause);
END
GO

-- idmupload: save one document after its upload attempt (@DocumentID 0 = new row).
-- Returns the document id (ExecuteScalar in DataManager.SaveData).
CREATE PROCEDURE dbo.eJob_SaveFile
    @FileName          nvarchar(260) = NULL,
    @FilePath          nvarchar(1000) = NULL,
    @FileAttributeObj  nvarchar(max) = NULL,
    @ApplicationName   nvarchar(50) = NULL,
    @DocumentID        int = 0,
    @TransactionNo     nvarchar(100) = NULL,
    @CreatedDate       datetime = NULL,
    @OtherId           nvarchar(100) = NULL,
    @TenantCode        nvarchar(50) = NULL,
    @UserName          nvarchar(100) = NULL,
    @UserId            nvarchar(100) = NULL,
    @PID               nvarchar(200) = NULL,
    @JobId             nvarchar(50) = NULL,
    @IsUploaded        bit = 0,
    @Status            nvarchar(20) = NULL,
    @Message           nvarchar(max) = NULL,
    @SentAck           bit = 0,
    @AckDateTime       datetime = NULL,
    @Attempt           int = 0,
    @StartDatetime     datetime = NULL,
    @UploadDatetime    datetime = NULL,
    @Company           nvarchar(10) = NULL,
    @DocSource         nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO DocumentUpload (FileName, FilePath, FileAttributeObj, IsUploaded, TransactionNo, CreatedDate, ApplicationName, Status, Message, TenantCode, OtherId, UserName, UserId, StartDatetime, Attempt, SentAck, JobId, PId, AckDatetime, UploadDatetime, Company, DocSource)
    SELECT @FileName, @FilePath, @FileAttributeObj, coalesce(@IsUploaded, 0), @TransactionNo, coalesce(@CreatedDate, getutcdate()), @ApplicationName, coalesce(@Status, 'open'), @Message, @TenantCode, @OtherId, @UserName, @UserId, @StartDatetime, coalesce(@Attempt, 0), coalesce(@SentAck, 0), @JobId, @PID, @AckDateTime, @UploadDatetime, @Company, @DocSource
    WHERE coalesce(@DocumentID, 0) = 0;

    UPDATE DocumentUpload
    SET FileName = @FileName, FilePath = @FilePath, FileAttributeObj = @FileAttributeObj, IsUploaded = coalesce(@IsUploaded, 0),
        TransactionNo = @TransactionNo, CreatedDate = coalesce(@CreatedDate, CreatedDate), ApplicationName = @ApplicationName,
        Status = coalesce(@Status, Status), Message = @Message, TenantCode = @TenantCode, OtherId = @OtherId,
        UserName = @UserName, UserId = @UserId, StartDatetime = @StartDatetime, Attempt = coalesce(@Attempt, 0),
        SentAck = coalesce(@SentAck, 0), JobId = @JobId, PId = @PID, AckDatetime = @AckDateTime,
        UploadDatetime = @UploadDatetime, Company = @Company, DocSource = @DocSource
    WHERE DocumentID = @DocumentID;

    SELECT CASE WHEN coalesce(@DocumentID, 0) = 0 THEN CAST(scope_identity() AS int) ELSE @DocumentID END AS DocumentID;
END
GO

-- visualnotification: refresh the actual hours of the company's allocated segments in the
-- listed service centres (@ServiceCenterList is a quoted list such as 'SC01','SC02'; a service
-- centre matches when its code occurs in it), then report how many rows the company has.
CREATE PROCEDURE dbo.eScheduler_InsertUpdateActHrs_T1
    @CompanyName        nvarchar(10),
    @ServiceCenterList  nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE eScheduler_ActualHours
    SET ActHours = coalesce((SELECT SUM(a.ActivityHours) FROM eInfra_AssignmentLog a
                             WHERE a.Company = eScheduler_ActualHours.Company
                               AND a.ServiceOrder = eScheduler_ActualHours.ServiceOrder
                               AND a.SegmentNo = eScheduler_ActualHours.SegmentNo
                               AND a.EmployeeCode = eScheduler_ActualHours.EmployeeCode
                               AND a.[Action] <> 'Dealloc'), 0),
        ModifiedOn = getutcdate()
    WHERE Company = @CompanyName
      AND charindex(ServiceCenter, @ServiceCenterList) > 0;

    INSERT INTO eScheduler_ActualHours (Company, ServiceCenter, ServiceOrder, SegmentNo, EmployeeCode, ActHours, ModifiedOn)
    SELECT a.Company, a.ServiceCenter, a.ServiceOrder, a.SegmentNo, a.EmployeeCode, SUM(a.ActivityHours), getutcdate()
    FROM eInfra_AssignmentLog a
    WHERE a.Company = @CompanyName
      AND charindex(a.ServiceCenter, @ServiceCenterList) > 0
      AND a.[Action] <> 'Dealloc'
      AND NOT EXISTS (SELECT 1 FROM eScheduler_ActualHours h
                      WHERE h.Company = a.Company AND h.ServiceOrder = a.ServiceOrder
                        AND h.SegmentNo = a.SegmentNo AND h.EmployeeCode = a.EmployeeCode)
    GROUP BY a.Company, a.ServiceCenter, a.ServiceOrder, a.SegmentNo, a.EmployeeCode;

    SELECT COUNT(*) AS TotalRowProc
    FROM eScheduler_ActualHours
    WHERE Company = @CompanyName
      AND charindex(ServiceCenter, @ServiceCenterList) > 0;
END
GO

-- =====================================================================================
-- Rows
-- =====================================================================================

-- -------------------------------------------------------------------------------------
-- Configuration. logfolder, enablelogging and eventlogger are left to App.config.
-- Folder paths are relative to the job's working directory.
-- -------------------------------------------------------------------------------------

-- common (every job): SMTP for error and summary mails, analytics service, instance push list.
-- instancepushjoblist: job ids whose successful runs are reported by instancepush/instancedump
-- instead of by the job itself; 14 = apiavailibilityarchive.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName, Description) VALUES
 ('SMTPServer',          '127.0.0.1',                             'common', 'common', 'SMTP host (port 25 is used while SSL is off)'),
 ('SMTPPort',            '25',                                    'common', 'common', 'SMTP port, used only with SSL'),
 ('SMTPSSLEnabled',      'false',                                 'common', 'common', NULL),
 ('SMTPUserName',        'jobs@eltavex.local',                    'common', 'common', 'also the sender of some mails: must be an address'),
 ('SMTPPassword',        'x',                                     'common', 'common', NULL),
 ('EmailFrom',           'jobs@eltavex.local',                    'common', 'common', NULL),
 ('EmailRecipient',      'ops@eltavex.local',                     'common', 'common', 'error and summary mails'),
 ('instancepushjoblist', '14',                                    'common', 'common', 'comma-separated job ids'),
 ('baseservice',         'http://127.0.0.1:18080/analytics/',     'common', 'eserviceanalytics', 'eServiceAnalytics API');

-- transactioncount (eltaVex transactioncount <app>): window in days and tenants per product.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('day',        '7',  'transactioncount', 'einspection'),
 ('tenantcode', 'T1', 'transactioncount', 'einspection'),
 ('day',        '7',  'transactioncount', 'escheduler'),
 ('tenantcode', 'T1', 'transactioncount', 'escheduler'),
 ('day',        '7',  'transactioncount', 'eserviceplus'),
 ('tenantcode', 'T1', 'transactioncount', 'eserviceplus'),
 ('day',        '7',  'transactioncount', 'eservicetech'),
 ('tenantcode', 'T1', 'transactioncount', 'eservicetech');

-- documentcount (eltaVex documentcount einspection|eservicetech).
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('day',        '7',  'documentcount', 'einspection'),
 ('tenantcode', 'T1', 'documentcount', 'einspection'),
 ('day',        '7',  'documentcount', 'eservicetech'),
 ('tenantcode', 'T1', 'documentcount', 'eservicetech');

-- datadeletion (eltaVex datadeletion einspection|einspectionplus); the idmupload job reads
-- this group too (imagefolderpath). Drive "/" is the root of the data folders' file system.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('TaskScheduler',           'eltaVex datadeletion',                 'datadeletion', 'common'),
 ('CustomerName',            'Eltavex Demo',                         'datadeletion', 'common'),
 ('Environment',             'local',                                'datadeletion', 'common'),
 ('SendACKmail',             'true',                                 'datadeletion', 'common'),
 ('Drive',                   '/',                                    'datadeletion', 'common'),
 ('baseservice',             'http://127.0.0.1:18080/einspection/',  'datadeletion', 'einspection'),
 ('imagefolderpath',         'data/einspection/images',              'datadeletion', 'einspection'),
 ('annotationfolderpath',    'data/einspection/annotations',         'datadeletion', 'einspection'),
 ('reportfolderpath',        'data/einspection/reports',             'datadeletion', 'einspection'),
 ('previewreportfolderpath', 'data/einspection/previewreports',      'datadeletion', 'einspection'),
 ('videofolderpath',         'data/einspection/videos',              'datadeletion', 'einspection'),
 ('signaturefolderpath',     'data/einspection/signatures',          'datadeletion', 'einspection'),
 ('priordays',               '0',                                    'datadeletion', 'einspection'),
 ('startdays',               '30',                                   'datadeletion', 'einspection'),
 ('dealercode',              'EV01',                                 'datadeletion', 'einspection'),
 ('documentfolderpath',      'data/einspectionplus/documents',       'datadeletion', 'einspectionplus'),
 ('reportfolderpath',        'data/einspectionplus/reports',         'datadeletion', 'einspectionplus'),
 ('priordays',               '0',                                    'datadeletion', 'einspectionplus'),
 ('startdays',               '30',                                   'datadeletion', 'einspectionplus'),
 ('baseservice',             'http://127.0.0.1:18080/eforms/',       'datadeletion', 'eforms'),
 ('tenantcode',              'T1',                                   'datadeletion', 'eforms');

-- servicecheck (eltaVex servicecheck idm): IDM token and search.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('CustomerName',    'Eltavex Demo',                 'servicecheck', 'idm'),
 ('Environment',     'local',                        'servicecheck', 'idm'),
 ('IDMservice',      'http://127.0.0.1:18080/idm/',  'servicecheck', 'idm'),
 ('IDMinforService', 'http://127.0.0.1:18080/idm/',  'servicecheck', 'idm');

-- idmupload (eltaVex idmupload <app>): IDM and the per-application acknowledgement URLs.
-- Domain/UID/PWD (impersonation) are not set.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('customername',         'Eltavex Demo',                             'idmupload', 'common'),
 ('environment',          'local',                                    'idmupload', 'common'),
 ('IDMservice',           'http://127.0.0.1:18080/idm/',              'idmupload', 'common'),
 ('IDMinforService',      'http://127.0.0.1:18080/idm/',              'idmupload', 'common'),
 ('AppAck_einspection',   'http://127.0.0.1:18080/ack/einspection',   'idmupload', 'einspection'),
 ('AppAck_eservicetech',  'http://127.0.0.1:18080/ack/eservicetech',  'idmupload', 'eservicetech'),
 ('AppAck_eserviceplus',  'http://127.0.0.1:18080/ack/eserviceplus',  'idmupload', 'eserviceplus');

-- mail / push / sms (GroupType "notification"; note that '%notification%' also matches the
-- visualnotification group below, whose tenantcode is the same).
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('tenantcode', 'T1', 'notification', 'common');

-- apiavailibilityarchive (eltaVex apiavailibilityarchive eserviceanalytics).
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('customername', 'Eltavex Demo', 'apiavailibilityarchive', 'eserviceanalytics'),
 ('environment',  'local',        'apiavailibilityarchive', 'eserviceanalytics');

-- instancepush / instancedump (eltaVex instancepush|instancedump eservicejob).
-- instancedump reports the runs of the last <period> minutes ending <priortime> minutes ago.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('customername', 'Eltavex Demo', 'instancepush', 'eservicejob'),
 ('environment',  'local',        'instancepush', 'eservicejob'),
 ('customername', 'Eltavex Demo', 'instancedump', 'eservicejob'),
 ('environment',  'local',        'instancedump', 'eservicejob'),
 ('period',       '1440',         'instancedump', 'eservicejob'),
 ('priortime',    '0',            'instancedump', 'eservicejob');

-- autoclockout (eltaVex autoclockout eservicetech): WCF OrganisationManager over https.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('wcftimeout',  '60',                       'autoclockout', 'eservicetech'),
 ('tenantcode',  'T1',                       'autoclockout', 'eservicetech'),
 ('baseservice', 'https://127.0.0.1:18443/', 'autoclockout', 'eservicetech');

-- notclockedout (eltaVex notclockedout eservicetech).
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('tenantcode', 'T1', 'notclockedoutusers', 'eservicetech');

-- lmsdetails (eltaVex lmsdetails lms): LMS request body (the licences of every customer that
-- is over-allocated), report mail subject and body.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('customername', 'Eltavex Demo',                      'lmsdetails', 'lms'),
 ('environment',  'local',                             'lmsdetails', 'lms'),
 ('request',      '{"overAllocatedOnly":true}',        'lmsdetails', 'lms'),
 ('subject',      '{%product%} licence report {%utcdate%}', 'lmsdetails', 'lms'),
 ('body',         '<p>Licence over-allocation for {%product%} on {%date%}:</p>{%details%}', 'lmsdetails', 'lms'),
 ('baseservice',  'http://127.0.0.1:18080/lms/',       'lmsdetails', 'lms');

-- visualnotification (eltaVex visualnotification escheduler): SPSuffix names
-- eScheduler_InsertUpdateActHrs_T1 (in this database, see above).
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('tenantcode', 'T1', 'visualnotification', 'escheduler'),
 ('SPSuffix',   'T1', 'visualnotification', 'escheduler');

-- einspectionplusanalytics (eltaVex einspectionplusanalytics einspectionplus): companies
-- (comma-separated) and the eForms module of eInspection+ transactions.
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('tenantcode', 'T1',   'einspectionplusanalytics', 'einspectionplus'),
 ('Company',    'EV01', 'einspectionplusanalytics', 'einspectionplus'),
 ('Module',     '2',    'einspectionplusanalytics', 'einspectionplus');

-- dataarchive (eltaVex dataarchive eservicetech): GroupType must be exactly "dataarchive".
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('tenantcode',            'T1',                 'dataarchive', 'eservicetech'),
 ('EmailRecipient_eforms', 'ops@eltavex.local',  'dataarchive', 'eforms');

-- eServicePlus utilities (eltaVex syncstaging|fetchsosarchive|updatedesc|newcolumn|
-- extractalarmcode|syncemployeename|eserviceplusnotif eserviceplus).
INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES
 ('tenantcode', 'T1', 'eserviceplussyncstaging',       'eserviceplus'),
 ('erptimeout', '30', 'eserviceplussyncstaging',       'eserviceplus'),
 ('tenantcode', 'T1', 'eserviceplusfetchsosarchive',   'eserviceplus'),
 ('erptimeout', '30', 'eserviceplusfetchsosarchive',   'eserviceplus'),
 ('tenantcode', 'T1', 'eserviceplusupdatedesc',        'eserviceplus'),
 ('erptimeout', '30', 'eserviceplusupdatedesc',        'eserviceplus'),
 ('tenantcode', 'T1', 'eserviceplusnewcolumn',         'eserviceplus'),
 ('erptimeout', '30', 'eserviceplusnewcolumn',         'eserviceplus'),
 ('tenantcode', 'T1', 'eserviceplusextractalarmcode',  'eserviceplus'),
 ('extractalarmcodeapi', 'http://127.0.0.1:18080/alarm/', 'eserviceplusextractalarmcode', 'eserviceplus'),
 ('batchSize',  '50', 'eserviceplusextractalarmcode',  'eserviceplus'),
 ('tenantcode', 'T1', 'eserviceplussyncempname',       'eserviceplus'),
 ('erptimeout', '30', 'eserviceplussyncempname',       'eserviceplus'),
 ('tenantcode', 'T1', 'eserviceplusnotif',             'eserviceplus'),
 ('erptimeout', '30', 'eserviceplusnotif',             'eserviceplus'),
 ('TimeZone',   'UTC', 'eserviceplusnotif',            'eserviceplus'),
 ('AttachmentsPath', 'data/attachments/', 'eserviceplusnotif', 'eserviceplus');

-- -------------------------------------------------------------------------------------
-- Tenant T1 (customer / environment of every job that loops over tenants).
-- -------------------------------------------------------------------------------------
INSERT INTO TenantCodeInfo (TenantCode, Customer, Environment, Domain, UID, PWD) VALUES
 ('T1', 'Eltavex Demo', 'local', NULL, NULL, NULL);

-- -------------------------------------------------------------------------------------
-- Notification vendors of tenant T1 (mail / push / sms jobs), for every application.
-- The APNS client PFX is the services stand-in's, seen from the README's run folder
-- (data/run -> data/services/tls); its default password.
-- -------------------------------------------------------------------------------------
INSERT INTO NotificationConfiguration (NotificationType, Vendor, TenantCode, ApplicationName, ConfigKey, ConfigValue) VALUES
 ('mail', 'servicemail', 'T1', 'common', 'smtpserver',          '127.0.0.1'),
 ('mail', 'servicemail', 'T1', 'common', 'smtpport',            '25'),
 ('mail', 'servicemail', 'T1', 'common', 'smtpsslenabled',      'false'),
 ('mail', 'servicemail', 'T1', 'common', 'smtpusername',        'jobs@eltavex.local'),
 ('mail', 'servicemail', 'T1', 'common', 'smtppassword',        'x'),
 ('push', 'apns',        'T1', 'common', 'certificatehostname', '127.0.0.1'),
 ('push', 'apns',        'T1', 'common', 'certificateport',     '12195'),
 ('push', 'apns',        'T1', 'common', 'certificatepath',     '../services/tls/apns-client.pfx'),
 ('push', 'apns',        'T1', 'common', 'certificatepassword', 'apns-stand-in'),
 ('push', 'fcm',         'T1', 'common', 'fcmservice',          'http://127.0.0.1:18080/fcm/send'),
 ('push', 'fcm',         'T1', 'common', 'googleapi',           'local-fcm-server-key'),
 ('push', 'fcm',         'T1', 'common', 'senderid',            '100000000001'),
 ('sms',  'twilio',      'T1', 'common', 'TwilioAccountSID',    'AC0123456789abcdef0123456789abcdef'),
 ('sms',  'twilio',      'T1', 'common', 'TwilioAuthToken',     '0123456789abcdef0123456789abcdef'),
 ('sms',  'twilio',      'T1', 'common', 'TwilioFromNumber',    '+15005550006'),
 ('sms',  'twilio',      'T1', 'common', 'TinyURLService',      'http://127.0.0.1:18080/short/');

-- -------------------------------------------------------------------------------------
-- Queued notifications, due 10 minutes ago.
--   1  mail  eserviceplus  first attempt
--   2  mail  eserviceplus  a retry (Attempt 1, failed): its recipients come from
--                          NotificationRecipient (one TO that failed, one CC)
--   3  push  eservicetech  apns (notificationTO = 64-hex device token, Body = APNS payload)
--   4  push  eservicetech  fcm  (Body = FCM request with {DEVICEID})
--   5  sms   einspection   twilio, OtherData = a link the job shortens
-- -------------------------------------------------------------------------------------
INSERT INTO Notification (NotificationType, Vendor, TenantCode, CreatedDate, Subject, Body, notificationTO, notificationCC, OtherData, NotificationFrom, Attachments, ScheduleDateTime, IsBodyHtml, ApplicationName, Priority, Status, Attempt) VALUES
 ('mail', 'servicemail', 'T1', getutcdate(), 'Work order SWO005137 assigned',
  '<p>Work order SWO005137 segment 1 has been assigned to you.</p>',
  'tech1@eltavex.local', 'ops@eltavex.local', NULL, 'jobs@eltavex.local', NULL,
  dateadd(minute, -10, getutcdate()), 1, 'eserviceplus', 1, 'open', 0),
 ('mail', 'servicemail', 'T1', getutcdate(), 'Work order SWO005141 reminder',
  'Work order SWO005141 segment 1 starts tomorrow.',
  'tech2@eltavex.local', 'ops@eltavex.local', NULL, 'jobs@eltavex.local', NULL,
  dateadd(minute, -10, getutcdate()), 0, 'eserviceplus', 2, 'failed', 1),
 ('push', 'apns', 'T1', getutcdate(), 'New job',
  '{"aps":{"alert":"New job SWO005137 assigned","sound":"default"}}',
  '0f1e2d3c4b5a69788796a5b4c3d2e1f00f1e2d3c4b5a69788796a5b4c3d2e1f0', NULL, NULL, NULL, NULL,
  dateadd(minute, -10, getutcdate()), 0, 'eservicetech', 1, 'open', 0),
 ('push', 'fcm', 'T1', getutcdate(), 'New job',
  '{"to":"{DEVICEID}","notification":{"title":"New job","body":"SWO005141 assigned"}}',
  'fcm-device-token-0001', NULL, NULL, NULL, NULL,
  dateadd(minute, -10, getutcdate()), 0, 'eservicetech', 1, 'open', 0),
 ('sms', 'twilio', 'T1', getutcdate(), 'Inspection report',
  'Your inspection report for unit U100 is ready:',
  '+15005550010', NULL, 'http://127.0.0.1:18080/einspection/report/1001', NULL, NULL,
  dateadd(minute, -10, getutcdate()), 0, 'einspection', 1, 'open', 0);

INSERT INTO NotificationRecipient (NotificationID, Recipient, RecipientType, ErrorMessage) VALUES
 (2, 'tech2@eltavex.local', 'TO', 'Mailbox unavailable'),
 (2, 'ops@eltavex.local',   'CC', NULL);

-- -------------------------------------------------------------------------------------
-- Queued documents for idmupload. The job reads FilePath + '\' + FileName: on Linux the
-- file named 'files\<FileName>' in data/ under the run folder.
-- -------------------------------------------------------------------------------------
INSERT INTO DocumentUpload (FileName, FilePath, FileAttributeObj, IsUploaded, TransactionNo, CreatedDate, ApplicationName, Status, TenantCode, OtherId, UserName, UserId, Attempt, SentAck, Company, DocSource) VALUES
 ('inspection_1001.jpg', 'data/files',
  '{"item":{"entityName":"eInspection_Image","attrs":{"attr":[{"name":"TransactionNo","value":"1001"},{"name":"Company","value":"EV01"}]},"resrs":{"res":[{"filename":"inspection_1001.jpg","base64":"BASE64STRING"}]},"acl":{"name":"Public"}}}',
  0, '1001', getutcdate(), 'einspection', 'open', 'T1', '1001', 'tech1', '1', 0, 0, 'EV01', 'image'),
 ('signoff_SWO005137_1.pdf', 'data/files',
  '{"item":{"entityName":"eServiceTech_Document","attrs":{"attr":[{"name":"ServiceOrder","value":"SWO005137"},{"name":"Segment","value":"1"}]},"resrs":{"res":[{"filename":"signoff_SWO005137_1.pdf","base64":"BASE64STRING"}]},"acl":{"name":"Public"}}}',
  0, 'SWO005137', getutcdate(), 'eservicetech', 'open', 'T1', 'SWO005137-1', 'tech1', 'EMP01', 0, 0, 'EV01', 'signoff');
GO

-- -------------------------------------------------------------------------------------
-- visualnotification: assignments of EV01 this week (SC01 and SC02; SWO005141 was
-- allocated to EMP02 and deallocated again).
-- -------------------------------------------------------------------------------------
INSERT INTO eInfra_AssignmentLog (ParentId, Company, ServiceCenter, ServiceOrder, SegmentNo, EmployeeCode, AssignmentStartDate, AssignmentEndDate, ActivityHours, [Action], CreatedOn, CreatedBy) VALUES
 (NULL, 'EV01', 'SC01', 'SWO005137', 1, 'EMP01', dateadd(hour, 2, getutcdate()), dateadd(hour, 6, getutcdate()), 4.00, 'Alloc',   dateadd(day, -1, getutcdate()), 'scheduler'),
 (NULL, 'EV01', 'SC01', 'SWO005141', 1, 'EMP02', dateadd(hour, 3, getutcdate()), dateadd(hour, 5, getutcdate()), 2.00, 'Alloc',   dateadd(day, -1, getutcdate()), 'scheduler'),
 (NULL, 'EV01', 'SC02', 'SWO005150', 1, 'EMP01', dateadd(day, 1, getutcdate()),  dateadd(day, 2, getutcdate()),  8.00, 'Alloc',   dateadd(day, -2, getutcdate()), 'scheduler'),
 (2,    'EV01', 'SC01', 'SWO005141', 1, 'EMP02', dateadd(hour, 3, getutcdate()), dateadd(hour, 5, getutcdate()), 2.00, 'Dealloc', dateadd(hour, -5, getutcdate()), 'scheduler'),
 (3,    'EV01', 'SC02', 'SWO005150', 1, 'EMP02', dateadd(day, 1, getutcdate()),  dateadd(day, 2, getutcdate()),  8.00, 'Realloc', dateadd(hour, -3, getutcdate()), 'scheduler');
GO
