-- =====================================================================================
-- eInspectionPlusAnalyser: the analysis store of tenant T1
-- (TenantData.eInspectionPlusAnalyserConnString, app key "einspectionplusanalyzer").
-- Written by einspectionplusanalytics einspectionplus (eInspectionPlusAnalyser) for
-- every submitted eInspection+ transaction read from eForms:
--   Analyser_SaveMediaDetails       once per transaction: its media base paths
--   SaveTransactionData             once per answer (and per additional-info field);
--                                   returns CurrentTrnId, the new row's id
--   SaveTransactionAttachmentData   once per linked item of a CtrlLinkedId answer
--   SaveExceptionDetails            errors met while reading or saving a transaction
-- Table names are not in the code; each run adds rows again (nothing is de-duplicated).
-- =====================================================================================

CREATE TABLE Analyser_MediaDetails (
    MediaDetailId    int IDENTITY(1,1) PRIMARY KEY,
    ResponseLinesID  int NOT NULL,
    FormMasterId     int NOT NULL,
    QuestionId       int NOT NULL,
    ImageBasePath    nvarchar(500) NULL,
    ReportBasePath   nvarchar(500) NULL,
    VideoBasePath    nvarchar(500) NULL,
    CreatedOn        datetime NOT NULL DEFAULT (getutcdate())
);
GO

CREATE TABLE Analyser_TransactionData (
    TrnDtlId          int IDENTITY(1,1) PRIMARY KEY,
    ResponseLinesID   int NOT NULL,
    Company           varchar(10) NULL,
    ServiceCenter     varchar(10) NULL,
    UnitNo            nvarchar(50) NULL,
    SerialNo          nvarchar(50) NULL,
    Model             nvarchar(50) NULL,
    ProductCategory   nvarchar(100) NULL,
    OEM               nvarchar(50) NULL,
    EmployeeId        nvarchar(50) NULL,
    UserId            nvarchar(50) NULL,
    FormType          int NOT NULL,
    IsActive          bit NOT NULL,
    QuestionId        nvarchar(20) NULL,
    QuestionText      nvarchar(max) NULL,
    AnswerId          nvarchar(50) NULL,
    AnswerText        nvarchar(max) NULL,
    Comment           nvarchar(max) NULL,
    FieldType         nvarchar(50) NULL,
    TrnCreatedOn      datetime NULL,
    TrnModifiedOn     datetime NULL,
    CreatedOn         datetime NOT NULL,
    ReportBasePath    nvarchar(500) NULL,
    ImageBasePath     nvarchar(500) NULL,
    VideoBasePath     nvarchar(500) NULL,
    FormMasterId      int NOT NULL,
    AnswerType        nvarchar(50) NULL,
    QuestionCategory  nvarchar(200) NULL
);
GO

CREATE TABLE Analyser_TransactionAttachmentData (
    AttachmentId     int IDENTITY(1,1) PRIMARY KEY,
    TrnDtlId         int NOT NULL,
    QuestionId       nvarchar(20) NULL,
    ResponseLinesID  int NOT NULL,
    Comment          nvarchar(max) NULL,
    IsMissing        nvarchar(10) NULL,
    Description      nvarchar(500) NULL,
    RFIDTagNumber    nvarchar(50) NULL,
    SerialNo         nvarchar(50) NULL,
    UnitNo           nvarchar(50) NULL
);
GO

CREATE TABLE Analyser_ExceptionDetails (
    ExceptionId    int IDENTITY(1,1) PRIMARY KEY,
    Source         nvarchar(500) NULL,
    Message        nvarchar(max) NULL,
    StackTrace     nvarchar(max) NULL,
    ExceptionType  nvarchar(max) NULL,
    ProcedureName  nvarchar(128) NULL,
    RequestData    nvarchar(max) NULL,
    CreatedOn      datetime NOT NULL DEFAULT (getutcdate())
);
GO

CREATE PROCEDURE dbo.Analyser_SaveMediaDetails
    @ImageBasePath    nvarchar(500) = NULL,
    @ReportBasePath   nvarchar(500) = NULL,
    @VideoBasePath    nvarchar(500) = NULL,
    @ResponseLinesID  int,
    @FormMasterId     int,
    @QuestionId       int = 0
AS
BEGIN
    INSERT INTO Analyser_MediaDetails (ResponseLinesID, FormMasterId, QuestionId, ImageBasePath, ReportBasePath, VideoBasePath, CreatedOn)
    VALUES (@ResponseLinesID, @FormMasterId, coalesce(@QuestionId, 0), @ImageBasePath, @ReportBasePath, @VideoBasePath, getutcdate());
