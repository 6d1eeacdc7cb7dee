-- =====================================================================================
-- eInspection: the eInspection application database of tenant T1
-- (TenantData.eInspectionConnString). Read with the text SQL of
--   transactioncount einspection  (eInspectionTransactionCount.GetTransactionCount)
--   documentcount einspection     (eInspectionDocumentCount.GetDocumentCount)
-- Both count submitted (isactive = 0) transactions created in the last <day> days (config
-- "day" = 7), per company (customermasterid), service centre and form (FormMasterID
-- 1 Check-In, 2 Inspection, 3 Check-Out). An empty responselines.servicecenter falls back
-- to the user's ServiceCenterCode. documentcount also counts photo rows by filetype.
-- =====================================================================================

CREATE TABLE users (
    userid             int NOT NULL PRIMARY KEY,
    UserName           nvarchar(50) NULL,
    ServiceCenterCode  varchar(10) NULL
);
GO

CREATE TABLE responselines (
    responselinesid   int NOT NULL PRIMARY KEY,
    customermasterid  varchar(10) NULL,
    FormMasterID      int NOT NULL,
    servicecenter     varchar(10) NOT NULL DEFAULT (''),
    userid            int NULL,
    isactive          bit NOT NULL DEFAULT (1),
    createdon         datetime NOT NULL
);
GO

CREATE TABLE photo (
    photoid          int IDENTITY(1,1) PRIMARY KEY,
    responselinesid  int NOT NULL,
    filetype         varchar(10) NOT NULL,
    filename         nvarchar(260) NULL
);
GO

INSERT INTO users (userid, UserName, ServiceCenterCode) VALUES
 (1, 'tech1', 'SC01'),
 (2, 'tech2', 'SC02');

-- 1001-1003: submitted this week (counted; 1003 takes SC02 from its user);
-- 1004: still open (isactive 1, not counted); 1005: submitted 40 days ago (outside the window).
INSERT INTO responselines (responselinesid, customermasterid, FormMasterID, servicecenter, userid, isactive, createdon) VALUES
 (1001, 'EV01', 1, 'SC01', 1, 0, dateadd(day, -1, getutcdate())),
 (1002, 'EV01', 2, 'SC01', 1, 0, dateadd(day, -2, getutcdate())),
 (1003, 'EV01', 3, '',     2, 0, dateadd(day, -1, getutcdate())),
 (1004, 'EV01', 2, 'SC01', 1, 1, getutcdate()),
 (1005, 'EV01', 2, 'SC01', 1, 0, dateadd(day, -40, getutcdate()));

INSERT INTO photo (responselinesid, filetype, filename) VALUES
 (1001, 'image', 'inspection_1001.jpg'),
 (1001, 'image', 'inspection_1001_2.jpg'),
 (1001, 'video', 'inspection_1001.mp4'),
 (1002, 'image', 'inspection_1002.jpg'),
 (1003, 'image', 'inspection_1003.jpg');
GO
