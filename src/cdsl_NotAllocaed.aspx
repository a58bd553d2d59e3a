<%@ Page Language="C#" AutoEventWireup="true" CodeFile="cdsl_NotAllocaed.aspx.cs" Inherits="management_cdsl_NotAllocaed" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView.Export" TagPrefix="dxwgv" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>CDSL accounts not allocated to a bill group</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        Export
        <dxe:ASPxComboBox ID="cmbExport" runat="server" ValueType="System.Int32" SelectedIndex="0"
            AutoPostBack="True" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
            <Items>
                <dxe:ListEditItem Text="Select" Value="0" />
                <dxe:ListEditItem Text="PDF" Value="1" />
                <dxe:ListEditItem Text="XLS" Value="2" />
                <dxe:ListEditItem Text="RTF" Value="3" />
                <dxe:ListEditItem Text="CSV" Value="4" />
            </Items>
        </dxe:ASPxComboBox>
        <dxwgv:ASPxGridView ID="gridUnAllocated" runat="server" />
        <dxwgv:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="gridUnAllocated" />
    </form>
</body>
</html>
