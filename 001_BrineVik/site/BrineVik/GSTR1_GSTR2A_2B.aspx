<%@ Page Language="C#" Inherits="BrineVik_GSTR1_GSTR2A_2B" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_GSTR2A_2B</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
