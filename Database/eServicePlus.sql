-- =====================================================================================
-- eServicePlus: the eServicePlus application database of tenant T1
-- (TenantData.eServicePlusConnString). Read and written with EF Core (LocalDbContext,
-- GenericRepository.SetContext(tenant, "eserviceplus")) by the eServicePlus utilities:
--   syncstaging, fetchsosarchive, updatedesc, newcolumn   MstSegmentData(+Archive)
--   extractalarmcode                                      mstSegmentTextAlarms, mstAlarmCode
--   syncemployeename                                      mstUser, mstEmployeeCalendar, MstEmployee
--   eserviceplusnotif                                     trnPendingNotificationLog, trnAssignmentLog,
--                                                         trnNotifSetup(+Advanced), trnNotifTemplateSetup,
--                                                         mstNotifTemplateAttribute
--   all of them and transactioncount eserviceplus         mstApplicationConfiguration,
--                                                         MstCompanyAndServiceCenterDetail (UserId 0)
-- Column types follow LocalDbContext: configured lengths (IsUnicode(false) -> varchar),
-- otherwise EF conventions (string -> nvarchar(max), DateTime -> datetime2, double -> float,
-- byte -> tinyint, short -> smallint, decimal -> decimal(18,2)).
-- Also the procedure eServicePlus_TransactionCount_T1 (transactioncount eserviceplus).
-- =====================================================================================

-- -------------------------------------------------------------------------------------
-- Configuration and companies
-- -------------------------------------------------------------------------------------
CREATE TABLE mstApplicationConfiguration (
    ConfigurationId    int IDENTITY(1,1) PRIMARY KEY,
    Module             tinyint NOT NULL,
    Company            varchar(5) NOT NULL,
    ServiceCenter      varchar(20) NOT NULL,
    [Key]              varchar(50) NOT NULL,
    Value              varchar(500) NOT NULL,
    ValueType          varchar(20) NULL,
    ConfigurationType  tinyint NOT NULL DEFAULT ((1)),
    Description        varchar(500) NULL,
    GroupName          varchar(50) NOT NULL,
    IsVisible          bit NOT NULL,
    IsEditable         bit NOT NULL,
    DefaultValue       varchar(500) NOT NULL,
    CreatedOn          datetime NOT NULL DEFAULT (getutcdate()),
    CreatedBy          varchar(50) NOT NULL,
    ModifiedOn         datetime NULL,
    ModifiedBy         varchar(50) NULL
);
GO

CREATE TABLE MstCompanyAndServiceCenterDetail (
    CompanyAndServiceCenterDetailId  int IDENTITY(1,1) PRIMARY KEY,
    UserId         int NOT NULL,
    Company        nvarchar(max) NULL,
    ServiceCenter  nvarchar(max) NULL,
    IsDelete       bit NOT NULL
);
GO

