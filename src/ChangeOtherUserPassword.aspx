<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ChangeOtherUserPassword.aspx.cs" Inherits="management_ChangeOtherUserPassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Change another user's password</title>
    <script type="text/javascript" src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>User</td><td><asp:TextBox ID="txtLoginUser" runat="server" autocomplete="off" Width="250" />
                <asp:HiddenField ID="txtLoginUser_hidden" runat="server" />
                <asp:RequiredFieldValidator ID="reqUser" runat="server" ControlToValidate="txtLoginUser" ErrorMessage="Choose a user" /></td></tr>
            <tr><td>New password</td><td><asp:TextBox ID="TxtNewPassword" runat="server" TextMode="Password" />
                <asp:RequiredFieldValidator ID="reqNew" runat="server" ControlToValidate="TxtNewPassword" ErrorMessage="Enter the new password" /></td></tr>
            <tr><td>Confirm password</td><td><asp:TextBox ID="TxtConfirmPassword" runat="server" TextMode="Password" />
                <asp:CompareValidator ID="cmpConfirm" runat="server" ControlToValidate="TxtNewPassword" ControlToCompare="TxtConfirmPassword" ErrorMessage="The passwords do not match" /></td></tr>
            <tr><td></td><td><asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" /></td></tr>
        </table>
    </form>
</body>
</html>
