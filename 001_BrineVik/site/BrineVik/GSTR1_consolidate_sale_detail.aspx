<%@ Page Language="C#" Inherits="BrineVik_GSTR1_consolidate_sale_detail" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_consolidate_sale_detail</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
