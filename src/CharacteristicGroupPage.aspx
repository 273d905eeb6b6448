<%@ Page Language="C#" Inherits="Welririx.CDR.Project.CharacteristicGroupPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="CharacteristicGroupForm" runat="server">
  <w:GroupBox ID="CharacteristicGroupPageGroupBox" runat="server">
    <w:EditBox ID="GroupCodeEditBox" runat="server" DataField="Code" />
    <w:EditBox ID="DescriptionEditBox" runat="server" DataField="Description" />
    <w:EditBox ID="EffectiveDateEditBox" runat="server" DataField="EffectiveDate" />
    <w:EditBox ID="ExpireDateEditBox" runat="server" DataField="ExpireDate" />
  </w:GroupBox>
  <w:NavigationBar ID="NavigationBar" runat="server" SaveRule="SaveData" />
</form>
</body>
</html>
