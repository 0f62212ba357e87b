<%@ Page Language="C#" Inherits="BrineVik_TallyImport_invoice_ValidateTallyImport" %>
<!DOCTYPE html>
<html>
<head><title>TallyImport_invoice_ValidateTallyImport</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
