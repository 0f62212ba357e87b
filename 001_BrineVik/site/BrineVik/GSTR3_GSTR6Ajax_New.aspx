<%@ Page Language="C#" Inherits="BrineVik_GSTR3_GSTR6Ajax_New" %>
<!DOCTYPE html>
<html>
<head><title>GSTR3_GSTR6Ajax_New</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
