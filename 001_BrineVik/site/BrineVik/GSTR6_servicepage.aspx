<%@ Page Language="C#" Inherits="BrineVik_GSTR6_servicepage" %>
<!DOCTYPE html>
<html>
<head><title>GSTR6_servicepage</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
