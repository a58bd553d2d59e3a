<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ArbFinalSettlementCom.aspx.cs" Inherits="management_ArbFinalSettlementCom" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Arbitrage final settlement</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function showGrid(show) {
            document.getElementById('divGrid').style.display = show ? '' : 'none';
        }
        function Page_Load() {
            showGrid(document.getElementById('GridFinalSettlement') != null);
            height();
        }
        // 1 no record, 2 focus the box with that id (when there is one), 3 settled amount above
        // the available amount, 4 saved, 5 deleted, 6 other adjustments do not total zero.
        function fnAlert(code, id) {
            var box = document.getElementById(id);
            if (code == '1') { showGrid(false); alert('No Record Found !'); }
            else if (code == '2') { showGrid(true); if (box) { box.focus(); box.select(); } }
            else if (code == '3') { alert('Settled P/L cannot be more than the available P/L !'); box.focus(); box.select(); }
            else if (code == '4') alert('Saved Successfully !');
            else if (code == '5') { showGrid(false); alert('Deleted Successfully !'); }
            else if (code == '6') alert('Other Adjustments must total zero !');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>Cycle</td><td><asp:DropDownList ID="DdlCycle" runat="server" /></td>
                <td><asp:DropDownList ID="dllGenerate" runat="server">
                    <asp:ListItem Value="1" Text="Generate" />
                    <asp:ListItem Value="2" Text="Delete" />
                </asp:DropDownList></td>
                <td><asp:Button ID="btnGenerate" runat="server" Text="Go" OnClick="btnGenerate_Click" /></td></tr>
        </table>
        <div id="divGrid">
            <asp:GridView ID="GridFinalSettlement" runat="server" AutoGenerateColumns="false">
                <Columns>
                    <asp:TemplateField HeaderText="Client"><ItemTemplate><asp:Label ID="lblClientid" runat="server" Text='<%# Eval("Clientid") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Group"><ItemTemplate><asp:Label ID="lblGroupCode" runat="server" Text='<%# Eval("GroupCode") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="B/F P/L"><ItemTemplate><asp:Label ID="lblBfPl" runat="server" Text='<%# Eval("BfPl") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Current P/L"><ItemTemplate><asp:Label ID="lblCurrenctPl" runat="server" Text='<%# Eval("CurrenctPl") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Net P/L"><ItemTemplate><asp:Label ID="lblNetPl" runat="server" Text='<%# Eval("NetPl") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Shared P/L"><ItemTemplate><asp:Label ID="lblSharedPl" runat="server" Text='<%# Eval("SharedPl") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Settled P/L"><ItemTemplate><asp:TextBox ID="txtSettelPL" runat="server" Width="90" AutoPostBack="true" OnTextChanged="txtSettelPL_TextChanged" Text='<%# Eval("SettelPl") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="C/F P/L"><ItemTemplate><asp:Label ID="lblCfPl" runat="server" Text='<%# Eval("CfPl") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Fixed Cost"><ItemTemplate><asp:Label ID="lblFixedCost" runat="server" Text='<%# Eval("FixedCost") %>' /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Other Adjustment"><ItemTemplate><asp:TextBox ID="txtOtherAddj" runat="server" Width="90" AutoPostBack="true" OnTextChanged="txtOtherAddj_TextChanged" Text='<%# Eval("OtherAdjustment") %>' /></ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnProcessing2" runat="server" Text="Save" OnClick="btnProcessing2_Click" />
        </div>
    </form>
</body>
</html>
