-- =====================================================================================
-- ERP: the ERP database of tenant T1 (TenantData.ERPConnString). Stands in for the ERP
-- views behind the procedures the jobs call; only what the jobs read is kept.
--   ERPMaster, procedures [dbo].[eServicePlus_<name>_<suffix>] with the suffix of
--   eServicePlus config key eServicePlusSuffix = T1:
--     eServicePlus_GetAllServiceOrderSegments_T1      syncstaging, newcolumn
--     eServicePlus_GetAllSOSStatus_T1                 fetchsosarchive
--     eServicePlus_GetAllSOSUpdatedDescripton_T1      updatedesc   (sic "Descripton")
--     eServicePlus_GetEmpName_T1                      syncemployeename
--     eServicePlus_GetEmployeeDetails_T1              eserviceplusnotif
--     eServicePlus_GetServiceOrderSegmentDetails_T1   eserviceplusnotif
--     eServicePlus_GetWorkOrderForeman_T1             eserviceplusnotif
--   DataArchive: [eForms_GetServiceOrderDetails]    dataarchive eservicetech
-- List parameters come in quoted: @ServCntrList 'SC01','SC02', @EmpCode 'EMP01','EMP02','',
-- @ServiceOrder 'SWO005137','SWO005150'; @OrderStatusCode is a plain list such as 1,2,3.
-- A code matches when it occurs in the list (charindex), which is exact for the codes below.
-- @LastSyncDate, @WarrantyExpDays, @AllowExpWarranty and @CallFrom are accepted and not used:
-- every call returns the current state.
-- ERPMaster opens these with DBHelper.DatabaseType.ERPDB, which selects ERPConnString.
-- =====================================================================================

-- Service order headers (status read by dataarchive).
CREATE TABLE ERP_ServiceOrder (
    Company  varchar(6) NOT NULL,
    SONo     varchar(9) NOT NULL,
    Status   varchar(20) NOT NULL,
    PRIMARY KEY (Company, SONo)
);
GO

-- Service order segments, with the ERP's column names (Manuf, InvCustCode, ...).
CREATE TABLE ERP_ServiceOrderSegment (
    Company             varchar(6) NOT NULL,
    SONo                varchar(9) NOT NULL,
    SOSNo               int NOT NULL,
    StatusCode          int NOT NULL,
    Status              varchar(20) NOT NULL,
    SegDesc             varchar(50) NULL,
    EquipDesc           varchar(50) NULL,
    SDate               datetime NOT NULL,
    EDate               datetime NOT NULL,
    Priority            int NOT NULL,
    CompClass           varchar(10) NULL,
    CompDesc            varchar(50) NULL,
    Manuf               varchar(6) NULL,
    ManufDesc           varchar(30) NULL,
    JobCode             varchar(8) NULL,
    JobDesc             varchar(50) NULL,
    Model               varchar(50) NULL,
    ModelDesc           varchar(50) NULL,
    SerialNo            varchar(21) NULL,
    UnitNo              varchar(16) NULL,
    PrmsDate            datetime NOT NULL,
    CustCode            varchar(9) NULL,
    CustName            varchar(35) NULL,
    CustContact         varchar(9) NULL,
    CustContactName     nvarchar(50) NULL,
    CustCulture         varchar(5) NULL,
    CustEmailId         nvarchar(100) NULL,
    CustMobile          varchar(20) NULL,
    CustUnit            varchar(16) NULL,
    InvCustCode         varchar(9) NULL,
    InvCustName         varchar(35) NULL,
    ServCntr            varchar(6) NOT NULL,
    ServCntrDesc        nvarchar(50) NULL,
    ServRepCode         varchar(20) NULL,
    ServRepName         nvarchar(100) NULL,
    TechCode            varchar(20) NULL,
    TechName            nvarchar(100) NULL,
    ForemanCode         varchar(20) NULL,
    ForemanName         nvarchar(100) NULL,
    ActHours            float NOT NULL,
    EstHours            float NOT NULL,
    SchHours            float NOT NULL,
    BOParts             float NOT NULL,
    ActWar              int NOT NULL,
    InActWar            int NOT NULL,
    Percentage          float NOT NULL,
    ServPlanning        datetime NOT NULL,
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
    HeaderState         nvarchar(10) NULL,
    HeaderCounty        nvarchar(10) NULL,
    HeaderCountyDesc    nvarchar(30) NULL,
    HeaderZipCode       nvarchar(10) NULL,
    HeaderArea          nvarchar(10) NULL,
    AllocatedTechCount  int NOT NULL,
    WCode               nvarchar(20) NULL,
    Warranty            nvarchar(20) NULL,
    CreationDate        datetime NULL,
    SegCreationDate     datetime NULL,
    IsMonthlyOrder      bit NOT NULL,
    ServiceTypeCode     nvarchar(10) NULL,
    ServiceTypeDesc     nvarchar(50) NULL,
    Complaint           nvarchar(500) NULL,
    Cause               nvarchar(500) NULL,
    Correction          nvarchar(500) NULL,
    PRIMARY KEY (Company, SONo, SOSNo)
);
GO

