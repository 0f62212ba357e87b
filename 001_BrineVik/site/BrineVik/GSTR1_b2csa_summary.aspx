<%@ Page Language="C#" Inherits="BrineVik_GSTR1_b2csa_summary" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_b2csa_summary</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
