-- =====================================================================================
-- eForms: the eForms database of tenant T1 (TenantData.eFormsConnString, app key "eform").
-- Form transactions of two modules: 1 = eServiceTech forms, 2 = eInspection+ forms.
--   einspectionplusanalytics einspectionplus (eInspectionPlusAnalyser), per company of
--   config "Company" and module of config "Module" (2):
--     eForms_Analyser_GetTransactionData    BHL media paths (result 1) and the custom API
--                                           base path used as report path (result 2)
--     eForms_Analyser_GetTransactionId      the company's submitted module-2 transactions
--     eForms_Analyser_GetTransactionRecord  one transaction: TemplateJson (answers),
--                                           AdditionalInfo (unit data), MappingValue
--                                           ("<product category>*<n>", must contain '*')
--   dataarchive eservicetech (eServiceTechFormsTransactionDataArchive, module "1"):
--     [eForms_GetTransactionDetailsForArchive]   transactions with their service order
--                                                (SOSSNumber) and the companies
--     [eForms_ArchiveTransactionbyTransactionID] moves one transaction to the archive
-- =====================================================================================

CREATE TABLE eForms_Transaction (
    TransactionId   int NOT NULL PRIMARY KEY,
    ModuleId        int NOT NULL,
    Company         varchar(6) NOT NULL,
    ServiceCenter   varchar(10) NULL,
    SOSSNumber      varchar(20) NULL,
    MappingValue    nvarchar(200) NULL,
    TemplateJson    nvarchar(max) NULL,
    AdditionalInfo  nvarchar(max) NULL,
    IsSubmitted     bit NOT NULL,
    ActivityTypeId  int NOT NULL,
    UserId          nvarchar(50) NULL,
    CreatedOn       datetime NOT NULL,
    ModifiedOn      datetime NULL
);
GO

CREATE TABLE eForms_TransactionArchive (
    TransactionId   int NOT NULL PRIMARY KEY,
    ModuleId        int NOT NULL,
    Company         varchar(6) NOT NULL,
    ServiceCenter   varchar(10) NULL,
    SOSSNumber      varchar(20) NULL,
    MappingValue    nvarchar(200) NULL,
    TemplateJson    nvarchar(max) NULL,
    AdditionalInfo  nvarchar(max) NULL,
    IsSubmitted     bit NOT NULL,
    ActivityTypeId  int NOT NULL,
    UserId          nvarchar(50) NULL,
    CreatedOn       datetime NOT NULL,
    ModifiedOn      datetime NULL,
    ArchivedOn      datetime NOT NULL
);
GO

-- Media folders per company, module and activity. BHLKey is "<app>_<activity>" with the
-- activities CheckIn, Inspection and CheckOut; BHLPath may hold {company}, {servicecenter},
-- {unitnumber}, {serialnumber} and {transactionid}.
CREATE TABLE eForms_BHLPath (
    BHLPathId  int IDENTITY(1,1) PRIMARY KEY,
    Company    varchar(6) NOT NULL,
    ModuleId   int NOT NULL,
    BHLKey     nvarchar(100) NOT NULL,
    BHLPath    nvarchar(500) NOT NULL
);
GO

CREATE TABLE eForms_Configuration (
    ConfigurationId  int IDENTITY(1,1) PRIMARY KEY,
    Company          varchar(6) NOT NULL,
    ConfigKey        nvarchar(100) NOT NULL,
    ConfigValue      nvarchar(500) NULL
);
GO

-- -------------------------------------------------------------------------------------
-- einspectionplusanalytics
-- -------------------------------------------------------------------------------------
CREATE PROCEDURE dbo.eForms_Analyser_GetTransactionData
    @Company  nvarchar(10),
    @Module   nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT BHLKey, BHLPath
    FROM eForms_BHLPath
    WHERE Company = @Company AND ModuleId = @Module
    ORDER BY BHLPathId;

    SELECT ConfigValue AS Value
    FROM eForms_Configuration
    WHERE Company = @Company AND ConfigKey = 'CustomAPIBasePath';