-- -------------------------------------------------------------------------------------
-- Service order segments (staging copy of the ERP) and their archive
-- -------------------------------------------------------------------------------------
CREATE TABLE MstSegmentData (
    SegmentDataId       int IDENTITY(1,1) PRIMARY KEY,
    Company             varchar(6) NOT NULL,
    SONo                varchar(9) NOT NULL,
    SOSNo               int NOT NULL,
    StatusCode          int NOT NULL,
    Status              varchar(20) NULL,
    SOHdrStatusCode     int NULL,
    SOHdrStatus         nvarchar(max) NULL,
    SegDesc             varchar(50) NULL,
    EquipDesc           varchar(50) NULL,
    SDate               datetime NULL,
    EDate               datetime NULL,
    Priority            int NULL,
    CompClass           varchar(10) NULL,
    CompDesc            varchar(50) NULL,
    Mfg                 char(6) NULL,
    MfgDesc             varchar(30) NULL,
    JobCode             varchar(8) NULL,
    JobDesc             varchar(50) NULL,
    Model               varchar(50) NULL,
    ModelDesc           varchar(50) NULL,
    SerialNo            varchar(21) NULL,
    UnitNo              varchar(16) NULL,
    PrmsDate            datetime NULL,
    CustCode            varchar(9) NULL,
    CustName            varchar(35) NULL,
    CustContact         varchar(9) NULL,
    CustUnit            varchar(16) NULL,
    InvToCustCode       varchar(9) NULL,
    InvToCustName       varchar(35) NULL,
    ServCntr            char(6) NOT NULL,
    ServCntrDesc        nvarchar(50) NULL,
    TechCode            varchar(20) NULL,
    TechName            nvarchar(100) NULL,
    ForemanCode         varchar(20) NULL,
    ForemanName         nvarchar(100) NULL,
    ActHours            float NULL,
    EstHours            float NULL,
    SchHours            float NULL,
    BOParts             float NULL,
    ActWar              int NULL,
    InActWar            int NULL,
    Percentage          float NULL,
    ServPlanning        datetime2 NULL,
    IsBlockedCredit     bit NOT NULL,
    IsBlockedEstHdr     bit NOT NULL,
    IsBlockedEstSeg     bit NOT NULL,
    AddressM            nvarchar(50) NULL,
    ApartNo             nvarchar(50) NULL,
    City                nvarchar(50) NULL,
    Country             nvarchar(50) NULL,
    State               nvarchar(10) NULL,
    County              nvarchar(10) NULL,
    CountyDesc          nvarchar(30) NULL,
    ZipCode             nvarchar(10) NULL,
    Area                nvarchar(10) NULL,
    HeaderAddressM      nvarchar(50) NULL,
    HeaderApartNo       nvarchar(50) NULL,
    HeaderCity          nvarchar(50) NULL,
    HeaderCountry       nvarchar(50) NULL,
    HeaderState         nvarchar(max) NULL,
    HeaderCounty        nvarchar(10) NULL,
    HeaderCountyDesc    nvarchar(30) NULL,
    HeaderZipCode       nvarchar(10) NULL,
    HeaderArea          nvarchar(10) NULL,
    AllocatedTechCount  int NOT NULL,
    WCode               nvarchar(max) NULL,
    Warranty            nvarchar(20) NULL,
    CreationDate        datetime NULL,
    SegCreationDate     datetime NULL,
    CreatedBy           varchar(9) NOT NULL,
    CreatedOn           datetime NOT NULL,
    ModifiedBy          varchar(9) NULL,
    ModifiedOn          datetime NULL,
    IsMonthlyOrder      bit NOT NULL,
    ServiceTypeCode     nvarchar(max) NULL,
    ServiceTypeDesc     nvarchar(max) NULL,
    HistEquipUnitNo     nvarchar(max) NULL,
    ProdCategoryCode    nvarchar(max) NULL,
    ProdCategoryDesc    nvarchar(max) NULL,
    ExeServCntr         nvarchar(max) NULL,
    ExeServCntrDesc     nvarchar(max) NULL
);
GO

-- Same columns except: ApartNo/HeaderApartNo/Country/HeaderCountry 10 wide, ServPlanning
-- NOT NULL, plus WarrAbtToExp and ArchiveDate. SegmentDataId is a new identity.
CREATE TABLE MstSegmentDataArchive (
    SegmentDataId       int IDENTITY(1,1) PRIMARY KEY,
    Company             varchar(6) NOT NULL,
    SONo                varchar(9) NOT NULL,
    SOSNo               int NOT NULL,
    StatusCode          int NOT NULL,
    SOHdrStatusCode     int NULL,
    SOHdrStatus         nvarchar(max) NULL,
    Status              varchar(20) NULL,
    SegDesc             varchar(50) NULL,
    EquipDesc           varchar(50) NULL,
    SDate               datetime NULL,
    EDate               datetime NULL,
    Priority            int NULL,
    CompClass           varchar(10) NULL,
    CompDesc            varchar(50) NULL,
    Mfg                 char(6) NULL,
    MfgDesc             varchar(30) NULL,
    JobCode             varchar(8) NULL,
    JobDesc             varchar(50) NULL,
    Model               varchar(50) NULL,
    ModelDesc           varchar(50) NULL,
    SerialNo            varchar(21) NULL,
    UnitNo              varchar(16) NULL,
    PrmsDate            datetime NULL,
    CustCode            varchar(9) NULL,
    CustName            varchar(35) NULL,
    CustContact         varchar(9) NULL,
    CustUnit            varchar(16) NULL,
    InvToCustCode       varchar(9) NULL,
    InvToCustName       varchar(35) NULL,
    ServCntr            char(6) NOT NULL,
    ServCntrDesc        nvarchar(50) NULL,
    TechCode            varchar(20) NULL,
    TechName            nvarchar(100) NULL,
    ForemanCode         varchar(20) NULL,
    ForemanName         nvarchar(100) NULL,
    ActHours            float NULL,
    EstHours            float NULL,
    SchHours            float NULL,
    BOParts             float NULL,
    ActWar              int NULL,
    InActWar            int NULL,
    Percentage          float NULL,
    WarrAbtToExp        int NULL,
    ServPlanning        datetime2 NOT NULL,
    IsBlockedCredit     bit NOT NULL,
    IsBlockedEstHdr     bit NOT NULL,
    IsBlockedEstSeg     bit NOT NULL,
    AddressM            nvarchar(50) NULL,
    ApartNo             nvarchar(10) NULL,
    City                nvarchar(50) NULL,
    Country             nvarchar(10) NULL,
    State               nvarchar(10) NULL,
    County              nvarchar(10) NULL,
    CountyDesc          nvarchar(30) NULL,
    ZipCode             nvarchar(10) NULL,
    Area                nvarchar(10) NULL,
    HeaderAddressM      nvarchar(50) NULL,
    HeaderApartNo       nvarchar(10) NULL,
    HeaderCity          nvarchar(50) NULL,
    HeaderCountry       nvarchar(10) NULL,
    HeaderState         nvarchar(max) NULL,
    HeaderCounty        nvarchar(10) NULL,
    HeaderCountyDesc    nvarchar(30) NULL,
    HeaderZipCode       nvarchar(10) NULL,
    HeaderArea          nvarchar(10) NULL,
    AllocatedTechCount  int NOT NULL,
    CreatedBy           varchar(9) NOT NULL,
    CreatedOn           datetime NOT NULL,
    ModifiedBy          varchar(9) NULL,
    ModifiedOn          datetime NULL,
    ArchiveDate         datetime NULL,
    WCode               nvarchar(max) NULL,
    Warranty            nvarchar(20) NULL,
    CreationDate        datetime NULL,
    SegCreationDate     datetime NULL,
    IsMonthlyOrder      bit NOT NULL,
    ServiceTypeCode     nvarchar(max) NULL,
    ServiceTypeDesc     nvarchar(max) NULL,
    HistEquipUnitNo     nvarchar(max) NULL,
    ProdCategoryCode    nvarchar(max) NULL,
    ProdCategoryDesc    nvarchar(max) NULL,
    ExeServCntr         nvarchar(max) NULL,
    ExeServCntrDesc     nvarchar(max) NULL
);
GO

