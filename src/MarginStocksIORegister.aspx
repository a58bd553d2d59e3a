<%@ Page Language="C#" AutoEventWireup="true" CodeFile="MarginStocksIORegister.aspx.cs" Inherits="Reports_MarginStocksIORegister" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Margin stocks collateral register</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function el(id) { return document.getElementById(id); }
        function show(id, on) { el(id).style.display = on ? '' : 'none'; }
        function Page_Load() { SelectUserClient(el('rbClientUser').checked ? 'User' : 'Client'); }
        function NORECORD(n) { show('tblFilter', true); show('divResult', false); alert('No record found.'); }
        function Display(date) { show('tblFilter', false); show('divResult', true); el('spnDate').innerHTML = date; }
        function SendmailFilter() { show('trMail', el('divResult').style.display != 'none'); Page_Load(); }
        function MailsendT() { alert('Mail sent successfully.'); }
        function MailsendF() { alert('Mail not sent: no e-mail address.'); }
        function SelectUserClient(who) { show('spnUser', who == 'User'); }
        // Selection lists: the picked "id;text" items go to the server as CallServer('<Kind>~...').
        var kind, lists = { Clients: 'MarginClients', Scrips: 'MarginScrips', Segment: 'MarginSegment', Group: 'MarginGroup', Branch: 'MarginBranch' };
        function Choose(k) { kind = k; el('lstSel').options.length = 0; el('spnKind').innerHTML = k; show('divSelect', true); }
        function SelList(box, e) { CallAjax(box, lists[kind], e, el('ddlgrouptype').value); }
        function AddItem(box, list) {
            var id = el(box + '_hidden').value;
            if (id) el(list).options.add(new Option(el(box).value, id));
            el(box).value = el(box + '_hidden').value = '';
        }
        function Items(list) {
            var o = el(list).options, s = [];
            for (var i = 0; i < o.length; i++) s.push(o[i].value + ';' + o[i].text);
            return s.join(',');
        }
        function SendItems() {
            if (!el('lstSel').options.length) return;
            var o = el('lstSel').options, t = [];
            for (var i = 0; i < o.length; i++) t.push(o[i].text);
            el('spn' + kind).innerHTML = t.join(', ');
            CallServer(kind + '~' + Items('lstSel'), '');
        }
        function ReceiveServerData(result, context) {
            show('divSelect', false);
            if (result.split('~')[0] == 'Segment') el('btnhide').click();
        }
        function SendMailIds() { if (el('lstMail').options.length) CallServer1('EM~' + Items('lstMail'), ''); }
        function ReceiveSvrData(result, context) { el('spnMailIds').innerHTML = 'recipients chosen'; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table id="tblFilter">
            <tr><td>For date</td><td><dxe:ASPxDateEdit ID="dtFor" runat="server" EditFormat="Custom" />
                <span style="display:none"><dxe:ASPxDateEdit ID="dtFrom" runat="server" EditFormat="Custom" /><dxe:ASPxDateEdit ID="dtTo" runat="server" EditFormat="Custom" /></span></td></tr>
            <tr><td>Segment</td><td><asp:RadioButton ID="rdbSegmentCurrent" runat="server" GroupName="seg" Checked="true" Text="Current" /> <span id="litSegmentMain" runat="server"></span>
                <asp:RadioButton ID="rdbSegmentAll" runat="server" GroupName="seg" Text="All" onclick="el('btnhide').click()" />
                <asp:RadioButton ID="rdbSegmentSelected" runat="server" GroupName="seg" Text="Selected" onclick="Choose('Segment')" /> <span id="spnSegment"></span></td></tr>
            <tr><td>Clients</td><td><asp:RadioButton ID="rdbClientALL" runat="server" GroupName="cl" Checked="true" Text="All" />
                <asp:RadioButton ID="radPOAClient" runat="server" GroupName="cl" Text="POA" />
                <asp:RadioButton ID="rdbClientSelected" runat="server" GroupName="cl" Text="Selected" onclick="Choose('Clients')" /> <span id="spnClients"></span></td></tr>
            <tr><td>By</td><td><asp:DropDownList ID="ddlGroup" runat="server" onchange="if (this.value == '1') el('btnhide').click()">
                    <asp:ListItem Value="0" Text="Branch" /><asp:ListItem Value="1" Text="Group" /></asp:DropDownList>
                Branches <asp:RadioButton ID="rdbranchAll" runat="server" GroupName="br" Checked="true" Text="All" />
                <asp:RadioButton ID="rdbranchSelected" runat="server" GroupName="br" Text="Selected" onclick="Choose('Branch')" /> <span id="spnBranch"></span>
                Group type <asp:DropDownList ID="ddlgrouptype" runat="server"><asp:ListItem Value="0" Text="Select GroupType" /></asp:DropDownList>
                <asp:RadioButton ID="rdddlgrouptypeAll" runat="server" GroupName="gr" Checked="true" Text="All groups" />
                <asp:RadioButton ID="rdddlgrouptypeSelected" runat="server" GroupName="gr" Text="Selected" onclick="Choose('Group')" /> <span id="spnGroup"></span></td></tr>
            <tr><td>Scrips</td><td><asp:RadioButton ID="rdScripAll" runat="server" GroupName="sc" Checked="true" Text="All" />
                <asp:RadioButton ID="rdScripSelected" runat="server" GroupName="sc" Text="Selected" onclick="Choose('Scrips')" /> <span id="spnScrips"></span></td></tr>
            <tr><td>DP account</td><td><asp:DropDownList ID="ddlDPAc" runat="server" /></td></tr>
            <tr><td>Include</td><td><asp:CheckBox ID="chkAc" runat="server" Text="Account name" /> <asp:CheckBox ID="chksale" runat="server" Text="Pending sales" />
                <asp:CheckBox ID="chkpur" runat="server" Text="Pending purchases" /> <asp:CheckBox ID="chkdp" runat="server" Text="DP holding" />
                <asp:CheckBox ID="chkledgerbaln" runat="server" Text="Ledger balance" /> <asp:CheckBox ID="chkcashmargin" runat="server" Text="Cash margin" /></td></tr>
            <tr><td>Report</td><td><asp:DropDownList ID="ddlreporttype" runat="server">
                    <asp:ListItem Value="0" Text="Client Wise" /><asp:ListItem Value="3" Text="DP Account+Scrip+Client" /></asp:DropDownList>
                <asp:RadioButton ID="rdbCloseprice" runat="server" GroupName="pr" Checked="true" Text="Close price" />
                <asp:RadioButton ID="rdbTradeprice" runat="server" GroupName="pr" Text="Trade price" /></td></tr>
            <tr><td></td><td><asp:Button ID="btn_show" runat="server" Text="Show" OnClick="btn_show_Click" />
                <asp:Button ID="btnhide" runat="server" OnClick="btnhide_Click" style="display:none" /></td></tr>
        </table>
        <div id="divSelect" style="display:none"><span id="spnKind"></span>
            <input type="text" id="txtSel" autocomplete="off" onkeyup="SelList(this, event)" /><input type="hidden" id="txtSel_hidden" />
            <input type="button" value="Add" onclick="AddItem('txtSel', 'lstSel')" />
            <select id="lstSel" size="4" style="min-width:150px"></select>
            <input type="button" value="Remove" onclick="el('lstSel').remove(el('lstSel').selectedIndex)" />
            <input type="button" value="Done" onclick="SendItems()" /></div>
        <div id="divResult" style="display:none">
            Margin stocks as on <span id="spnDate"></span> <a href="#" onclick="show('tblFilter', true); return false">Filter</a>
            <asp:DropDownList ID="ddlExport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlExport_SelectedIndexChanged">
                <asp:ListItem Value="0" Text="Export to" /><asp:ListItem Value="E" Text="Excel" /><asp:ListItem Value="P" Text="PDF" /></asp:DropDownList><br />
            <asp:LinkButton ID="ASPxFirst" runat="server" Text="First" OnClick="ASPxFirst_Click" />
            <asp:LinkButton ID="ASPxPrevious" runat="server" Text="Previous" OnClick="ASPxPrevious_Click" />
            <asp:DropDownList ID="cmbclient" runat="server" Enabled="false" /> <asp:Label ID="listRecord" runat="server" />
            <asp:LinkButton ID="ASPxNext" runat="server" Text="Next" OnClick="ASPxNext_Click" />
            <asp:LinkButton ID="ASPxLast" runat="server" Text="Last" OnClick="ASPxLast_Click" />
            <div id="display" runat="server"></div>
        </div>
        <div id="trMail" style="display:none">
            Send mail to <asp:RadioButton ID="rbOnlyClient" runat="server" GroupName="mail" Checked="true" Text="each client" />
            <asp:RadioButton ID="rbClientUser" runat="server" GroupName="mail" Text="users" />
            <span id="spnUser"><asp:DropDownList ID="cmbsearch" runat="server" />
                <asp:TextBox ID="txtSelectID" runat="server" autocomplete="off" /><input type="hidden" id="txtSelectID_hidden" />
                <input type="button" value="Add" onclick="AddItem('txtSelectID', 'lstMail')" /><select id="lstMail" size="3" style="min-width:150px"></select>
                <input type="button" value="Done" onclick="SendMailIds()" /> <span id="spnMailIds"></span></span>
            <asp:Button ID="Button1" runat="server" Text="Send mail" OnClick="Button1_Click" />
        </div>
    </form>
</body>
</html>
