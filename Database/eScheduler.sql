-- =====================================================================================
-- eScheduler: the eScheduler application database of tenant T1
-- (TenantData.eSchedulerConnString).
--   transactioncount escheduler   (007 eSchedulerTransactionCount): text SQL counting
--       eInfra_AssignmentLog rows of the last <day> days per Action (Alloc 5, Dealloc 6,
--       Realloc 7), company and service centre.
--   visualnotification escheduler (007 eSchedulerPushVisualNotfData): text SQL reading
--       eScheduler_CompanyAndServiceCenterDetails (column "Service Center" holds a
--       comma-separated list), then, per company, [dbo].[eScheduler_InsertUpdateActHrs_<SPSuffix>]
--       (SPSuffix = config "SPSuffix" = T1) with @CompanyName and @ServiceCenterList
--       ('SC01','SC02'), reading TotalRowProc from its first row.
--       The code opens that procedure with DBHelper.DatabaseType.Tenant: that value must
--       select eSchedulerConnString for the call to land here.
-- =====================================================================================

CREATE TABLE eScheduler_CompanyAndServiceCenterDetails (
    Id                int IDENTITY(1,1) PRIMARY KEY,
    userId            varchar(50) NOT NULL,
    Company           varchar(6) NOT NULL,
    [Service Center]  nvarchar(500) NULL
);
GO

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

-- visualnotification: the companies of the eScheduler system user.
INSERT INTO eScheduler_CompanyAndServiceCenterDetails (userId, Company, [Service Center]) VALUES
 ('eScheduler', 'EV01', 'SC01,SC02');

-- transactioncount / visualnotification: assignments of this week.
INSERT INTO eInfra_AssignmentLog (ParentId, Company, ServiceCenter, ServiceOrder, SegmentNo, EmployeeCode, AssignmentStartDate, AssignmentEndDate, ActivityHours, [Action], CreatedOn, CreatedBy) VALUES
 (NULL, 'EV01', 'SC01', 'SWO005137', 1, 'EMP01', dateadd(hour, 2, getutcdate()), dateadd(hour, 6, getutcdate()), 4.00, 'Alloc',   dateadd(day, -1, getutcdate()), 'scheduler'),
 (NULL, 'EV01', 'SC01', 'SWO005141', 1, 'EMP02', dateadd(hour, 3, getutcdate()), dateadd(hour, 5, getutcdate()), 2.00, 'Alloc',   dateadd(day, -1, getutcdate()), 'scheduler'),
 (NULL, 'EV01', 'SC02', 'SWO005150', 1, 'EMP01', dateadd(day, 1, getutcdate()),  dateadd(day, 2, getutcdate()),  8.00, 'Alloc',   dateadd(day, -2, getutcdate()), 'scheduler'),
 (2,    'EV01', 'SC01', 'SWO005141', 1, 'EMP02', dateadd(hour, 3, getutcdate()), dateadd(hour, 5, getutcdate()), 2.00, 'Dealloc', dateadd(hour, -5, getutcdate()), 'scheduler'),
 (3,    'EV01', 'SC02', 'SWO005150', 1, 'EMP02', dateadd(day, 1, getutcdate()),  dateadd(day, 2, getutcdate()),  8.00, 'Realloc', dateadd(hour, -3, getutcdate()), 'scheduler');
GO
