<%@ Page Language="C#" Inherits="BrineVik_GSTApi_FileGSTR" %>
<!DOCTYPE html>
<html>
<head><title>GSTApi_FileGSTR</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hdnFType" runat="server" />
</form>
</body>
</html>
