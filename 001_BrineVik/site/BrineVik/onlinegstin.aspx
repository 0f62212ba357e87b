<%@ Page Language="C#" Inherits="BrineVik_onlinegstin" %>
<!DOCTYPE html>
<html>
<head><title>onlinegstin</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