CREATE TABLE ERP_Employee (
    Company         varchar(6) NOT NULL,
    EmpCode         varchar(20) NOT NULL,
    EmpName         nvarchar(100) NOT NULL,
    EmpEmailId      nvarchar(100) NULL,
    EmpCulture      varchar(5) NULL,
    EmpMobile1      varchar(20) NULL,
    EmpMobile2      varchar(20) NULL,
    ForemanCode     varchar(20) NULL,
    ForemanName     nvarchar(100) NULL,
    ForemanCulture  varchar(5) NULL,
    ForemanEmailId  nvarchar(100) NULL,
    PRIMARY KEY (Company, EmpCode)
);
GO

-- -------------------------------------------------------------------------------------
-- syncstaging / newcolumn: the company's segments in the given service centres whose status
-- is in @OrderStatusCode (result 1), and status-only changes, StatusCode 0 (result 2).
-- -------------------------------------------------------------------------------------
CREATE PROCEDURE dbo.eServicePlus_GetAllServiceOrderSegments_T1
    @CallFrom          nvarchar(50) = NULL,
    @Company           nvarchar(10),
    @ServCntrList      nvarchar(max),
    @LastSyncDate      nvarchar(50) = NULL,
    @OrderStatusCode   nvarchar(200),
    @WarrantyExpDays   nvarchar(10) = NULL,
    @AllowExpWarranty  nvarchar(10) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT SONo, SOSNo, StatusCode, Status, SegDesc, EquipDesc, SDate, EDate, Priority,
           CompClass, CompDesc, Manuf, ManufDesc, JobCode, JobDesc, Model, ModelDesc, SerialNo, UnitNo,
           PrmsDate, CustCode, CustName, CustContact, CustUnit, InvCustCode, InvCustName,
           ServCntr, ServCntrDesc, TechCode, TechName, ForemanCode, ForemanName,
           ActHours, EstHours, SchHours, BOParts, ActWar, InActWar, Percentage, ServPlanning,
           IsBlockedCredit, IsBlockedEstHdr, IsBlockedEstSeg,
           AddressM, ApartNo, City, Country, State, County, CountyDesc, ZipCode, Area,
           HeaderAddressM, HeaderApartNo, HeaderCity, HeaderCountry, HeaderState, HeaderCounty,
           HeaderCountyDesc, HeaderZipCode, HeaderArea,
           AllocatedTechCount, WCode, Warranty, CreationDate, SegCreationDate, IsMonthlyOrder,
           ServiceTypeCode, ServiceTypeDesc
    FROM ERP_ServiceOrderSegment
    WHERE Company = @Company
      AND charindex(ServCntr, @ServCntrList) > 0
      AND charindex(CAST(StatusCode AS varchar(10)), @OrderStatusCode) > 0
    ORDER BY SONo, SOSNo;

    SELECT SONo, SOSNo, StatusCode, Status
    FROM ERP_ServiceOrderSegment
    WHERE Company = @Company
      AND charindex(ServCntr, @ServCntrList) > 0
      AND StatusCode = 0
    ORDER BY SONo, SOSNo;
END
GO

-- fetchsosarchive: status and block flags of the company's segments in the service centres.
CREATE PROCEDURE dbo.eServicePlus_GetAllSOSStatus_T1
    @Company       nvarchar(10),
    @ServCntrList  nvarchar(max),
    @LastSyncDate  nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT SONo, SOSNo, StatusCode, Status, ServCntr, ServCntrDesc,
           IsBlockedCredit, IsBlockedEstHdr, IsBlockedEstSeg
    FROM ERP_ServiceOrderSegment
    WHERE Company = @Company
      AND charindex(ServCntr, @ServCntrList) > 0
    ORDER BY SONo, SOSNo;
