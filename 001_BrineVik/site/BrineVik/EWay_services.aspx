<%@ Page Language="C#" Inherits="BrineVik_EWay_services" %>
<!DOCTYPE html>
<html>
<head><title>EWay_services</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