-- -------------------------------------------------------------------------------------
-- Alarm codes (extractalarmcode). LocalDbContext maps ComplaintText and AlarmJson as
-- varchar(max); they are declared nvarchar(max) here (same data, and the only (max) form the
-- stand-in translates).
-- -------------------------------------------------------------------------------------
CREATE TABLE mstSegmentTextAlarms (
    Company        varchar(10) NOT NULL,
    SONo           varchar(10) NOT NULL,
    SOSNo          int NOT NULL,
    ComplaintText  nvarchar(max) NOT NULL,
    AlarmJson      nvarchar(max) NOT NULL,
    IsRedAlarm     bit NOT NULL,
    IsYellowAlarm  bit NOT NULL,
    IsGreenAlarm   bit NOT NULL,
    IsGrayAlarm    bit NOT NULL,
    RecordStatus   bit NOT NULL,
    ManufCode      varchar(10) NOT NULL,
    PRIMARY KEY (Company, SONo, SOSNo)
);
GO

CREATE TABLE mstAlarmCode (
    AlarmCode         varchar(10) NOT NULL PRIMARY KEY,
    AlarmColor        int NOT NULL,
    AlarmDescription  varchar(500) NOT NULL,
    OperatorAction    varchar(500) NOT NULL,
    ManufCode         varchar(10) NOT NULL,
    IsBracket         bit NOT NULL
);
GO

-- -------------------------------------------------------------------------------------
-- Users and employees (syncemployeename). mstUser.Shift: varchar(max) in LocalDbContext,
-- nvarchar(max) here (see above).
-- -------------------------------------------------------------------------------------
CREATE TABLE mstUser (
    UserId                int IDENTITY(1,1) PRIMARY KEY,
    UserName              varchar(30) NOT NULL,
    EmployeeCode          varchar(50) NOT NULL,
    EmpCompany            nvarchar(max) NULL,
    Password              varchar(100) NOT NULL,
    TechnicianType        varchar(20) NULL,
    Email                 varchar(50) NOT NULL,
    Culture               varchar(10) NOT NULL,
    TimeZone              varchar(200) NOT NULL,
    IsActive              bit NOT NULL,
    IxberiaDistributerId  varchar(50) NULL,
    IxberiaUserId         varchar(50) NULL,
    MobileView            bit NULL,
    MobileDeviceToken     varchar(500) NULL,
    MobileDeviceType      varchar(50) NULL,
    Shift                 nvarchar(max) NULL,
    LastActivityDate      datetime NULL,
    CreatedOn             datetime NOT NULL DEFAULT (getutcdate()),
    CreatedBy             varchar(50) NOT NULL,
    ModifiedOn            datetime NULL,
    ModifiedBy            varchar(20) NULL,
    IsDelete              bit NOT NULL,
    DeletedDate           datetime NULL,
    InActiveDate          datetime NULL,
    IsADUser              bit NULL,
    ForgotPwrdLinkDate    datetime NULL DEFAULT (getutcdate()),
    IsSuperAdmin          bit NULL
);
GO

