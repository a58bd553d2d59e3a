<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ISINPopUp.aspx.cs" Inherits="management_ISINPopUp" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Exempted ISINs</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <asp:HiddenField ID="HiddenField2" runat="server" />
        <dxwgv:ASPxGridView ID="userGrid" runat="server" KeyFieldName="ISIN_ID" ClientInstanceName="grid"
            AutoGenerateColumns="False" OnRowCommand="userGrid_RowCommand"
            OnCustomCallback="userGrid_CustomCallback" OnCustomJSProperties="userGrid_CustomJSProperties">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="ISINNumber" Caption="ISIN" VisibleIndex="0" />
                <dxwgv:GridViewDataTextColumn FieldName="ShortName" Caption="Name" VisibleIndex="1" />
                <dxwgv:GridViewCommandColumn Caption="Remove" ButtonText="Remove" VisibleIndex="2" />
            </Columns>
            <ClientSideEvents EndCallback="function(s, e) { if (s.cpHeight == '1') height(); }" />
        </dxwgv:ASPxGridView>
        <input type="button" value="Refresh" onclick="grid.PerformCallback('')" />
    </form>
</body>
</html>
