<%@ Page Language="C#" Inherits="BrineVik_EWayAjax" %>
<!DOCTYPE html>
<html>
<head><title>EWayAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