CREATE TABLE mstEmployeeCalendar (
    EmployeeCalendarId  int IDENTITY(1,1) PRIMARY KEY,
    Company             varchar(50) NOT NULL,
    ServiceCenter       varchar(50) NOT NULL,
    EmployeeCode        varchar(50) NOT NULL,
    Type                nvarchar(30) NOT NULL,
    FromDate            datetime NOT NULL,
    FDFirstHalf         bit NOT NULL,
    FDSecHalf           bit NOT NULL,
    ToDate              datetime NOT NULL,
    TDFirstHalf         bit NOT NULL,
    TDSecHalf           bit NOT NULL,
    CreatedOn           datetime NOT NULL DEFAULT (getutcdate()),
    CreatedBy           varchar(50) NOT NULL,
    ModifiedOn          datetime NULL,
    ModifiedBy          varchar(50) NULL,
    IsDelete            bit NOT NULL
);
GO

CREATE TABLE MstEmployee (
    EmployeeId    int IDENTITY(1,1) PRIMARY KEY,
    EmployeeCode  nvarchar(max) NULL,
    EmployeeName  varchar(200) NULL,
    Company       varchar(5) NOT NULL,
    CreatedBy     varchar(200) NOT NULL,
    CreatedOn     datetime NOT NULL DEFAULT (getutcdate()),
    ModifiedBy    varchar(200) NULL,
    ModifiedOn    datetime NULL
);
GO

-- -------------------------------------------------------------------------------------
-- Assignment notifications (eserviceplusnotif; trnAssignmentLog also for transactioncount).
-- Only table and key are configured: every column follows EF conventions.
-- -------------------------------------------------------------------------------------
CREATE TABLE trnAssignmentLog (
    AssignmentLogId      int IDENTITY(1,1) PRIMARY KEY,
    ParentId             int NULL,
    Company              nvarchar(max) NULL,
    ServiceCenter        nvarchar(max) NULL,
    ServiceOrder         nvarchar(max) NULL,
    SegmentNo            int NOT NULL,
    [LineNo]             int NOT NULL,
    EmployeeCode         nvarchar(max) NULL,
    AssignmentStartDate  datetime2 NOT NULL,
    AssignmentEndDate    datetime2 NOT NULL,
    ActivityHours        decimal(18,2) NOT NULL,
    [Action]             nvarchar(max) NULL,
    UserTimeZone         nvarchar(max) NULL,
    CreatedOn            datetime2 NOT NULL,
    CreatedBy            nvarchar(max) NULL,
    ModifiedOn           datetime2 NULL,
    ModifiedBy           nvarchar(max) NULL,
    NotifyDate           datetime2 NULL
);
GO

-- SendTo: 2 technician, 3 foreman, 4 customer, 5 general to, 6 general cc.
-- NotifType: email or sms. ScheduleAt is UTC.
CREATE TABLE trnPendingNotificationLog (
    LogId            int IDENTITY(1,1) PRIMARY KEY,
    AssignmentLogId  int NOT NULL,
    CreatedBy        nvarchar(max) NULL,
    CreatedDate      datetime2 NOT NULL,
    ScheduleAt       datetime2 NOT NULL,
    IsSummarized     bit NOT NULL,
    SendTo           int NOT NULL,
    NotifType        nvarchar(max) NULL
);
GO

-- ModuleId 1 = eScheduler; FunctionalPointId 1 allocation, 2 deallocation, 3 reallocation.
CREATE TABLE trnNotifSetup (
    NotifSetupId       int IDENTITY(1,1) PRIMARY KEY,
    ModuleId           smallint NOT NULL,
    FunctionalPointId  int NOT NULL,
    IsDefault          bit NOT NULL,
    Company            nvarchar(max) NULL,
    ServiceCenter      nvarchar(max) NULL,
    CountryCode        nvarchar(max) NULL,
    EmailGenTo         nvarchar(max) NULL,
    EmailGenCc         nvarchar(max) NULL,
    SmsgenTo           nvarchar(max) NULL,
    SmsgenCc           nvarchar(max) NULL,
    IsDelete           bit NOT NULL,
    DeletedDate        datetime2 NULL,
    CreatedOn          datetime2 NOT NULL,
    CreatedBy          nvarchar(max) NULL,
    ModifiedOn         datetime2 NULL,
    ModifiedBy         nvarchar(max) NULL
);
GO

CREATE TABLE trnNotifSetupAdvanced (
    NotifSetupAdvId  int IDENTITY(1,1) PRIMARY KEY,
    NotifSetupId     int NOT NULL,
    SendToId         smallint NOT NULL,
    Email            nvarchar(max) NULL,
    EmailTime        nvarchar(max) NULL,
    EmailIsSum       bit NOT NULL,
    Sms              nvarchar(max) NULL,
    Smstime          nvarchar(max) NULL,
    SmsisSum         bit NOT NULL,
    Push             nvarchar(max) NULL,
    PushTime         nvarchar(max) NULL,
    PushIsSum        bit NOT NULL,
    IsDelete         bit NOT NULL,
    DeletedDate      datetime2 NULL,
    CreatedOn        datetime2 NOT NULL,
    CreatedBy        nvarchar(max) NULL,
    ModifiedOn       datetime2 NULL,
    ModifiedBy       nvarchar(max) NULL
);
GO

