<%@ Page Language="C#" Inherits="BrineVik_GSTR1_sales_history" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_sales_history</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
