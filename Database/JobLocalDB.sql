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
--     (12 parameters only, one of them named "@IsBodyHtml " with a trailing space).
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
    SELECT @NotificationType, @Vendor, @TenantCode, isnull(@CreatedDate, getutcdate()), @Subject, @Body, @NotificationFrom, @notificationTO, @notificationCC, @Attachments, isnull(@IsBodyHtml, 0), @ScheduleDateTime, isnull(@Priority, 0), @OtherData, @ApplicationName, isnull(@Status, 'open'), @StartDatetime, @SentDateTime, @DeliveryDateTime, isnull(@Attempt, 0)
    WHERE isnull(@NotificationId, 0) = 0;

    UPDATE Notification
    SET NotificationType = @NotificationType, Vendor = @Vendor, TenantCode = @TenantCode, CreatedDate = @CreatedDate,
        Subject = @Subject, Body = @Body, NotificationFrom = @NotificationFrom, notificationTO = @notificationTO,
        notificationCC = @notificationCC, Attachments = @Attachments, IsBodyHtml = isnull(@IsBodyHtml, 0),
        ScheduleDateTime = @ScheduleDateTime, Priority = isnull(@Priority, 0), OtherData = @OtherData,
        ApplicationName = @ApplicationName, Status = isnull(@Status, Status), StartDateTime = @StartDatetime,
        SentDateTime = @SentDateTime, DeliveryDateTime = @DeliveryDateTime, Attempt = isnull(@Attempt, 0)
    WHERE NotificationId = @NotificationId;

    SELECT CASE WHEN isnull(@NotificationId, 0) = 0 THEN CAST(scope_identity() AS int) ELSE @NotificationId END AS NotificationId;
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
    WHERE isnull(@RecipientID, 0) = 0;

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
    SELECT @FileName, @FilePath, @FileAttributeObj, isnull(@IsUploaded, 0), @TransactionNo, isnull(@CreatedDate, getutcdate()), @ApplicationName, isnull(@Status, 'open'), @Message, @TenantCode, @OtherId, @UserName, @UserId, @StartDatetime, isnull(@Attempt, 0), isnull(@SentAck, 0), @JobId, @PID, @AckDateTime, @UploadDatetime, @Company, @DocSource
    WHERE isnull(@DocumentID, 0) = 0;

    UPDATE DocumentUpload
    SET FileName = @FileName, FilePath = @FilePath, FileAttributeObj = @FileAttributeObj, IsUploaded = isnull(@IsUploaded, 0),
        TransactionNo = @TransactionNo, CreatedDate = isnull(@CreatedDate, CreatedDate), ApplicationName = @ApplicationName,
        Status = isnull(@Status, Status), Message = @Message, TenantCode = @TenantCode, OtherId = @OtherId,
        UserName = @UserName, UserId = @UserId, StartDatetime = @StartDatetime, Attempt = isnull(@Attempt, 0),
        SentAck = isnull(@SentAck, 0), JobId = @JobId, PId = @PID, AckDatetime = @AckDateTime,
        UploadDatetime = @UploadDatetime, Company = @Company, DocSource = @DocSource
    WHERE DocumentID = @DocumentID;

    SELECT CASE WHEN isnull(@DocumentID, 0) = 0 THEN CAST(scope_identity() AS int) ELSE @DocumentID END AS DocumentID;
END
GO