END
GO

-- The caller passes no module: the analyser reads eInspection+ transactions, module 2.
CREATE PROCEDURE dbo.eForms_Analyser_GetTransactionId
    @Company  nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TransactionId
    FROM eForms_Transaction
    WHERE Company = @Company AND ModuleId = 2 AND IsSubmitted = 1
    ORDER BY TransactionId;
END
GO

CREATE PROCEDURE dbo.eForms_Analyser_GetTransactionRecord
    @ResponseLinesID  nvarchar(20),
    @Company          nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT MappingValue, TemplateJson, AdditionalInfo, TransactionId, Company, ServiceCenter,
           IsSubmitted, ActivityTypeId, UserId, CreatedOn, ModifiedOn
    FROM eForms_Transaction
    WHERE TransactionId = @ResponseLinesID AND Company = @Company;
END
GO

-- -------------------------------------------------------------------------------------
-- dataarchive
-- -------------------------------------------------------------------------------------
CREATE PROCEDURE dbo.eForms_GetTransactionDetailsForArchive
    @ModuleId  nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT Company, SOSSNumber, TransactionId
    FROM eForms_Transaction
    WHERE ModuleId = @ModuleId AND SOSSNumber IS NOT NULL
    ORDER BY Company, TransactionId;

    SELECT DISTINCT Company
    FROM eForms_Transaction
    WHERE ModuleId = @ModuleId AND SOSSNumber IS NOT NULL;
END
GO

CREATE PROCEDURE dbo.eForms_ArchiveTransactionbyTransactionID
    @TransactionId  nvarchar(20),
    @ModuleId       nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO eForms_TransactionArchive (TransactionId, ModuleId, Company, ServiceCenter, SOSSNumber, MappingValue, TemplateJson, AdditionalInfo, IsSubmitted, ActivityTypeId, UserId, CreatedOn, ModifiedOn, ArchivedOn)
    SELECT TransactionId, ModuleId, Company, ServiceCenter, SOSSNumber, MappingValue, TemplateJson, AdditionalInfo, IsSubmitted, ActivityTypeId, UserId, CreatedOn, ModifiedOn, getutcdate()
    FROM eForms_Transaction
    WHERE TransactionId = @TransactionId AND ModuleId = @ModuleId;

    DELETE FROM eForms_Transaction
    WHERE TransactionId = @TransactionId AND ModuleId = @ModuleId;

    SELECT 'Archived' AS ArchiveStatus
    FROM eForms_TransactionArchive
    WHERE TransactionId = @TransactionId AND ModuleId = @ModuleId;
END
GO

-- =====================================================================================
-- Rows
-- =====================================================================================

-- einspectionplusanalytics: media paths of EV01 eInspection+ forms and the report API.
INSERT INTO eForms_BHLPath (Company, ModuleId, BHLKey, BHLPath) VALUES
 ('EV01', 2, 'eInspection_CheckIn',    'data/einspectionplus/{company}/{servicecenter}/{unitnumber}/checkin'),
 ('EV01', 2, 'eInspection_Inspection', 'data/einspectionplus/{company}/{servicecenter}/{unitnumber}/inspection'),
 ('EV01', 2, 'eInspection_CheckOut',   'data/einspectionplus/{company}/{servicecenter}/{unitnumber}/checkout');

INSERT INTO eForms_Configuration (Company, ConfigKey, ConfigValue) VALUES
 ('EV01', 'CustomAPIBasePath', 'http://127.0.0.1:18080/eforms/api/Report/');

