<%@ Page Language="C#" Inherits="BrineVik_GstHome" %>
<!DOCTYPE html>
<html>
<head><title>GstHome</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
