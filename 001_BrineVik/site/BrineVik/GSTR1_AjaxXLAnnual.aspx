<%@ Page Language="C#" Inherits="BrineVik_GSTR1_AjaxXLAnnual" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_AjaxXLAnnual</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
