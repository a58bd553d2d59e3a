-- The tables that the pages and the stored procedures use. SQL Server types that SQLite also
-- accepts; the SQL Server stand-in (stubs/SqlServer) builds its database from this file.

-- Users, their group and their working context (read by the sign-in into the session).
CREATE TABLE tbl_master_user (
    user_id int PRIMARY KEY,
    user_loginId varchar(50) NOT NULL UNIQUE,
    user_name varchar(100),
    user_password varchar(50),
    user_group int,
    user_contactId varchar(20),
    user_company varchar(20),          -- Session LastCompany
    user_finYear varchar(10),          -- Session LastFinYear
    user_segmentId varchar(10),        -- Session usersegid / UserSegID
    user_lastSegment varchar(10),      -- Session userlastsegment: 9 NSDL, 10 CDSL, 4 ...
    user_exchangeSegmentId varchar(10),-- Session ExchangeSegmentID
    user_branchHierarchy varchar(200)  -- Session userbranchHierarchy: branch ids, comma separated
);

-- The pages (file names) that each user group may open.
CREATE TABLE tbl_master_groupPageRights (
    gpr_groupId int NOT NULL,
    gpr_page varchar(100) NOT NULL
);
