<%@ Page Language="C#" Inherits="BrineVik_GstAjx" %>
<!DOCTYPE html>
<html>
<head><title>GstAjx</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
