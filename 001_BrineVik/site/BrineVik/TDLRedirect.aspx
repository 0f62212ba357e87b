<%@ Page Language="C#" Inherits="BrineVik_TDLRedirect" %>
<!DOCTYPE html>
<html>
<head><title>TDLRedirect</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
