<%@ Control Language="C#" Inherits="Welririx.CDR.Project.CharacteristicsView" %>
<w:Grid ID="ModelCharacteristicsGrid" runat="server" NewRule="OnNewCharacteristic" DeleteRule="OnDeleteCharacteristic" EditRule="OnEditCharacteristic">
  <w:GridColumn ID="NameColumn" runat="server" DataField="Title" HeaderText="Title" />
  <w:GridColumn ID="DescriptionColumn" runat="server" DataField="Comments" HeaderText="Comments" />
</w:Grid>
