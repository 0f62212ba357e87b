<%@ Page Language="C#" Inherits="BrineVik_GSTR1_Signer_PDFSigner" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_Signer_PDFSigner</title></head>
<body>
<form id="form1" runat="server">
    <div id="dvApplet" runat="server"></div>
</form>
</body>
</html>
