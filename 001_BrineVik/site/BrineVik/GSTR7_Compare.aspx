<%@ Page Language="C#" Inherits="BrineVik_GSTR7_Compare" %>
<!DOCTYPE html>
<html>
<head><title>GSTR7_Compare</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
