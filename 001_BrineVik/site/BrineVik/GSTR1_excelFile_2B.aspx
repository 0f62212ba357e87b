<%@ Page Language="C#" Inherits="BrineVik_GSTR1_excelFile_2B" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_excelFile_2B</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hdnExcelData" runat="server" />
    <input type="hidden" id="hdnCheckAX" runat="server" />
</form>
</body>
</html>
