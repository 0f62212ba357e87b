<%@ Page Language="C#" Inherits="BrineVik_GSTApi_saveref" %>
<!DOCTYPE html>
<html>
<head><title>GSTApi_saveref</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
