<%@ Page Language="C#" Inherits="BrineVik_ajxOnline" %>
<!DOCTYPE html>
<html>
<head><title>ajxOnline</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
