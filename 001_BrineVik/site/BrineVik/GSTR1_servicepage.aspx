<%@ Page Language="C#" Inherits="BrineVik_GSTR1_servicepage" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_servicepage</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
