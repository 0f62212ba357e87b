<%@ Page Language="C#" Inherits="BrineVik_RTF2" %>
<!DOCTYPE html>
<html>
<head><title>RTF2</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
