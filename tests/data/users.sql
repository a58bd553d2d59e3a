-- Users of the password tests (ids 300-399).
INSERT INTO tbl_master_user VALUES (300, 'pwuser', 'Password User', 'old', 1, 'EMA0000300', 'COR0000001', '2026-2027', '1', '9', '1', '1');
INSERT INTO tbl_master_user VALUES (301, 'pwother', 'Other Password User', 'other', 1, 'EMA0000301', 'COR0000001', '2026-2027', '1', '9', '1', '1');
