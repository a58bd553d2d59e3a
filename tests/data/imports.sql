-- Data of the import tests (Frm_OCBCTRADES, eInvoiceAck): ids 600-699, clients IMP..., scrips IMPS....
-- User impdebug works in segment 600, whose GS_DEBUGSTATE is 1 (the imports write a debug dump).
INSERT INTO tbl_master_user VALUES (600, 'impdebug', 'Import Debug User', 'imp', 1, 'EMA0000600', 'COR0000001', '2026-2027', '600', '9', '1', '1');
INSERT INTO Config_GlobalSettings VALUES ('600', 'GS_DEBUGSTATE', '1');
INSERT INTO Master_Clients VALUES ('IMPC601', 'Import Client One'), ('IMPC602', 'Import Client Two');
INSERT INTO Master_Products VALUES ('IMPS601', 'Import Scrip One'), ('IMPS602', 'Import Scrip Two');
INSERT INTO Trans_Invoices (Invoices_Number, Invoices_SegmentID, Invoices_ClientCode, Invoices_Date, Invoices_Amount) VALUES
 ('IMPINV601', '1', 'IMPC601', '2026-05-04 00:00:00', 1180.00),
 ('IMPINV602', '1', 'IMPC602', '2026-05-04 00:00:00', 590.00);
