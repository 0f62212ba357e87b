<%@ Page Language="C#" Inherits="BrineVik_GSTR7_service" %>
<!DOCTYPE html>
<html>
<head><title>GSTR7_service</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
