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

-- CDSL accounts and their bill-group allocations (cdsl_NotAllocaed). The table function
-- cdslBillGroupChecking(from, to, group, dp) lists the CDSL accounts of DP dp (all DPs when
-- empty) that are open on the period's last day (to, 'dd Mon yyyy') and have no allocation to
-- bill group 'group' (any group when empty or ALL) overlapping the period from..to.
CREATE TABLE Master_CDSLClients (
    CDSLClients_BOID varchar(16) PRIMARY KEY,
    CDSLClients_DPID varchar(8),
    CDSLClients_Name varchar(100),
    CDSLClients_OpenDate datetime
);
CREATE TABLE Trans_CDSLBillGroup (
    CDSLBillGroup_BOID varchar(16),
    CDSLBillGroup_GroupCode varchar(20),
    CDSLBillGroup_FromDate datetime,
    CDSLBillGroup_ToDate datetime
);

-- The ISINs exempted in each exemption group, and the NSDL / CDSL ISIN masters (ISINPopUp).
CREATE TABLE Config_DPExemptISIN (
    DPExemptISIN_ID int PRIMARY KEY,
    DPExemptISIN_MainID int,
    DPExemptISIN_ISIN varchar(12)
);
CREATE TABLE Master_NSDLISIN (
    NSDLISIN_Number varchar(12) PRIMARY KEY,
    NSDLISIN_CompanyName varchar(100),
    NSDLISIN_ShortName varchar(50)
);
CREATE TABLE Master_CDSLISIN (
    CDSLISIN_Number varchar(12) PRIMARY KEY,
    CDSLISIN_ShortName varchar(50)
);

-- NSDL clients (beneficiary accounts of a DP): listed by the NsdlClients start page, and the known
-- accounts that the NSDL demat transaction reconciliation (sp_Import_NsdlDematTransactions_Rec,
-- Transaction_Reconciliation_CM) checks against.
CREATE TABLE Master_NSDLClients (
    NSDLClients_InternalID varchar(20),
    NSDLClients_DPID varchar(8),
    NSDLClients_BenAccountID varchar(16),
    NSDLClients_Name varchar(100)
);

-- Sub-brokerage setups (Subbrkgsetup2): one row per setup of a client (contact id) in a company
-- and segment; the newest one is copied. The name shows in the SubBrokerageName suggestion list.
CREATE TABLE config_subbrokeragemain (
    subbrokeragemain_ID int PRIMARY KEY,
    subbrokeragemain_contactid varchar(20),
    subbrokeragemain_ContactName varchar(100),
    subbrokeragemain_CompanyID varchar(20),
    subbrokeragemain_Segment varchar(10),
    subbrokeragemain_CreateDateTime datetime
);

-- The groups a contact belongs to, one per group type (frmNsdlClients_Groups). grp_contactId is
-- the user's segment id followed by the internal id.
CREATE TABLE tbl_master_groupMaster (
    gpm_id int PRIMARY KEY,
    gpm_type varchar(50),
    gpm_description varchar(100)
);
CREATE TABLE tbl_trans_group (
    grp_groupMaster int,
    grp_contactId varchar(30),
    grp_groupType varchar(50),
    CreateDate datetime,
    CreateUser int
);

