<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ViewFile.aspx.cs" Inherits="management_ViewFile" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>View file</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
