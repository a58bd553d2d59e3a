<%@ Page Language="C#" AutoEventWireup="true" CodeFile="eInvoiceAck.aspx.cs" Inherits="management_Import_eInvoiceAck" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Import e-invoice acknowledgements</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function PageLoad() {
            document.getElementById('divGrid1').style.display = 'none';
        }
        function HideShowGrid(n) {
            document.getElementById('divGrid' + n).style.display = 'block';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>Acknowledgement file</td><td><asp:FileUpload ID="OFDSelectFile" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" /></td></tr>
        </table>
        <div id="divGrid1"><h3>Invoices not found</h3><dxwgv:ASPxGridView ID="GvMissingProducts" runat="server" /></div>
    </form>
</body>
</html>
