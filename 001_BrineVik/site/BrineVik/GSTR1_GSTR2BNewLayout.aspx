<%@ Page Language="C#" Inherits="BrineVik_GSTR1_GSTR2BNewLayout" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_GSTR2BNewLayout</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
