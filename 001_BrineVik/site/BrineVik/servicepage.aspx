<%@ Page Language="C#" Inherits="BrineVik_servicepage" %>
<!DOCTYPE html>
<html>
<head><title>servicepage</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