CREATE TABLE trnNotifTemplateSetup (
    TemplateSetupId    int IDENTITY(1,1) PRIMARY KEY,
    ModuleId           smallint NOT NULL,
    FunctionalPointId  int NOT NULL,
    IsDefault          bit NOT NULL,
    Culture            nvarchar(max) NULL,
    Company            nvarchar(max) NULL,
    ServiceCenter      nvarchar(max) NULL,
    Type               nvarchar(max) NULL,
    SendToId           smallint NOT NULL,
    IsSummarized       bit NOT NULL,
    Subject            nvarchar(max) NULL,
    Body               nvarchar(max) NULL,
    CreatedOn          datetime2 NOT NULL,
    CreatedBy          nvarchar(max) NULL,
    ModifiedOn         datetime2 NULL,
    ModifiedBy         nvarchar(max) NULL,
    IsDelete           bit NOT NULL,
    DeletedDate        datetime2 NULL,
    IsActive           bit NOT NULL,
    DeviceId           int NULL
);
GO

-- Column layout of the summary attachment (only read for summarised notifications).
CREATE TABLE mstNotifTemplateAttribute (
    TemplateAttributeId  int IDENTITY(1,1) PRIMARY KEY,
    FunctionalPointId    int NOT NULL,
    Type                 nvarchar(max) NULL,
    IsSummarized         bit NOT NULL,
    AttributeValue       nvarchar(max) NULL,
    IsActive             bit NOT NULL
);
GO

-- -------------------------------------------------------------------------------------
-- transactioncount eserviceplus: assignments since midnight UTC @Day days back (config
-- "day") per action (Allocation 5 Alloc, 6 Dealloc, 7 Realloc), company and service centre,
-- as the eScheduler count reads eInfra_AssignmentLog.
-- -------------------------------------------------------------------------------------
CREATE PROCEDURE dbo.eServicePlus_TransactionCount_T1
    @Day int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT Company, ServiceCenter, COUNT(*) AS TransactionCount, 5 AS Allocation
    FROM trnAssignmentLog
    WHERE CreatedOn >= dateadd(day, -@Day, CAST(getutcdate() AS date)) AND [Action] = 'Alloc'
    GROUP BY Company, ServiceCenter
    UNION ALL
    SELECT Company, ServiceCenter, COUNT(*) AS TransactionCount, 6 AS Allocation
    FROM trnAssignmentLog
    WHERE CreatedOn >= dateadd(day, -@Day, CAST(getutcdate() AS date)) AND [Action] = 'Dealloc'
    GROUP BY Company, ServiceCenter
    UNION ALL
    SELECT Company, ServiceCenter, COUNT(*) AS TransactionCount, 7 AS Allocation
    FROM trnAssignmentLog
    WHERE CreatedOn >= dateadd(day, -@Day, CAST(getutcdate() AS date)) AND [Action] = 'Realloc'
    GROUP BY Company, ServiceCenter;
END
GO

-- =====================================================================================
-- Rows
-- =====================================================================================

-- All eServicePlus utilities (eServicePlusMaster.GetInputData): every key must exist.
-- ShowSOSByStatus: status codes of live orders (1 Open, 2 Released, 3 In progress);
-- eServicePlusSuffix T1 names the ERP procedures eServicePlus_*_T1 and
-- eServicePlus_TransactionCount_T1; UseEltaVexJob true queues eserviceplusnotif messages
-- in JobLocalDB (eJob_SaveNotification) instead of sending them.
INSERT INTO mstApplicationConfiguration (Module, Company, ServiceCenter, [Key], Value, ValueType, ConfigurationType, Description, GroupName, IsVisible, IsEditable, DefaultValue, CreatedOn, CreatedBy) VALUES
 (1, 'EV01', 'ALL', 'BatchSize',                '100',                          'int',    1, 'rows per EF batch',              'eltaVex', 1, 1, '100',   getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'ShowSOSByStatus',          '1,2,3',                        'string', 1, 'live order status codes',        'eltaVex', 1, 1, '1,2,3', getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'AllowIsBlocked',           'No',                           'string', 1, 'Yes: blocked orders stay live',  'eltaVex', 1, 1, 'No',    getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'WarrantyExpNotify',        '30',                           'int',    1, 'days',                           'eltaVex', 1, 1, '30',    getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'AllowInActiveExpWarr',     'false',                        'bool',   1, NULL,                             'eltaVex', 1, 1, 'false', getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'eServicePlusSuffix',       'T1',                           'string', 1, 'ERP procedure suffix',           'eltaVex', 0, 0, 'T1',    getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'SMTPAuthPwd',              'x',                            'string', 1, NULL,                             'Mail',    0, 1, 'x',     getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'SMTPAuthUser',             'jobs@eltavex.local',           'string', 1, NULL,                             'Mail',    1, 1, 'jobs@eltavex.local', getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'SMTPPort',                 '25',                           'int',    1, NULL,                             'Mail',    1, 1, '25',    getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'SMTPServer',               '127.0.0.1',                    'string', 1, NULL,                             'Mail',    1, 1, '127.0.0.1', getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'IsSSL',                    'false',                        'bool',   1, NULL,                             'Mail',    1, 1, 'false', getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'AdminEmailId',             'admin@eltavex.local',          'string', 1, 'sender of notification mails',   'Mail',    1, 1, 'admin@eltavex.local', getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'IdmTokenAttributeService', 'http://127.0.0.1:18080/idm/',  'string', 1, 'IDM (sendSMS)',                  'eltaVex', 1, 1, 'http://127.0.0.1:18080/idm/', getutcdate(), 'setup'),
 (1, 'EV01', 'ALL', 'UseEltaVexJob',            'true',                         'bool',   1, 'queue notifications in eltaVex', 'eltaVex', 1, 1, 'true',  getutcdate(), 'setup');

