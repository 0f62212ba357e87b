<%@ Page Language="C#" Inherits="BrineVik_trackgstreturn" %>
<!DOCTYPE html>
<html>
<head><title>trackgstreturn</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