END
GO

-- updatedesc: current descriptions of the company's live segments (blocked segments only
-- with @AllowIsBlocked 'yes', eServicePlus config AllowIsBlocked lower-cased).
CREATE PROCEDURE dbo.eServicePlus_GetAllSOSUpdatedDescripton_T1
    @Company          nvarchar(10),
    @OrderStatusCode  nvarchar(200),
    @AllowIsBlocked   nvarchar(10) = 'no'
AS
BEGIN
    SET NOCOUNT ON;
    SELECT SONo, SOSNo, EquipDesc, CompDesc, ManufDesc AS MfgDesc, JobDesc, CustName,
           InvCustName AS InvToCustName, ServCntrDesc, TechName, ForemanName, CountyDesc,
           SegDesc, ModelDesc, HeaderCountyDesc
    FROM ERP_ServiceOrderSegment
    WHERE Company = @Company
      AND charindex(CAST(StatusCode AS varchar(10)), @OrderStatusCode) > 0
      AND (@AllowIsBlocked = 'yes' OR (IsBlockedCredit = 0 AND IsBlockedEstHdr = 0 AND IsBlockedEstSeg = 0))
    ORDER BY SONo, SOSNo;
END
GO

-- syncemployeename: names of the listed employees.
CREATE PROCEDURE dbo.eServicePlus_GetEmpName_T1
    @Company  nvarchar(10),
    @EmpCode  nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT EmpCode, EmpName
    FROM ERP_Employee
    WHERE Company = @Company
      AND charindex(EmpCode, @EmpCode) > 0
    ORDER BY EmpCode;
END
GO

-- eserviceplusnotif: one employee with foreman and contact data.
CREATE PROCEDURE dbo.eServicePlus_GetEmployeeDetails_T1
    @Company  nvarchar(10),
    @EmpCode  nvarchar(20)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT EmpName, EmpEmailId, EmpCulture, ForemanCode, ForemanName, ForemanCulture,
           ForemanEmailId, EmpMobile1, EmpMobile2
    FROM ERP_Employee
    WHERE Company = @Company AND EmpCode = @EmpCode;
END
GO

-- eserviceplusnotif: one segment in the shape of ServiceOrderSegmentDetails.
CREATE PROCEDURE dbo.eServicePlus_GetServiceOrderSegmentDetails_T1
    @Company         nvarchar(10),
    @ServiceOrder    nvarchar(20),
    @ServiceSegment  nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT SONo, SOSNo,
           ServCntrDesc AS ServiceOfficeDesc, Status AS SegStatus,
           CASE WHEN IsBlockedCredit = 1 OR IsBlockedEstHdr = 1 OR IsBlockedEstSeg = 1 THEN 'Y' ELSE 'N' END AS Blocked,
           ServCntr AS ServiceOfficeCode,
           CustCode, CustName, CustContact AS CustContactCode, CustContactName, CustCulture, CustEmailId, CustMobile,
           ServRepCode, ServRepName, CustUnit, UnitNo, EquipDesc AS UnitDesc, Model AS ModelNo, ModelDesc, SerialNo,
           CompClass, CompDesc, Manuf AS ManufCode, ManufDesc, JobCode, JobDesc,
           ServiceTypeCode AS ServiceType, ServiceTypeDesc,
           CustCode AS WorksiteAddrCode, AddressM AS WorkSiteAddr, City AS Location, SegDesc AS SegmentDesc,
           SDate AS StartTime, EDate AS EndTime, SerialNo AS SerializeCode, ModelDesc AS SerializeName,
           PrmsDate AS PromiseDate, Complaint, Cause, Correction, Warranty AS Coverage,
           SegCreationDate AS SOSCreatedDate, Priority AS ProblemPriority,
           AddressM AS WorkAddr1, HeaderAddressM AS WorkAddr2, ApartNo AS WorkAptNum, City AS WorkCity,
           ZipCode AS WorkPost, State AS WorkState, ZipCode AS WorkZip, Country AS WorkCntry,
           County AS WorkCounty, Area AS WorkArea, EstHours
    FROM ERP_ServiceOrderSegment
    WHERE Company = @Company AND SONo = @ServiceOrder AND SOSNo = @ServiceSegment;
END
GO

