<%@ Page Language="C#" Inherits="BrineVik_utilization" %>
<!DOCTYPE html>
<html>
<head><title>utilization</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