-- Companies and service centres of the system user (UserId 0); user 5's row is not read.
INSERT INTO MstCompanyAndServiceCenterDetail (UserId, Company, ServiceCenter, IsDelete) VALUES
 (0, 'EV01', 'SC01', 0),
 (0, 'EV01', 'SC02', 0),
 (5, 'EV01', 'SC01', 0);

-- Staging segments as the last sync left them. Against ERP.sql:
--   SWO005137/1  unchanged status, older descriptions      -> updatedesc / syncstaging update it
--   SWO005141/1  Open here, In progress in the ERP         -> fetchsosarchive / syncstaging update it
--   SWO005150/1  In progress here, Closed (9) in the ERP   -> fetchsosarchive archives and deletes it
--   (SWO005160/1 exists only in the ERP                    -> syncstaging inserts it)
--   ServiceTypeCode/ServiceTypeDesc are empty (a column added later) -> newcolumn fills them
--   for the live segments SWO005137/1 and SWO005141/1.
INSERT INTO MstSegmentData (Company, SONo, SOSNo, StatusCode, Status, SegDesc, EquipDesc, SDate, EDate, Priority, CompClass, CompDesc, Mfg, MfgDesc, JobCode, JobDesc, Model, ModelDesc, SerialNo, UnitNo, PrmsDate, CustCode, CustName, CustContact, CustUnit, InvToCustCode, InvToCustName, ServCntr, ServCntrDesc, TechCode, TechName, ForemanCode, ForemanName, ActHours, EstHours, SchHours, BOParts, ActWar, InActWar, Percentage, ServPlanning, IsBlockedCredit, IsBlockedEstHdr, IsBlockedEstSeg, AddressM, ApartNo, City, Country, State, County, CountyDesc, ZipCode, Area, HeaderAddressM, HeaderApartNo, HeaderCity, HeaderCountry, HeaderState, HeaderCounty, HeaderCountyDesc, HeaderZipCode, HeaderArea, AllocatedTechCount, WCode, Warranty, CreationDate, SegCreationDate, CreatedBy, CreatedOn, IsMonthlyOrder, ServiceTypeCode, ServiceTypeDesc) VALUES
 ('EV01', 'SWO005137', 1, 2, 'Released',    'Engine service',  'Generator', dateadd(day, 1, getutcdate()), dateadd(day, 2, getutcdate()), 1, 'ENG', 'Engine',    'CAT', 'Caterpillar', 'J100', 'Service', 'C15', 'C15 engine',  'SN0001', 'U100', dateadd(day, 3, getutcdate()), 'CU001', 'Acme Rental', 'CC001', 'U100', 'CU001', 'Acme Rental', 'SC01', 'Service Centre 1', 'EMP01', 'Alex Tech', 'EMP10', 'Fran Foreman', 0, 4, 4, 0, 0, 0, 0, dateadd(day, 1, getutcdate()), 0, 0, 0, '1 Main St', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon', '62701', 'N', '1 Main St', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon', '62701', 'N', 1, 'W1', 'Standard', dateadd(day, -10, getutcdate()), dateadd(day, -10, getutcdate()), 'utility', dateadd(day, -10, getutcdate()), 0, NULL, NULL),
 ('EV01', 'SWO005141', 1, 1, 'Open',        'Hydraulics',      'Excavator', dateadd(day, 2, getutcdate()), dateadd(day, 3, getutcdate()), 2, 'HYD', 'Hydraulic', 'CAT', 'Caterpillar', 'J200', 'Repair',  '320', '320 excavator', 'SN0002', 'U200', dateadd(day, 4, getutcdate()), 'CU002', 'Beta Build',  'CC002', 'U200', 'CU002', 'Beta Build',  'SC01', 'Service Centre 1', 'EMP02', 'Sam Tech',  'EMP10', 'Fran Foreman', 0, 2, 2, 0, 0, 0, 0, dateadd(day, 2, getutcdate()), 0, 0, 0, '5 Oak Ave',  '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon', '62702', 'N', '5 Oak Ave',  '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon', '62702', 'N', 1, 'W1', 'Standard', dateadd(day, -8, getutcdate()), dateadd(day, -8, getutcdate()), 'utility', dateadd(day, -8, getutcdate()), 0, NULL, NULL),
 ('EV01', 'SWO005150', 1, 3, 'In progress', 'Annual check',    'Loader',    dateadd(day, -3, getutcdate()), dateadd(day, -1, getutcdate()), 3, 'GEN', 'General', 'CAT', 'Caterpillar', 'J300', 'Inspect', '950', '950 loader',  'SN0003', 'U300', dateadd(day, -1, getutcdate()), 'CU001', 'Acme Rental', 'CC001', 'U300', 'CU001', 'Acme Rental', 'SC02', 'Service Centre 2', 'EMP01', 'Alex Tech', 'EMP10', 'Fran Foreman', 8, 8, 8, 0, 0, 0, 100, dateadd(day, -3, getutcdate()), 0, 0, 0, '9 Elm Rd', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon', '62703', 'S', '9 Elm Rd', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon', '62703', 'S', 1, 'W1', 'Standard', dateadd(day, -20, getutcdate()), dateadd(day, -20, getutcdate()), 'utility', dateadd(day, -20, getutcdate()), 0, NULL, NULL);