-- eserviceplusnotif: foreman of the segment and of the order (at most one row).
CREATE PROCEDURE dbo.eServicePlus_GetWorkOrderForeman_T1
    @Company         nvarchar(10),
    @ServiceOrder    nvarchar(20),
    @ServiceSegment  nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ForemanCode AS WOForemanSeg, ForemanCode AS WOForemanHdr, ForemanName AS WOForemanHdrName
    FROM ERP_ServiceOrderSegment
    WHERE Company = @Company AND SONo = @ServiceOrder AND SOSNo = @ServiceSegment;
END
GO

-- dataarchive: ERP status of the listed service orders (one row per order).
CREATE PROCEDURE dbo.eForms_GetServiceOrderDetails
    @Company       nvarchar(10),
    @ServiceOrder  nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT SONo AS SONumber, Status
    FROM ERP_ServiceOrder
    WHERE Company = @Company
      AND charindex(SONo, @ServiceOrder) > 0
    ORDER BY SONo;
END
GO

-- =====================================================================================
-- Rows (company EV01, service centres SC01 and SC02; compare eServicePlus.sql)
-- =====================================================================================

-- dataarchive archives the eForms transactions of orders that are not Open, Released or
-- Completed: SWO005150 (Closed) and SWO004900 (Invoiced).
INSERT INTO ERP_ServiceOrder (Company, SONo, Status) VALUES
 ('EV01', 'SWO004900', 'Invoiced'),
 ('EV01', 'SWO005137', 'Released'),
 ('EV01', 'SWO005141', 'Open'),
 ('EV01', 'SWO005150', 'Closed'),
 ('EV01', 'SWO005160', 'Open');