END
GO

CREATE PROCEDURE dbo.SaveTransactionData
    @ResponseLinesID   int,
    @Company           nvarchar(10) = NULL,
    @ServiceCenter     nvarchar(10) = NULL,
    @UnitNo            nvarchar(50) = NULL,
    @SerialNo          nvarchar(50) = NULL,
    @Model             nvarchar(50) = NULL,
    @ProductCategory   nvarchar(100) = NULL,
    @OEM               nvarchar(50) = NULL,
    @EmployeeId        nvarchar(50) = NULL,
    @UserId            nvarchar(50) = NULL,
    @FormType          int = 0,
    @IsActive          bit = 0,
    @QuestionId        nvarchar(20) = NULL,
    @QuestionText      nvarchar(max) = NULL,
    @AnswerId          nvarchar(50) = NULL,
    @AnswerText        nvarchar(max) = NULL,
    @Comment           nvarchar(max) = NULL,
    @FieldType         nvarchar(50) = NULL,
    @TrnCreatedOn      datetime = NULL,
    @TrnModifiedOn     datetime = NULL,
    @CreatedOn         datetime = NULL,
    @ReportBasePath    nvarchar(500) = NULL,
    @ImageBasePath     nvarchar(500) = NULL,
    @VideoBasePath     nvarchar(500) = NULL,
    @FormMasterId      int = 0,
    @AnswerType        nvarchar(50) = NULL,
    @QuestionCategory  nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO Analyser_TransactionData (ResponseLinesID, Company, ServiceCenter, UnitNo, SerialNo, Model, ProductCategory, OEM, EmployeeId, UserId, FormType, IsActive, QuestionId, QuestionText, AnswerId, AnswerText, Comment, FieldType, TrnCreatedOn, TrnModifiedOn, CreatedOn, ReportBasePath, ImageBasePath, VideoBasePath, FormMasterId, AnswerType, QuestionCategory)
    VALUES (@ResponseLinesID, @Company, @ServiceCenter, @UnitNo, @SerialNo, @Model, @ProductCategory, @OEM, @EmployeeId, @UserId, coalesce(@FormType, 0), coalesce(@IsActive, 0), @QuestionId, @QuestionText, @AnswerId, @AnswerText, @Comment, @FieldType, @TrnCreatedOn, @TrnModifiedOn, coalesce(@CreatedOn, getutcdate()), @ReportBasePath, @ImageBasePath, @VideoBasePath, coalesce(@FormMasterId, 0), @AnswerType, @QuestionCategory);

    SELECT CAST(scope_identity() AS int) AS CurrentTrnId;
END
GO

CREATE PROCEDURE dbo.SaveTransactionAttachmentData
    @TrnDtlId         int,
    @QuestionId       nvarchar(20) = NULL,
    @ResponseLinesID  int,
    @Comment          nvarchar(max) = NULL,
    @IsMissing        nvarchar(10) = NULL,
    @Description      nvarchar(500) = NULL,
    @RFIDTagNumber    nvarchar(50) = NULL,
    @SerialNo         nvarchar(50) = NULL,
    @UnitNo           nvarchar(50) = NULL
AS
BEGIN
    INSERT INTO Analyser_TransactionAttachmentData (TrnDtlId, QuestionId, ResponseLinesID, Comment, IsMissing, Description, RFIDTagNumber, SerialNo, UnitNo)
    VALUES (@TrnDtlId, @QuestionId, @ResponseLinesID, @Comment, @IsMissing, @Description, @RFIDTagNumber, @SerialNo, @UnitNo);
END
GO

-- @ExceptionType: the caller passes e.InnerException (an Exception object, usually null).
CREATE PROCEDURE dbo.SaveExceptionDetails
    @Source         nvarchar(500) = NULL,
    @Message        nvarchar(max) = NULL,
    @StackTrace     nvarchar(max) = NULL,
    @ExceptionType  nvarchar(max) = NULL,
    @ProcedureName  nvarchar(128) = NULL,
    @RequestData    nvarchar(max) = NULL
AS
BEGIN
    INSERT INTO Analyser_ExceptionDetails (Source, Message, StackTrace, ExceptionType, ProcedureName, RequestData, CreatedOn)
    VALUES (@Source, @Message, @StackTrace, @ExceptionType, @ProcedureName, @RequestData, getutcdate());
END
GO
