<%@ Page Language="C#" Inherits="BrineVik_utility" %>
<!DOCTYPE html>
<html>
<head><title>utility</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
