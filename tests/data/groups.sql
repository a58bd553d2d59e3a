-- Data of the sub-brokerage popup and NSDL client groups tests (ids 500-599, clients CLN5...).
INSERT INTO config_subbrokeragemain VALUES
 (500, 'CLN5000011', 'Subbrk Client One', 'COR0000001', '1', '2026-04-01 10:00:00'),
 (501, 'CLN5000011', 'Subbrk Client One', 'COR0000001', '1', '2026-05-01 10:00:00'),
 (502, 'CLN5000012', 'Subbrk Client Two', 'COR0000001', '1', '2026-05-02 10:00:00'),
 (503, 'CLN5000012', 'Subbrk Client Two', 'COR0000001', '1', '2026-04-02 10:00:00');
INSERT INTO Master_NSDLClients VALUES
 ('CLN5000001', 'IN500001', '50000001', 'Groups Client One'),
 ('CLN5000002', 'IN500001', '50000002', 'Groups Client Two');
INSERT INTO tbl_master_groupMaster VALUES
 (500, 'GrpTestA', 'Alpha first'), (501, 'GrpTestA', 'Alpha second'),
 (502, 'GrpTestB', 'Beta'), (503, 'GrpTestC', 'Gamma');
INSERT INTO tbl_trans_group VALUES
 (500, '1CLN5000001', 'GrpTestA', '2026-04-01', 1),
 (501, '1CLN5000002', 'GrpTestA', '2026-04-01', 1);
