<%@ Page Language="C#" Inherits="BrineVik_Ledger_ajax_handler" %>
<!DOCTYPE html>
<html>
<head><title>Ledger_ajax_handler</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