-- Arbitrage final settlement (ArbFinalSettlementCom, procedures in stubs/SqlServer/Procedures.ArbSettlement.cs):
-- the settlement cycles, each client's group / profit share / fixed cost, the arbitrage P&L
-- entries (a cycle's P&L is the sum of the entries dated within it) and the saved settlements.
CREATE TABLE Master_ArbCycle (
    ArbCycle_ID int PRIMARY KEY,
    ArbCycle_CompanyID varchar(20),
    ArbCycle_FinYear varchar(10),
    ArbCycle_StartDate datetime,
    ArbCycle_EndDate datetime
);
CREATE TABLE Master_ArbClient (
    ArbClient_CompanyID varchar(20),
    ArbClient_ClientID varchar(20),
    ArbClient_GroupCode varchar(20),
    ArbClient_SharePercent decimal(6,2),   -- SharedPl = this cycle's P&L * percent / 100
    ArbClient_FixedCost decimal(18,2)
);
CREATE TABLE Trans_ArbPL (
    ArbPL_CompanyID varchar(20),
    ArbPL_ClientID varchar(20),
    ArbPL_Date datetime,
    ArbPL_Amount decimal(18,2)
);
CREATE TABLE Trans_ArbFinalSettlement (
    AFS_CompanyID varchar(20),
    AFS_FinYear varchar(10),
    AFS_CycleID int,
    AFS_ClientID varchar(20),
    AFS_GroupCode varchar(20),
    AFS_BfPl decimal(18,2),
    AFS_CurrentPl decimal(18,2),
    AFS_NetPl decimal(18,2),
    AFS_SharedPl decimal(18,2),
    AFS_SettelPl decimal(18,2),
    AFS_CfPl decimal(18,2),                -- the next cycle's BfPl
    AFS_FixedCost decimal(18,2),
    AFS_OtherAdjustment decimal(18,2),
    AFS_SegmentID varchar(10),
    AFS_CreateUser varchar(10),
    AFS_CreateDateTime datetime
);

-- Trade and e-invoice imports (Frm_OCBCTRADES, eInvoiceAck): the client and product masters the
-- imported trades are checked against, the imported trades (source OCBC or GALAXY), the invoices
-- that take the e-invoice acknowledgements, and the global settings per segment (GS_DEBUGSTATE=1:
-- the imports write a debug dump under ExportFiles/ServerDebugging/).
CREATE TABLE Master_Clients (
    Clients_Code varchar(20) PRIMARY KEY,
    Clients_Name varchar(100)
);
CREATE TABLE Master_Products (
    Products_ScripCode varchar(20) PRIMARY KEY,
    Products_Name varchar(100)
);
CREATE TABLE Trans_ExchangeTrades (
    ExchangeTrades_ID integer PRIMARY KEY,
    ExchangeTrades_CompanyID varchar(15),
    ExchangeTrades_SegmentID varchar(10),
    ExchangeTrades_TradeDate datetime,
    ExchangeTrades_ClientCode varchar(20),
    ExchangeTrades_ScripCode varchar(20),
    ExchangeTrades_BuySell varchar(1),
    ExchangeTrades_Quantity decimal(18,4),
    ExchangeTrades_Price decimal(18,4),
    ExchangeTrades_Source varchar(10),
    ExchangeTrades_FileName varchar(250),
    ExchangeTrades_ModifyUser varchar(50),
    ExchangeTrades_ModifyDateTime datetime
);
CREATE TABLE Trans_Invoices (
    Invoices_Number varchar(30) PRIMARY KEY,
    Invoices_SegmentID varchar(10),
    Invoices_ClientCode varchar(20),
    Invoices_Date datetime,
    Invoices_Amount decimal(18,2),
    Invoices_IRN varchar(100),
    Invoices_AckNo varchar(30),
    Invoices_AckDate datetime,
    Invoices_ModifyUser varchar(50)
);
CREATE TABLE Config_GlobalSettings (
    GlobalSettings_SegmentID varchar(10),
    GlobalSettings_Key varchar(50),
    GlobalSettings_Value varchar(100)
);

-- Margin stocks collateral register (MarginStocksIORegister, procedure in
-- stubs/SqlServer/Procedures.MarginStocks.cs): companies, their exchange segments, contacts
-- (clients 'CL...', employees 'EM...') with branch, e-mail and POA; the company's DP accounts;
-- scrips with haircut % and daily close; stock moved in (+) / out (-) of the company's DP accounts;
-- trades pending delivery (Qty and NetValue + purchase, - sale); clients' own DP holdings (a dated
-- snapshot per account); ledger ('LEDGER') and cash margin ('MARGIN') entries (credit +); and the
-- outgoing mails that DBEngine.SendReportSt records.
CREATE TABLE tbl_master_company (cmp_internalId varchar(20) PRIMARY KEY, cmp_Name varchar(100));
CREATE TABLE tbl_master_Exchange (exh_cntId varchar(20) PRIMARY KEY, exh_shortName varchar(20));
CREATE TABLE tbl_master_companyExchange (
    exch_internalId int PRIMARY KEY, exch_compid varchar(20), exch_exchId varchar(20),
    exch_segmentId varchar(20), exch_membershiptype varchar(50));
CREATE TABLE tbl_master_segment (seg_id int PRIMARY KEY, seg_name varchar(50));
CREATE TABLE tbl_master_branch (branch_id int PRIMARY KEY, branch_description varchar(100));
CREATE TABLE tbl_master_contact (cnt_internalId varchar(20) PRIMARY KEY, cnt_firstName varchar(100), cnt_branchid int);
CREATE TABLE tbl_master_email (eml_cntId varchar(20), eml_email varchar(100));
CREATE TABLE tbl_master_contactdpdetails (dpd_cntID varchar(20), dpd_POA int);
CREATE TABLE Master_DPAccounts (
    DPAccounts_ID int PRIMARY KEY, DPAccounts_ShortName varchar(50), DPAccounts_CompanyID varchar(20),
    DPAccounts_ExchangeSegmentID int, DPAccounts_AccountType varchar(20));
CREATE TABLE Master_Scrips (Scrips_ID int PRIMARY KEY, Scrips_Name varchar(50), Scrips_ISIN varchar(12), Scrips_Haircut decimal(6,2));
CREATE TABLE Trans_ScripClose (ScripClose_ScripID int, ScripClose_Date datetime, ScripClose_Price decimal(18,4));
CREATE TABLE Trans_MarginStocks (
    MarginStocks_CompanyID varchar(20), MarginStocks_AccountID int, MarginStocks_ClientID varchar(20),
    MarginStocks_ScripID int, MarginStocks_SegmentID int, MarginStocks_Date datetime, MarginStocks_Qty decimal(18,4));
CREATE TABLE Trans_PendingTrades (
    PendingTrades_CompanyID varchar(20), PendingTrades_ClientID varchar(20), PendingTrades_ScripID int,
    PendingTrades_SegmentID int, PendingTrades_SettNo varchar(20), PendingTrades_TradeDate datetime,
    PendingTrades_PayoutDate datetime, PendingTrades_Qty decimal(18,4), PendingTrades_NetValue decimal(18,2));
CREATE TABLE Trans_DPHolding (
    DPHolding_ClientID varchar(20), DPHolding_Depository varchar(4), DPHolding_BenAccNo varchar(16),
    DPHolding_ISIN varchar(12), DPHolding_Date datetime, DPHolding_Free decimal(18,4));
CREATE TABLE Trans_ClientBalance (
    ClientBalance_CompanyID varchar(20), ClientBalance_FinYear varchar(10), ClientBalance_ClientID varchar(20),
    ClientBalance_Account varchar(10), ClientBalance_Date datetime, ClientBalance_Amount decimal(18,2));
CREATE TABLE tbl_trans_outMail (
    om_id integer PRIMARY KEY, om_contactId varchar(20), om_to varchar(100), om_subject varchar(200),
    om_body text, om_reportDate varchar(20), om_createDate datetime);
