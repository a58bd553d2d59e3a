<%@ Page Language="C#" AutoEventWireup="true" CodeFile="billprintpopup.aspx.cs" Inherits="management_billprintpopup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Bill print</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
