<%@ Page Language="C#" Inherits="BrineVik_OnlineActivity_servicepage" %>
<!DOCTYPE html>
<html>
<head><title>OnlineActivity_servicepage</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
