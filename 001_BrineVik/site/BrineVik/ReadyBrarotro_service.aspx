<%@ Page Language="C#" Inherits="BrineVik_ReadyBrarotro_service" %>
<!DOCTYPE html>
<html>
<head><title>ReadyBrarotro_service</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
