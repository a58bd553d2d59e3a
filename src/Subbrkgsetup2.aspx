<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Subbrkgsetup2.aspx.cs" Inherits="management_subbrkgsetup2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Copy a sub-brokerage setup</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        // CL: this client's latest setup (no group name); DF: another client's, chosen by name.
        function ShowFunction(which) {
            document.getElementById('rowGroup').style.display = which == 'DF' ? '' : 'none';
        }
        // The client has no setup yet: only "another client's setup" is offered.
        function ShowFunctionWithAdd() {
            document.getElementById('rowClient').style.display = 'none';
            ShowFunction('DF');
        }
        // Sends the chosen setup to Addurl (in the window that opened the popup, else here).
        function FillValues(setupId, clientid, clientname, addurl, mode) {
            var url = addurl + (addurl.indexOf('?') < 0 ? '?' : '&') + 'SetupID=' + encodeURIComponent(setupId)
                + '&clientid=' + encodeURIComponent(clientid) + '&clientname=' + encodeURIComponent(clientname)
                + '&mode=' + mode;
            var target = window.opener || window.parent;
            target.location.href = url;
            if (target != window) window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr id="rowClient"><td><asp:RadioButton ID="radCl" runat="server" GroupName="from" Checked="true" Text="This client's latest setup" /></td></tr>
            <tr><td><asp:RadioButton ID="radDeft" runat="server" GroupName="from" Text="Another client's setup" /></td></tr>
            <tr id="rowGroup"><td>Client <asp:TextBox ID="txtGroupName" runat="server" autocomplete="off" Width="250" />
                <asp:HiddenField ID="txtGroupName_hidden" runat="server" /></td></tr>
            <tr><td><asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr>
        </table>
    </form>
</body>
</html>
