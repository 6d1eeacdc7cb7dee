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
-- transactioncount eserviceplus: assignments of the last @Day days per action
-- (Allocation 5 Alloc, 6 Dealloc, 7 Realloc), company and service centre.
-- The code runs "[dbo].[eServicePlus_TransactionCount_<eServicePlusSuffix>]" as command
-- text, so @Day is not passed: the default applies.
-- -------------------------------------------------------------------------------------
CREATE PROCEDURE dbo.eServicePlus_TransactionCount_T1
    @Day int = 7
AS
BEGIN
    SET NOCOUNT ON;
    SELECT Company, ServiceCenter, COUNT(*) AS TransactionCount, 5 AS Allocation
    FROM trnAssignmentLog
    WHERE CreatedOn >= dateadd(day, -@Day, getutcdate()) AND [Action] = 'Alloc'
    GROUP BY Company, ServiceCenter
    UNION ALL
    SELECT Company, ServiceCenter, COUNT(*) AS TransactionCount, 6 AS Allocation
    FROM trnAssignmentLog
    WHERE CreatedOn >= dateadd(day, -@Day, getutcdate()) AND [Action] = 'Dealloc'
    GROUP BY Company, ServiceCenter
    UNION ALL
    SELECT Company, ServiceCenter, COUNT(*) AS TransactionCount, 7 AS Allocation
    FROM trnAssignmentLog
    WHERE CreatedOn >= dateadd(day, -@Day, getutcdate()) AND [Action] = 'Realloc'
    GROUP BY Company, ServiceCenter;
END
GO
