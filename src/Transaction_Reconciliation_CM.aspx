<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Transaction_Reconciliation_CM.aspx.cs" Inherits="management_Transaction_Reconciliation_CM" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>NSDL demat transaction reconciliation</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function pageload() { height(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <p>File: <asp:Label ID="QueryStr" runat="server" /></p>
        <h3>Accounts not in the client master</h3>
        <input type="button" value="Filter" onclick="gridCustomer.PerformCallback('cust~s')" />
        <input type="button" value="All records" onclick="gridCustomer.PerformCallback('cust~All')" />
        <dxwgv:ASPxGridView ID="gridCustomer" runat="server" ClientInstanceName="gridCustomer" OnCustomCallback="grid_CustomCallback" />
        <h3>ISINs not in the ISIN master</h3>
        <input type="button" value="Filter" onclick="gridProduct.PerformCallback('prod~s')" />
        <input type="button" value="All records" onclick="gridProduct.PerformCallback('prod~All')" />
        <dxwgv:ASPxGridView ID="gridProduct" runat="server" ClientInstanceName="gridProduct" OnCustomCallback="grid_CustomCallback" />
        <h3>All transactions in the file</h3>
        <input type="button" value="Filter" onclick="gridFile.PerformCallback('file~s')" />
        <input type="button" value="All records" onclick="gridFile.PerformCallback('file~All')" />
        <dxwgv:ASPxGridView ID="gridFile" runat="server" ClientInstanceName="gridFile" OnCustomCallback="grid_CustomCallback" />
    </form>
</body>
</html>
