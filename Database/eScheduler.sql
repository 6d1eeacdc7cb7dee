-- =====================================================================================
-- eScheduler: the eScheduler application database of tenant T1
-- (TenantData.eSchedulerConnString).
--   transactioncount escheduler   (eSchedulerTransactionCount): text SQL counting
--       eInfra_AssignmentLog rows of the last <day> days per Action (Alloc 5, Dealloc 6,
--       Realloc 7), company and service centre.
--   visualnotification escheduler (eSchedulerPushVisualNotfData): text SQL reading
--       eScheduler_CompanyAndServiceCenterDetails (column "Service Center" holds a
--       comma-separated list). The procedure it then runs per company,
--       eScheduler_InsertUpdateActHrs_<SPSuffix>, is opened with DBHelper.DatabaseType.Tenant,
--       i.e. on the tenant's eServiceJob connection: it lives in JobLocalDB.sql.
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
