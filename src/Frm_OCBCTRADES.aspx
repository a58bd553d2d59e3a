<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Frm_OCBCTRADES.aspx.cs" Inherits="management_Frm_OCBCTRADES" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Import trades</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function PageLoad() {
            for (var i = 0; i < 3; i++) document.getElementById('divGrid' + i).style.display = 'none';
        }
        function HideShowGrid(n) {
            document.getElementById('divGrid' + n).style.display = 'block';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>File type</td><td><dxe:ASPxComboBox ID="ComboChooseFile" runat="server" SelectedIndex="0">
                <Items><dxe:ListEditItem Text="OCBC Trades" Value="0" /><dxe:ListEditItem Text="Opening Trades (Galaxy)" Value="1" /></Items>
            </dxe:ASPxComboBox></td></tr>
            <tr><td>Action</td><td><dxe:ASPxComboBox ID="ComboReImpOrDel" runat="server" SelectedIndex="0">
                <Items><dxe:ListEditItem Text="Import" Value="0" /><dxe:ListEditItem Text="Re-Import" Value="1" /><dxe:ListEditItem Text="Delete" Value="2" /></Items>
            </dxe:ASPxComboBox></td></tr>
            <tr><td>File</td><td><asp:FileUpload ID="OFDSelectFile" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" /></td></tr>
        </table>
        <div id="divGrid0"><h3>Import summary</h3><dxwgv:ASPxGridView ID="GvImportSummary" runat="server" /></div>
        <div id="divGrid1"><h3>Clients not in the client master</h3><dxwgv:ASPxGridView ID="GvMissingClients" runat="server" /></div>
        <div id="divGrid2"><h3>Scrips not in the product master</h3><dxwgv:ASPxGridView ID="GvMissingProducts" runat="server" /></div>
    </form>
</body>
</html>
