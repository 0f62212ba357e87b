<%@ Page Language="C#" Inherits="BrineVik_GSTR7_gstr7_ajax" %>
<!DOCTYPE html>
<html>
<head><title>GSTR7_gstr7_ajax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
