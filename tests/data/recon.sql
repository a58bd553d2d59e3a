-- NSDL demat transaction reconciliation tests (ids 700-799): client accounts of DPs IN700001 and
-- IN700002 and two ISINs; tests/data/recon.csv holds one unknown account and one unknown ISIN.
INSERT INTO Master_NSDLClients VALUES
 ('CLN7000001', 'IN700001', '70000001', 'Anil Kumar'), ('CLN7000002', 'IN700001', '70000002', 'Bina Das'),
 ('CLN7000003', 'IN700001', '70000003', 'Chetan Roy'), ('CLN7000004', 'IN700002', '70000004', 'Deepa Nair');
INSERT INTO Master_NSDLISIN VALUES ('INE700A01011', 'Seven Mills', 'SEVEN'), ('INE700A01029', 'Eight Motors', 'EIGHT');