-- extractalarmcode: complaint texts not processed yet (RecordStatus 0) and one already done.
INSERT INTO mstSegmentTextAlarms (Company, SONo, SOSNo, ComplaintText, AlarmJson, IsRedAlarm, IsYellowAlarm, IsGreenAlarm, IsGrayAlarm, RecordStatus, ManufCode) VALUES
 ('EV01', 'SWO005137', 1, 'Engine overheats, alarm E101 and E202 on the display', '', 0, 0, 0, 0, 0, 'CAT'),
 ('EV01', 'SWO005141', 1, 'Hydraulic pressure low, code E202',                     '', 0, 0, 0, 0, 0, 'CAT'),
 ('EV01', 'SWO005150', 1, 'Annual check, no alarms',                               '{"complaint":{"alarmCodes":[],"alarmReasonTexts":[],"namedEntities":{}}}', 0, 0, 1, 0, 1, 'CAT');

-- AlarmColor: 1 red, 2 yellow, 3 green. The codes are those the alarm-code API stand-in finds
-- (stubs/Services alarm/codes.json: E101, E202, F-17 for ACME only).
INSERT INTO mstAlarmCode (AlarmCode, AlarmColor, AlarmDescription, OperatorAction, ManufCode, IsBracket) VALUES
 ('E101', 1, 'Coolant temperature high', 'Stop the engine',            'CAT', 0),
 ('E202', 2, 'Hydraulic pressure low',   'Check the pump',             'CAT', 1),
 ('F-17', 3, 'Sensor fault',             'Replace at next service',    'ACME', 0);

-- syncemployeename: employees of mstUser (EmpCompany) and mstEmployeeCalendar; EMP01 is
-- already in MstEmployee with an old name (updated), EMP02 and EMP03 are new (inserted).
-- The admin user (EmpCompany '0') and the deleted user are not read.
INSERT INTO mstUser (UserName, EmployeeCode, EmpCompany, Password, TechnicianType, Email, Culture, TimeZone, IsActive, CreatedOn, CreatedBy, IsDelete) VALUES
 ('tech1', 'EMP01', 'EV01', 'x', 'Tech',  'tech1@eltavex.local', 'en-US', 'UTC', 1, getutcdate(), 'setup', 0),
 ('tech2', 'EMP02', 'EV01', 'x', 'Tech',  'tech2@eltavex.local', 'en-US', 'UTC', 1, getutcdate(), 'setup', 0),
 ('admin', 'ADM01', '0',    'x', NULL,    'admin@eltavex.local', 'en-US', 'UTC', 1, getutcdate(), 'setup', 0),
 ('gone',  'EMP09', 'EV01', 'x', 'Tech',  'gone@eltavex.local',  'en-US', 'UTC', 0, getutcdate(), 'setup', 1);

