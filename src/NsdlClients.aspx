<%@ Page Language="C#" AutoEventWireup="true" CodeFile="NsdlClients.aspx.cs" Inherits="management_NsdlClients" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>NSDL clients</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="ClientGrid" runat="server" DataSourceID="ClientSource" DataKeyNames="NSDLClients_InternalID"
            AutoGenerateColumns="false" OnRowCommand="ClientGrid_RowCommand">
            <Columns>
                <asp:BoundField DataField="NSDLClients_BenAccountID" HeaderText="Account" />
                <asp:BoundField DataField="NSDLClients_Name" HeaderText="Name" />
                <asp:ButtonField CommandName="Groups" Text="Groups" />
                <asp:ButtonField CommandName="GroupsOnly" Text="Groups only" />
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="ClientSource" runat="server" ConnectionString="<%$ ConnectionStrings:crmConnectionString %>"
            SelectCommand="select NSDLClients_InternalID, NSDLClients_BenAccountID, NSDLClients_Name from Master_NSDLClients order by NSDLClients_Name" />
    </form>
</body>
</html>
