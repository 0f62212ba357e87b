<%@ Page Language="C#" Inherits="BrineVik_bulkajax" %>
<!DOCTYPE html>
<html>
<head><title>bulkajax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
