<%@ Page Language="C#" Inherits="BrineVik_EWDashboard" %>
<!DOCTYPE html>
<html>
<head><title>EWDashboard</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