-- SWO005137/1 Released, new descriptions; SWO005141/1 now In progress; SWO005150/1 Closed
-- (9, not a live status); SWO005160/1 new and Open.
INSERT INTO ERP_ServiceOrderSegment (Company, SONo, SOSNo, StatusCode, Status, SegDesc, EquipDesc, SDate, EDate, Priority, CompClass, CompDesc, Manuf, ManufDesc, JobCode, JobDesc, Model, ModelDesc, SerialNo, UnitNo, PrmsDate, CustCode, CustName, CustContact, CustContactName, CustCulture, CustEmailId, CustMobile, CustUnit, InvCustCode, InvCustName, ServCntr, ServCntrDesc, ServRepCode, ServRepName, TechCode, TechName, ForemanCode, ForemanName, ActHours, EstHours, SchHours, BOParts, ActWar, InActWar, Percentage, ServPlanning, IsBlockedCredit, IsBlockedEstHdr, IsBlockedEstSeg, AddressM, ApartNo, City, Country, State, County, CountyDesc, ZipCode, Area, HeaderAddressM, HeaderApartNo, HeaderCity, HeaderCountry, HeaderState, HeaderCounty, HeaderCountyDesc, HeaderZipCode, HeaderArea, AllocatedTechCount, WCode, Warranty, CreationDate, SegCreationDate, IsMonthlyOrder, ServiceTypeCode, ServiceTypeDesc, Complaint, Cause, Correction) VALUES
 ('EV01', 'SWO005137', 1, 2, 'Released',    'Engine service (500 h)', 'Standby generator', dateadd(day, 1, getutcdate()), dateadd(day, 2, getutcdate()), 1, 'ENG', 'Engine',    'CAT', 'Caterpillar', 'J100', 'Scheduled service', 'C15', 'C15 industrial engine', 'SN0001', 'U100', dateadd(day, 3, getutcdate()), 'CU001', 'Acme Rental', 'CC001', 'Pat Contact', 'EN', 'pat@acme.example', '5550101', 'U100', 'CU001', 'Acme Rental', 'SC01', 'Service Centre 1', 'SR01', 'Robin Rep', 'EMP01', 'Alex Tech', 'EMP10', 'Fran Foreman', 0, 4, 4, 0, 0, 0, 0, dateadd(day, 1, getutcdate()), 0, 0, 0, '1 Main St', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62701', 'N', '1 Main St', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62701', 'N', 1, 'W1', 'Standard', dateadd(day, -10, getutcdate()), dateadd(day, -10, getutcdate()), 0, 'FS', 'Field service', 'Engine overheats, alarm E101 and E202', NULL, NULL),
 ('EV01', 'SWO005141', 1, 3, 'In progress', 'Hydraulic repair',       'Crawler excavator', dateadd(day, 2, getutcdate()), dateadd(day, 3, getutcdate()), 2, 'HYD', 'Hydraulic', 'CAT', 'Caterpillar', 'J200', 'Repair',            '320', '320 excavator',         'SN0002', 'U200', dateadd(day, 4, getutcdate()), 'CU002', 'Beta Build',  'CC002', 'Lee Contact', 'EN', 'lee@beta.example', '5550102', 'U200', 'CU002', 'Beta Build',  'SC01', 'Service Centre 1', 'SR01', 'Robin Rep', 'EMP02', 'Sam Tech',  'EMP10', 'Fran Foreman', 1, 2, 2, 0, 0, 0, 50, dateadd(day, 2, getutcdate()), 0, 0, 0, '5 Oak Ave', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62702', 'N', '5 Oak Ave', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62702', 'N', 1, 'W1', 'Standard', dateadd(day, -8, getutcdate()), dateadd(day, -8, getutcdate()), 0, 'FS', 'Field service', 'Hydraulic pressure low, code E202', NULL, NULL),
 ('EV01', 'SWO005150', 1, 9, 'Closed',      'Annual check',           'Wheel loader',      dateadd(day, -3, getutcdate()), dateadd(day, -1, getutcdate()), 3, 'GEN', 'General',  'CAT', 'Caterpillar', 'J300', 'Inspection',        '950', '950 wheel loader',      'SN0003', 'U300', dateadd(day, -1, getutcdate()), 'CU001', 'Acme Rental', 'CC001', 'Pat Contact', 'EN', 'pat@acme.example', '5550101', 'U300', 'CU001', 'Acme Rental', 'SC02', 'Service Centre 2', 'SR02', 'Dana Rep',  'EMP01', 'Alex Tech', 'EMP10', 'Fran Foreman', 8, 8, 8, 0, 0, 0, 100, dateadd(day, -3, getutcdate()), 0, 0, 0, '9 Elm Rd', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62703', 'S', '9 Elm Rd', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62703', 'S', 1, 'W1', 'Standard', dateadd(day, -20, getutcdate()), dateadd(day, -20, getutcdate()), 0, 'FS', 'Field service', 'Annual check', 'Wear', 'Serviced'),
 ('EV01', 'SWO005160', 1, 1, 'Open',        'Tyre replacement',       'Telehandler',       dateadd(day, 5, getutcdate()), dateadd(day, 5, getutcdate()), 2, 'TYR', 'Tyres',    'JCB', 'JCB',         'J400', 'Replace',           '540', '540-170 telehandler',   'SN0004', 'U400', dateadd(day, 6, getutcdate()), 'CU002', 'Beta Build',  'CC002', 'Lee Contact', 'EN', 'lee@beta.example', '5550102', 'U400', 'CU002', 'Beta Build',  'SC02', 'Service Centre 2', 'SR02', 'Dana Rep',  'EMP02', 'Sam Tech',  'EMP10', 'Fran Foreman', 0, 3, 0, 0, 0, 0, 0, dateadd(day, 5, getutcdate()), 0, 0, 0, '7 Pine Ln', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62704', 'E', '7 Pine Ln', '', 'Springfield', 'US', 'IL', 'SANG', 'Sangamon County', '62704', 'E', 0, 'W2', 'Extended', getutcdate(), getutcdate(), 0, 'FS', 'Field service', 'Front left tyre worn', NULL, NULL);

-- syncemployeename (EMP01-EMP03) and eserviceplusnotif (EMP01, EMP02).
INSERT INTO ERP_Employee (Company, EmpCode, EmpName, EmpEmailId, EmpCulture, EmpMobile1, EmpMobile2, ForemanCode, ForemanName, ForemanCulture, ForemanEmailId) VALUES
 ('EV01', 'EMP01', 'Alex Tech', 'tech1@eltavex.local', 'EN', '5550111', '',  'EMP10', 'Fran Foreman', 'EN', 'foreman@eltavex.local'),
 ('EV01', 'EMP02', 'Sam Tech',  'tech2@eltavex.local', 'EN', '5550112', '',  'EMP10', 'Fran Foreman', 'EN', 'foreman@eltavex.local'),
 ('EV01', 'EMP03', 'Kim Tech',  'tech3@eltavex.local', 'EN', '5550113', '',  'EMP10', 'Fran Foreman', 'EN', 'foreman@eltavex.local');
GO
