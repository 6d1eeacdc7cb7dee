-- =====================================================================================
-- eServiceTech: the eServiceTech application database of tenant T1
-- (TenantData.eServiceTechConnString). Read with the text SQL of
--   notclockedout eservicetech     (NonClockedOutUsersJob): clock-in rows still open,
--       TaskStatus 'WIP' and Task -3 (the clock-in/out segment).
--   documentcount eservicetech     (eServiceTechDocumentCount): uploaded files of the
--       last <day> days per FileType (image(s)/travel(s) -> image, signoff(s) -> doc,
--       video(s), other(s)) and company.
--   transactioncount eservicetech  (eServiceTechTransactionCount): assignments of the
--       last <day> days per Action (label Allocation/Deallocation/Reallocation, posted as
--       5/6/7); COUNT(*) OVER() gives every company/service centre row of an action the
--       action's total over all companies.
-- =====================================================================================

CREATE TABLE eServiceTech_TimeLog (
    TimeLogId             int IDENTITY(1,1) PRIMARY KEY,
    Technician            varchar(20) NOT NULL,
    Task                  int NOT NULL,
    TaskStatus            varchar(10) NOT NULL,
    StartTime             datetime NULL,
    EndTime               datetime NULL,
    StartedCompany        varchar(6) NULL,
    StartedServiceCenter  varchar(10) NULL
);
GO

CREATE TABLE eServicetech_filedetails (
    FileId        int IDENTITY(1,1) PRIMARY KEY,
    FileName      nvarchar(260) NOT NULL,
    FileType      varchar(20) NOT NULL,
    Company       varchar(6) NOT NULL,
    ServiceOrder  varchar(20) NULL,
    DateUploaded  datetime NOT NULL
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
    ActivityHours        decimal(18,2) NOT NULL DEFAULT (0),
    [Action]             varchar(10) NOT NULL,
    CreatedOn            datetime NOT NULL
);
GO

-- notclockedout: EMP01 and EMP02 clocked in this morning and are still WIP; EMP03 clocked
-- out; EMP01's task row (Task 5) is not a clock-in.
INSERT INTO eServiceTech_TimeLog (Technician, Task, TaskStatus, StartTime, EndTime, StartedCompany, StartedServiceCenter) VALUES
 ('EMP01', -3, 'WIP',       dateadd(hour, -9, getutcdate()),  NULL,                            'EV01', 'SC01'),
 ('EMP02', -3, 'WIP',       dateadd(hour, -11, getutcdate()), NULL,                            'EV01', 'SC02'),
 ('EMP03', -3, 'Completed', dateadd(hour, -10, getutcdate()), dateadd(hour, -2, getutcdate()), 'EV01', 'SC01'),
 ('EMP01',  5, 'WIP',       dateadd(hour, -8, getutcdate()),  NULL,                            'EV01', 'SC01');

-- documentcount: files uploaded this week, and one from last month (outside the window).
INSERT INTO eServicetech_filedetails (FileName, FileType, Company, ServiceOrder, DateUploaded) VALUES
 ('SWO005137_1_a.jpg',        'images',  'EV01', 'SWO005137', dateadd(day, -1, getutcdate())),
 ('SWO005137_1_b.jpg',        'image',   'EV01', 'SWO005137', dateadd(day, -1, getutcdate())),
 ('signoff_SWO005137_1.pdf',  'signoff', 'EV01', 'SWO005137', dateadd(day, -1, getutcdate())),
 ('SWO005141_1.mp4',          'video',   'EV01', 'SWO005141', dateadd(day, -2, getutcdate())),
 ('SWO005141_1.txt',          'other',   'EV01', 'SWO005141', dateadd(day, -2, getutcdate())),
 ('SWO004900_1.jpg',          'image',   'EV01', 'SWO004900', dateadd(day, -35, getutcdate()));

-- transactioncount: one allocation and one deallocation this week.
INSERT INTO eInfra_AssignmentLog (ParentId, Company, ServiceCenter, ServiceOrder, SegmentNo, EmployeeCode, ActivityHours, [Action], CreatedOn) VALUES
 (NULL, 'EV01', 'SC01', 'SWO005137', 1, 'EMP01', 4.00, 'Alloc',   dateadd(day, -1, getutcdate())),
 (1,    'EV01', 'SC01', 'SWO005137', 1, 'EMP01', 4.00, 'Dealloc', dateadd(hour, -4, getutcdate()));
GO
