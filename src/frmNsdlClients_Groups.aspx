<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmNsdlClients_Groups.aspx.cs" Inherits="management_frmNsdlClients_Groups" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxTabControl" TagPrefix="dxtc" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>NSDL client: groups</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server" ActiveTabIndex="7">
            <TabPages>
                <dxtc:TabPage Name="General" Text="General" />
                <dxtc:TabPage Name="JointHolders" Text="Joint Holders" />
                <dxtc:TabPage Name="BankDetail" Text="Bank Details" />
                <dxtc:TabPage Name="Nominee_POA" Text="Nominee / POA" />
                <dxtc:TabPage Name="Documents" Text="Documents" />
                <dxtc:TabPage Name="Remarks" Text="Remarks" />
                <dxtc:TabPage Name="OtherDetail" Text="Other Details" />
                <dxtc:TabPage Name="Groups" Text="Groups">
                    <ContentCollection><dxtc:ContentControl runat="server">
                        <asp:Panel ID="GridPanel" runat="server">
                            <asp:GridView ID="GroupMasterGrid" runat="server" DataSourceID="GroupSource" AutoGenerateColumns="false" EmptyDataText="No groups yet.">
                                <Columns>
                                    <asp:BoundField DataField="grp_groupType" HeaderText="Group type" />
                                    <asp:BoundField DataField="gpm_description" HeaderText="Group" />
                                </Columns>
                            </asp:GridView>
                        </asp:Panel>
                        <asp:Button ID="BtnAdd" runat="server" Text="Add" OnClick="BtnAdd_Click" />
                        <asp:Panel ID="TablePanel" runat="server" Visible="false">
                            <asp:Table ID="TableBind" runat="server" />
                            <asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
                        </asp:Panel>
                        <asp:Label ID="Counter" runat="server" Visible="false" />
                    </dxtc:ContentControl></ContentCollection>
                </dxtc:TabPage>
            </TabPages>
        </dxtc:ASPxPageControl>
        <asp:SqlDataSource ID="GroupSource" runat="server" ConnectionString="<%$ ConnectionStrings:crmConnectionString %>"
            SelectCommand="select g.grp_groupType, m.gpm_description from tbl_trans_group g inner join tbl_master_groupMaster m on m.gpm_id = g.grp_groupMaster where g.grp_contactId = @contact order by g.grp_groupType">
            <SelectParameters><asp:SessionParameter Name="contact" SessionField="KeyVal_InternalID_New" /></SelectParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