-- Module 2 (eInspection+), company EV01: a check-in (text, radio and check-box answers) and
-- an inspection (drop-down answer, and a linked-items answer that the analyser stores in
-- SaveTransactionAttachmentData); 2003 is a draft (not submitted, not analysed).
-- Module 1 (eServiceTech), company EV01: transactions of service orders SWO004900,
-- SWO005137 and SWO005150 (see ERP.sql: 4900 and 5150 get archived, 5137 stays).
INSERT INTO eForms_Transaction (TransactionId, ModuleId, Company, ServiceCenter, SOSSNumber, MappingValue, TemplateJson, AdditionalInfo, IsSubmitted, ActivityTypeId, UserId, CreatedOn, ModifiedOn) VALUES
 (2001, 2, 'EV01', 'SC01', NULL, 'Forklift*2',
  '{"templateId":11,"templateCode":"CHKIN","templateName":"Forklift check-in","questionCategoryInfo":[{"questionCategoryId":1,"questionCategoryName":"General","questionCategorySequence":1,"questionInfo":[{"questionId":101,"questionNumber":"1","questionText":"Hour meter","answerTypeId":"1","answerType":"CtrlTextBox","comment":"","questionSequence":1,"selectedOption":[{"key":"1","value":"1250","comment":""}]},{"questionId":102,"questionNumber":"2","questionText":"Tyres in good condition","answerTypeId":"3","answerType":"CtrlRadioButton","comment":"","questionSequence":2,"selectedOption":[{"key":"1","value":"Yes","comment":"checked all four"}]},{"questionId":103,"questionNumber":"3","questionText":"Lights working","answerTypeId":"4","answerType":"CtrlCheckBox","comment":"","questionSequence":3,"selectedOption":[{"key":"1","value":"Head lights","comment":""},{"key":"2","value":"Beacon","comment":""}]}]}]}',
  '{"unitNo":"U500","SerialNumber":"SN500","Model":"FL25","ModelDescription":"2.5 t forklift","SONumber":"SWO005137","SOSNumber":"1","UserName":"tech1","EquipmentType":"Forklift"}',
  1, 2, 'tech1', dateadd(day, -1, getutcdate()), NULL),
 (2002, 2, 'EV01', 'SC01', NULL, 'all*1',
  '{"templateId":12,"templateCode":"INSP","templateName":"Forklift inspection","questionCategoryInfo":[{"questionCategoryId":2,"questionCategoryName":"Inspection","questionCategorySequence":1,"questionInfo":[{"questionId":201,"questionNumber":"1","questionText":"Mast condition","answerTypeId":"2","answerType":"CtrlDropDown","comment":"","questionSequence":1,"selectedOption":[{"key":"2","value":"Minor wear","comment":""}]},{"questionId":202,"questionNumber":"2","questionText":"Attachments on board","answerTypeId":"30","answerType":"CtrlLinkedId","comment":"","questionSequence":2,"selectedOption":[{"key":"1","value":"[{\"serialNo\":\"AT-01\",\"unitNo\":\"U501\",\"description\":\"Side shift\",\"comment\":\"ok\",\"isMissing\":\"false\"},{\"serialNo\":\"AT-02\",\"unitNo\":\"U502\",\"description\":\"Fork extension\",\"comment\":\"not on site\",\"isMissing\":\"true\"}]","comment":""}]}]}]}',
  '{"unitNo":"U500","SerialNumber":"SN500","Model":"FL25","UserName":"tech1"}',
  1, 3, 'tech1', dateadd(hour, -20, getutcdate()), dateadd(hour, -19, getutcdate())),
 (2003, 2, 'EV01', 'SC02', NULL, 'Forklift*2',
  '{"questionCategoryInfo":[]}', '{"unitNo":"U600"}',
  0, 2, 'tech2', getutcdate(), NULL),
 (1001, 1, 'EV01', 'SC01', 'SWO005137', NULL, '{}', '{}', 1, 2, 'EMP01', dateadd(day, -1, getutcdate()), NULL),
 (1002, 1, 'EV01', 'SC02', 'SWO005150', NULL, '{}', '{}', 1, 2, 'EMP01', dateadd(day, -3, getutcdate()), NULL),
 (1003, 1, 'EV01', 'SC01', 'SWO004900', NULL, '{}', '{}', 1, 4, 'EMP02', dateadd(day, -40, getutcdate()), NULL);
GO
