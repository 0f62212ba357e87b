<%@ Page Language="C#" Inherits="BrineVik_GSTR1_ajx_hndlr" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_ajx_hndlr</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
