<%@ Page Language="C#" Inherits="BrineVik_Master" %>
<!DOCTYPE html>
<html>
<head><title>Master</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
