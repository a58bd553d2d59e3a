-- Depository tests (ids 400-499): CDSL accounts and bill groups, exempted ISIN groups, a CDSL
-- user (segment 10) and a user whose group has no page rights.
INSERT INTO tbl_master_user VALUES (401, 'cdsluser', 'CDSL User', 'cdsl', 1, 'EMA0000401', 'COR0000001', '2026-2027', '1', '10', '1', '1');
INSERT INTO tbl_master_user VALUES (402, 'norights', 'No Rights', 'none', 2, 'EMA0000402', 'COR0000001', '2026-2027', '1', '9', '1', '1');
INSERT INTO Master_CDSLClients VALUES
 ('1200040000000001', '12000400', 'Asha Rao', '2025-01-01 00:00:00'),
 ('1200040000000002', '12000400', 'Bala Iyer', '2025-01-01 00:00:00'),
 ('1200040000000003', '12000400', 'Chitra Sen', '2026-01-01 00:00:00'),
 ('1249900000000004', '12000499', 'Dev Menon', '2025-05-01 00:00:00'),
 ('1200040000000005', '12000400', 'Esha Shah', '2027-06-01 00:00:00');
INSERT INTO Trans_CDSLBillGroup VALUES
 ('1200040000000001', 'G1', '2026-04-01 00:00:00', '2027-03-31 00:00:00'),
 ('1200040000000003', 'G2', '2026-04-01 00:00:00', '2027-03-31 00:00:00');
INSERT INTO Master_NSDLISIN VALUES ('INE400A01011', 'Alpha Steel', 'ALPHA'), ('INE400A01029', 'Beta Power', 'BETA');
INSERT INTO Master_CDSLISIN VALUES ('INE400B01010', 'GAMMA');
INSERT INTO Config_DPExemptISIN VALUES (401, 401, 'INE400A01011'), (402, 401, 'INE400A01029'), (403, 402, 'INE400B01010');
