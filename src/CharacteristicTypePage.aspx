<%@ Page Language="C#" Inherits="Welririx.CDR.Project.CharacteristicTypePage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="CharacteristicTypeForm" runat="server">
  <w:GroupBox ID="GroupBox1" runat="server">
    <w:EditBox ID="TitleEditBox" runat="server" DataField="Title" />
    <div><w:CheckBox ID="ShowBaseCheckBox" runat="server" DataField="IsShownForBaseModels" /></div>
    <div><w:CheckBox ID="ShowOptionCheckBox" runat="server" DataField="IsShownForOptions" /></div>
    <div><w:Label ID="CommentsLabel" runat="server" AssociatedControlID="CommentsHTMLBox" /></div>
    <w:HTMLComments ID="CommentsHTMLBox" runat="server" DataField="Comments" />
  </w:GroupBox>
  <w:NavigationBar ID="NavigationBar" runat="server" SaveRule="SaveData" />
</form>
</body>
</html>
