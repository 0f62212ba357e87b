<%@ Page Language="C#" Inherits="BrineVik_GSTR9C_ServicePageGstr9c" %>
<!DOCTYPE html>
<html>
<head><title>GSTR9C_ServicePageGstr9c</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
