<%@ Page Language="C#" Inherits="BrineVik_TallyImport_invoice_export_import" %>
<!DOCTYPE html>
<html>
<head><title>TallyImport_invoice_export_import</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