INSERT INTO mstEmployeeCalendar (Company, ServiceCenter, EmployeeCode, Type, FromDate, FDFirstHalf, FDSecHalf, ToDate, TDFirstHalf, TDSecHalf, CreatedOn, CreatedBy, IsDelete) VALUES
 ('EV01', 'SC01', 'EMP03', 'Leave', dateadd(day, 7, getutcdate()), 1, 1, dateadd(day, 8, getutcdate()), 1, 1, getutcdate(), 'setup', 0);

INSERT INTO MstEmployee (EmployeeCode, EmployeeName, Company, CreatedBy, CreatedOn) VALUES
 ('EMP01', 'A. Tech (old name)', 'EV01', 'utility', dateadd(day, -30, getutcdate()));

-- eserviceplusnotif and transactioncount eserviceplus: assignments of this week.
INSERT INTO trnAssignmentLog (ParentId, Company, ServiceCenter, ServiceOrder, SegmentNo, [LineNo], EmployeeCode, AssignmentStartDate, AssignmentEndDate, ActivityHours, [Action], UserTimeZone, CreatedOn, CreatedBy) VALUES
 (NULL, 'EV01', 'SC01', 'SWO005137', 1, 1, 'EMP01', dateadd(hour, 2, getutcdate()), dateadd(hour, 6, getutcdate()), 4.00, 'Alloc',   'UTC', dateadd(hour, -1, getutcdate()), 'scheduler'),
 (NULL, 'EV01', 'SC01', 'SWO005141', 1, 1, 'EMP02', dateadd(hour, 3, getutcdate()), dateadd(hour, 5, getutcdate()), 2.00, 'Alloc',   'UTC', dateadd(day, -1, getutcdate()),  'scheduler'),
 (2,    'EV01', 'SC01', 'SWO005141', 1, 1, 'EMP02', dateadd(hour, 3, getutcdate()), dateadd(hour, 5, getutcdate()), 2.00, 'Dealloc', 'UTC', dateadd(hour, -5, getutcdate()), 'scheduler');

-- eserviceplusnotif: e-mails to the technicians of assignments 1 (on its own) and 2 (in a
-- summary), due 5 minutes ago.
INSERT INTO trnPendingNotificationLog (AssignmentLogId, CreatedBy, CreatedDate, ScheduleAt, IsSummarized, SendTo, NotifType) VALUES
 (1, 'scheduler', dateadd(hour, -1, getutcdate()), dateadd(minute, -5, getutcdate()), 0, 2, 'email'),
 (2, 'scheduler', dateadd(hour, -1, getutcdate()), dateadd(minute, -5, getutcdate()), 1, 2, 'email');

-- Allocation notices (eScheduler module) for EV01/SC01, e-mail to the technician (summaries
-- with the summary template: EmailIsSum 1).
INSERT INTO trnNotifSetup (ModuleId, FunctionalPointId, IsDefault, Company, ServiceCenter, CountryCode, EmailGenTo, EmailGenCc, SmsgenTo, SmsgenCc, IsDelete, CreatedOn, CreatedBy) VALUES
 (1, 1, 1, 'EV01', 'SC01', '+1', '', 'ops@eltavex.local', '', '', 0, getutcdate(), 'setup');

INSERT INTO trnNotifSetupAdvanced (NotifSetupId, SendToId, Email, EmailTime, EmailIsSum, Sms, Smstime, SmsisSum, Push, PushTime, PushIsSum, IsDelete, CreatedOn, CreatedBy) VALUES
 (1, 2, 'Immediate', '0', 1, '', '', 0, '', '', 0, 0, getutcdate(), 'setup');

INSERT INTO trnNotifTemplateSetup (ModuleId, FunctionalPointId, IsDefault, Culture, Company, ServiceCenter, Type, SendToId, IsSummarized, Subject, Body, CreatedOn, CreatedBy, IsDelete, IsActive) VALUES
 (1, 1, 1, 'en-US', 'all', 'all', 'email', 2, 0,
  'Work order <%WorkOrder%> assigned',
  '<p>Work order <%WorkOrder%> for <%Customer%> has been assigned to you.</p><p>Start: <%StartDate%> End: <%EndDate%></p><p>Job: <%JobDescription%></p>',
  getutcdate(), 'setup', 0, 1),
 (1, 1, 1, 'en-US', 'all', 'all', 'email', 2, 1,
  'Your new assignments (<%WorkOrder%>)',
  '<p>Hi <%FirstName%>, these work orders have been assigned to you:</p><%AllocationDetails%>',
  getutcdate(), 'setup', 0, 1);

INSERT INTO mstNotifTemplateAttribute (FunctionalPointId, Type, IsSummarized, AttributeValue, IsActive) VALUES
 (1, 'email', 1, '<%WorkOrder%><%Customer%><%StartDate%><%EndDate%><%Duration%>', 1);
GO
