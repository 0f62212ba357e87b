<%@ Page Language="C#" Inherits="GstWebApp.Handler.BrineVik_GSTR1_GSTR1A_Reconciliation_Summary" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_GSTR1A_Reconciliation_Summary</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
