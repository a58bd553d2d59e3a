-- The plainest data that lets a person sign in and open each page.
INSERT INTO tbl_master_user VALUES (1, 'admin', 'Administrator', 'admin', 1, 'EMA0000001', 'COR0000001', '2026-2027', '1', '9', '1', '1');
INSERT INTO tbl_master_groupPageRights VALUES
 (1, 'ArbFinalSettlementCom.aspx'), (1, 'ChangeOtherUserPassword.aspx'), (1, 'Frm_OCBCTRADES.aspx'),
 (1, 'ISINPopUp.aspx'), (1, 'MarginStocksIORegister.aspx'), (1, 'Subbrkgsetup2.aspx'),
 (1, 'Transaction_Reconciliation_CM.aspx'), (1, 'ViewFile.aspx'), (1, 'billprintpopup.aspx'),
 (1, 'cdsl_NotAllocaed.aspx'), (1, 'eInvoiceAck.aspx'), (1, 'frmNsdlClients_Groups.aspx'),
 (1, 'NsdlClients.aspx');
INSERT INTO tbl_master_company VALUES ('COR0000001', 'Demo Broking Ltd');
