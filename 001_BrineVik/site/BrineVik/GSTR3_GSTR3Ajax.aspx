<%@ Page Language="C#" Inherits="BrineVik_GSTR3_GSTR3Ajax" %>
<!DOCTYPE html>
<html>
<head><title>GSTR3_GSTR3Ajax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
