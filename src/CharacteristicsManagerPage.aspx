<%@ Page Language="C#" Inherits="Welririx.CDR.Project.CharacteristicsManagerPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="CharacteristicsManagerForm" runat="server">
  <w:Splitter ID="Splitter1" runat="server" style="display: flex">
    <w:GroupBox ID="GroupBox1" runat="server" style="min-width: 30%">
      <w:Tree ID="CharacteristicsTree" runat="server" ExpandRule="PopulateNodeChildren" SelectRule="OnNodeSelected" />
    </w:GroupBox>
    <w:GroupBox ID="GroupBox2" runat="server">
      <w:UserControlContainer ID="CharacteristicView" runat="server" />
    </w:GroupBox>
  </w:Splitter>
</form>
</body>
</html>
