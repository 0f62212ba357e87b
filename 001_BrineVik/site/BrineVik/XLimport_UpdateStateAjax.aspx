<%@ Page Language="C#" Inherits="BrineVik_XLimport_UpdateStateAjax" %>
<!DOCTYPE html>
<html>
<head><title>XLimport_UpdateStateAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
