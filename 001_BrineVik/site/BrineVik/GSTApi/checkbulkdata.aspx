<%@ Page Language="C#" Inherits="BrineVik_GSTApi_checkBulkData" %>
<!DOCTYPE html>
<html>
<head><title>GSTApi_checkBulkData</title></head>
<body>
<form id="form1" runat="server">
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Button ID="Button1" runat="server" OnClick="Button1_Click" />
</form>
</body>
</html>
