-- Margin stocks collateral register tests (ids 900-999, clients CLM...): user 'margin' (segment
-- NSE-CM, branches 901/902), two clients (only Anil has an e-mail address), an employee with
-- one, three scrips with closes, stock in the margin/holdback accounts, a pending sale (Anil) and purchase (Bina), DP
-- holdings and ledger / cash margin entries. Report date 2026-06-15.
INSERT INTO tbl_master_user VALUES (900, 'margin', 'Margin User', 'margin', 1, 'EMM0000901', 'COR0000001', '2026-2027', '1', '901', '1', '901,902');
INSERT INTO tbl_master_Exchange VALUES ('EXM0000901', 'NSE'), ('EXM0000902', 'BSE');
INSERT INTO tbl_master_companyExchange VALUES (901, 'COR0000001', 'EXM0000901', 'CM', NULL), (902, 'COR0000001', 'EXM0000902', 'CM', NULL);
INSERT INTO tbl_master_segment VALUES (901, 'NSE-CM');
INSERT INTO tbl_master_branch VALUES (901, 'Margin Branch A'), (902, 'Margin Branch B');
INSERT INTO tbl_master_contact VALUES ('CLM0000901', 'Anil Kapoor', 901), ('CLM0000902', 'Bina Das', 902), ('EMM0000901', 'Margin Officer', 901);
INSERT INTO tbl_master_email VALUES ('CLM0000901', 'anil@example.com'), ('EMM0000901', 'officer@example.com');
INSERT INTO tbl_master_contactdpdetails VALUES ('CLM0000901', 1);
INSERT INTO tbl_master_groupMaster VALUES (901, 'MarginType', 'Margin group');
INSERT INTO tbl_trans_group VALUES (901, 'CLM0000902', 'MarginType', '2026-04-01', 900);
INSERT INTO Master_DPAccounts VALUES (901, 'MRG-POOL', 'COR0000001', 901, '[MRGIN]'), (902, 'HOLDBACK', 'COR0000001', 0, '[HOLDBK]'), (903, 'OWN', 'COR0000001', 901, '[OWN]');
INSERT INTO Master_Scrips VALUES (901, 'ALPHA', 'INE000A01901', 10), (902, 'BETA', 'INE000B01902', 20), (903, 'GAMMA', 'INE000C01903', 0);
INSERT INTO Trans_ScripClose VALUES (901, '2026-06-10', 100), (901, '2026-06-12', 110), (902, '2026-06-12', 250.5), (903, '2026-06-12', 12.3456), (901, '2026-06-16', 999);
INSERT INTO Trans_MarginStocks VALUES
 ('COR0000001', 901, 'CLM0000901', 901, 901, '2026-06-01', 100), ('COR0000001', 901, 'CLM0000901', 901, 901, '2026-06-05', -20),
 ('COR0000001', 902, 'CLM0000901', 902, 901, '2026-06-02', 10), ('COR0000001', 903, 'CLM0000901', 903, 901, '2026-06-02', 5),
 ('COR0000001', 901, 'CLM0000902', 903, 901, '2026-06-03', 1000), ('COR0000001', 901, 'CLM0000902', 901, 901, '2026-06-20', 50);
INSERT INTO Trans_PendingTrades VALUES ('COR0000001', 'CLM0000901', 901, 901, '2026115', '2026-06-14', '2026-06-16', -30, -3150),
 ('COR0000001', 'CLM0000902', 902, 901, '2026116', '2026-06-15', '2026-06-17', 10, 2500);
INSERT INTO Trans_DPHolding VALUES
 ('CLM0000901', 'NSDL', 'IN30000010000901', 'INE000C01903', '2026-06-10', 150), ('CLM0000901', 'NSDL', 'IN30000010000901', 'INE000C01903', '2026-06-12', 200),
 ('CLM0000902', 'CDSL', '1200000000000902', 'INE000B01902', '2026-06-12', 4);
INSERT INTO Trans_ClientBalance VALUES
 ('COR0000001', '2026-2027', 'CLM0000901', 'LEDGER', '2026-06-03', -5000), ('COR0000001', '2026-2027', 'CLM0000901', 'LEDGER', '2026-06-10', 1000),
 ('COR0000001', '2026-2027', 'CLM0000901', 'MARGIN', '2026-06-01', 2500), ('COR0000001', '2026-2027', 'CLM0000902', 'LEDGER', '2026-06-11', 150);
