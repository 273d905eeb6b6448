/*
 * End-to-end xUnit tests that use Browser against the running program to create, edit and delete
 * characteristic groups and their characteristics. StartTests starts a server of its own, so
 * nothing stored by other tests is present. CharacteristicsManagerTests share one Server through
 * the "server" collection, so stored data outlives each test. That is why each test uses its own
 * codes and filters nodes by prefix. The helpers chain presses on one Browser, and a new Browser,
 * being a new cookie session, shows what is stored rather than what one session remembers.
 */
using System.Linq;
using Xunit;

namespace Welririx.CDR.Tests
{
	public class StartTests
	{
		[Fact]
		public void OpeningTheManagerShowsTheRootWithItsCreateCommandAndAnEmptyRightSide()
		{
			// Its own server process, not the shared fixture, so no group from another test is
			// stored.
			using (Server server = new Server())
			{
				Browser browser = new Browser(server);

				Assert.Equal("/CharacteristicsManagerPage.aspx", browser.Url.AbsolutePath);
				Assert.Equal("Model Home Characteristics", browser.Heading);
				Assert.Equal(new[] { "Characteristic Groups" }, browser.Nodes);
				Assert.Contains(">Create Characteristic Group<", browser.Html);
				// With no table on the page, the characteristics grid is not shown.
				Assert.DoesNotContain("<table", browser.Html);
			}
		}
	}

	/// <summary>
	/// The jobs, against one server: each test uses codes of its own.
	/// </summary>
	[Collection("server")]
	public class CharacteristicsManagerTests
	{
		private const string Root = "Characteristic Groups";
		private readonly Server server;

		/// <summary>
		/// xUnit passes in the one Server of the "server" collection.
		/// </summary>
		public CharacteristicsManagerTests(Server server)
		{
			this.server = server;
		}

		private static Browser CreateGroup(Browser browser, string code, string description)
		{
			return browser.PressCommand("Create Characteristic Group")
				.Press("NavigationBar", "save", "GroupCodeEditBox", code, "DescriptionEditBox", description);
		}

		private static Browser ShowCharacteristics(Browser browser, string group)
		{
			// Takes the part after the first underscore of the group's id. The Characteristics
			// child id is "Characteristics_" plus that same part, and the group is expanded first
			// so the child exists.
			string key = browser.NodeId(group).Split('_')[1];
			return browser.PressNode(group, "expand").Press(Browser.Tree, "select:Characteristics_" + key);
		}

		/// <summary>
		/// Only the named check box is posted as checked. Saving with neither box checked is
		/// refused, as ACharacteristicShownForNeitherBaseNorOptionsIsNotStored shows.
		/// </summary>
		private static Browser AddCharacteristic(Browser browser, string title, string shown = "ShowBaseCheckBox")
		{
			return browser.Press(Browser.Grid, "new").Press("NavigationBar", "save", "TitleEditBox", title, shown, "on");
		}

		[Fact]
		public void CreatedGroupsGoUnderTheRootInTextOrderAndReopeningListsThemInCodeOrder()
		{
			Browser browser = new Browser(server).PressCommand("Create Characteristic Group");
			Assert.Equal("Add...", browser.Heading);
			Assert.Contains(">Effective Date<", browser.Html);
			// ORB is saved before ORA, yet the tree lists ORA first, so the order comes from the
			// text, not from creation.
			browser.Press("NavigationBar", "save", "GroupCodeEditBox", "ORB", "DescriptionEditBox", "Second", "EffectiveDateEditBox", "2026-03-01");
			CreateGroup(browser, "ORA", "First");

			Assert.Equal("/CharacteristicsManagerPage.aspx", browser.Url.AbsolutePath);
			string[] nodes = browser.Nodes;
			Assert.True(System.Array.IndexOf(nodes, "ORA - First") < System.Array.IndexOf(nodes, "ORB - Second"));
			Assert.Contains(">Edit ORA<", browser.Html);
			Assert.Contains(">Delete ORA<", browser.Html);
			string[] reopened = new Browser(server).Nodes;
			// Other tests' groups are also stored on the shared server, so only the OR codes are
			// compared.
			Assert.Equal(new[] { "ORA - First", "ORB - Second" }, reopened.Where(node => node.StartsWith("OR")));
		}

		[Fact]
		public void ACodeThatExistsKeepsTheDialogOpenWithItsMessageAtTheFocusedCodeBox()
		{
			Browser browser = CreateGroup(new Browser(server), "DUP", "Original");

			// The same code again; the browser stays on the group dialog instead of returning to
			// the tree.
			CreateGroup(browser, "DUP", "Copy");

			Assert.Equal("/CharacteristicGroupPage.aspx", browser.Url.AbsolutePath);
			// The message must come straight after the focused code box, in exactly this markup.
			Assert.Contains("id=\"GroupCodeEditBox\" autofocus=\"autofocus\" /> <span class=\"validation\">Characteristic Group DUP already exists.</span>", browser.Html);
			browser.Press("NavigationBar", "cancel");
			Assert.Equal(new[] { "DUP - Original" }, new Browser(server).Nodes.Where(node => node.StartsWith("DUP")));
		}

		[Fact]
		public void CancelStoresNothingAndLeavesTheTree()
		{
			Browser browser = new Browser(server);
			string[] before = browser.Nodes;

			browser.PressCommand("Create Characteristic Group")
				.Press("NavigationBar", "cancel", "GroupCodeEditBox", "CAN", "DescriptionEditBox", "Cancelled");

			Assert.Equal("/CharacteristicsManagerPage.aspx", browser.Url.AbsolutePath);
			Assert.Equal(before, browser.Nodes);
			Assert.DoesNotContain("CAN - Cancelled", new Browser(server).Nodes);
		}

		[Fact]
		public void ExpandingTheRootReloadsItsGroupsAndAGroupGetsOneCharacteristicsChild()
		{
			// Opened before the group exists; its tree shows the new group only after the root is
			// expanded.
			Browser other = new Browser(server);
			Browser browser = CreateGroup(new Browser(server), "EXP", "Expand");
			Assert.DoesNotContain("EXP - Expand", other.Nodes);

			other.PressNode(Root, "expand");
			Assert.Contains("EXP - Expand", other.Nodes);
			string key = other.NodeId("EXP - Expand").Split('_')[1];
			// Expanding twice must still leave exactly one Characteristics child.
			other.PressNode("EXP - Expand", "expand").PressNode("EXP - Expand", "expand");

			Assert.Single(other.Nodes, "Characteristics");
			Assert.Contains("value=\"select:Characteristics_" + key + "\">Characteristics<", other.Html);
			// An expanded group no longer offers its expand button, and the Characteristics node
			// never has one.
			Assert.DoesNotContain("expand:CharacteristicGroup_" + key, other.Html);
			Assert.DoesNotContain("expand:Characteristics_", other.Html);
			other.Press(Browser.Tree, "select:Characteristics_" + key);
			Assert.Contains("<table", other.Html);
			// Expanding the root also clears the grid.
			other.PressNode(Root, "expand");
			Assert.DoesNotContain("<table", other.Html);
		}

		[Fact]
		public void SelectingACharacteristicsNodeShowsItsGridAndAnyOtherNodeEmptiesIt()
		{
			Browser browser = ShowCharacteristics(CreateGroup(new Browser(server), "SEL", "Select"), "SEL - Select");
			Assert.Contains("<table", browser.Html);
			Assert.Empty(browser.Cells);

			browser.PressNode(Root, "select");
			Assert.DoesNotContain("<table", browser.Html);
			// Selecting the group node itself, not its Characteristics child, empties the grid.
			ShowCharacteristics(browser, "SEL - Select").PressNode("SEL - Select", "select");
			Assert.DoesNotContain("<table", browser.Html);
		}

		[Fact]
		public void EditingAGroupKeepsItsCodeAndReplacesItsNode()
		{
			Browser browser = CreateGroup(new Browser(server), "EDT", "Before");

			browser.PressCommand("Edit EDT");
			Assert.Equal("Edit EDT", browser.Heading);
			// The code box is disabled, so Press does not post it, and the save below must keep
			// the code without it.
			Assert.Contains("value=\"EDT\" name=\"GroupCodeEditBox\" disabled=\"disabled\"", browser.Html);
			Assert.Contains("value=\"Before\" name=\"DescriptionEditBox\"", browser.Html);
			browser.Press("NavigationBar", "save", "DescriptionEditBox", "After");

			Assert.Contains("EDT - After", browser.Nodes);
			Assert.DoesNotContain("EDT - Before", browser.Nodes);
			Assert.Contains("EDT - After", new Browser(server).Nodes);
		}

		[Fact]
		public void DeletingAGroupDeletesItsCharacteristicsAndLeavesOtherGroups()
		{
			Browser browser = CreateGroup(CreateGroup(new Browser(server), "DLA", "Deleted"), "DLB", "Kept");
			AddCharacteristic(ShowCharacteristics(browser, "DLA - Deleted"), "Door");
			AddCharacteristic(ShowCharacteristics(browser, "DLB - Kept"), "Window");

			browser.PressCommand("Delete DLA");

			Assert.DoesNotContain("DLA - Deleted", browser.Nodes);
			Assert.DoesNotContain("<table", browser.Html);
			// A new group with the deleted code shows an empty grid, so Door was deleted, not kept
			// under the code.
			ShowCharacteristics(CreateGroup(browser, "DLA", "Again"), "DLA - Again");
			Assert.Empty(browser.Cells);
			// Each row gives two text cells, title and comments; Window has no comments, so the
			// second is empty.
			Assert.Equal(new[] { "Window", "" }, ShowCharacteristics(browser, "DLB - Kept").Cells);
		}

		[Fact]
		public void AddedCharacteristicsShowInTheirOwnGroupsGridOnly()
		{
			Browser browser = ShowCharacteristics(CreateGroup(CreateGroup(new Browser(server), "ADA", "Own"), "ADB", "Other"), "ADA - Own");
			browser.Press(Browser.Grid, "new");
			Assert.Equal("Add Characteristic", browser.Heading);
			Assert.Contains(">Show Options<", browser.Html);

			browser.Press("NavigationBar", "save", "TitleEditBox", "Siding", "ShowBaseCheckBox", "on", "CommentsHTMLBox", "Vinyl");
			AddCharacteristic(browser, "Roof", "ShowOptionCheckBox");

			Assert.Equal("/CharacteristicsManagerPage.aspx", browser.Url.AbsolutePath);
			// Rows follow the order they were added, and Vinyl comes from the comments box.
			Assert.Equal(new[] { "Siding", "Vinyl", "Roof", "" }, browser.Cells);
			Assert.Empty(ShowCharacteristics(browser, "ADB - Other").Cells);
		}

		[Fact]
		public void ACharacteristicShownForNeitherBaseNorOptionsIsNotStored()
		{
			Browser browser = ShowCharacteristics(CreateGroup(new Browser(server), "NBO", "Neither"), "NBO - Neither");

			// No check box is posted, so neither Base nor Options is checked.
			browser.Press(Browser.Grid, "new").Press("NavigationBar", "save", "TitleEditBox", "Nothing");

			Assert.Equal("/CharacteristicTypePage.aspx", browser.Url.AbsolutePath);
			Assert.Contains("<p class=\"message\">Must select Base or Options or both</p>", browser.Html);
			browser.Press("NavigationBar", "cancel");
			Assert.Empty(browser.Cells);
		}

		[Fact]
		public void EditingACharacteristicReloadsTheGrid()
		{
			Browser browser = AddCharacteristic(ShowCharacteristics(CreateGroup(new Browser(server), "ECH", "Edit"), "ECH - Edit"), "Old title");

			// Pressing the grid with a row index opens that row for editing; row 0 is Old title.
			browser.Press(Browser.Grid, "0");
			Assert.Equal("Edit Characteristic", browser.Heading);
			Assert.Contains("value=\"Old title\"", browser.Html);
			Assert.Contains("name=\"ShowBaseCheckBox\" checked=\"checked\"", browser.Html);
			// ShowBaseCheckBox is checked on the page, so Press posts it again and only the title
			// changes.
			browser.Press("NavigationBar", "save", "TitleEditBox", "New title");

			Assert.Equal(new[] { "New title", "" }, browser.Cells);
		}

		[Fact]
		public void DeletingRemovesTheCheckedCharacteristicsOnly()
		{
			Browser browser = ShowCharacteristics(CreateGroup(new Browser(server), "DCH", "Delete"), "DCH - Delete");
			AddCharacteristic(AddCharacteristic(AddCharacteristic(browser, "One"), "Two"), "Three");

			// The row boxes for indexes 0 and 2 are posted, which checks One and Three.
			browser.Press(Browser.Grid, "delete", Browser.Grid + "$row", "0", Browser.Grid + "$row", "2");

			Assert.Equal(new[] { "Two", "" }, browser.Cells);
			// Showing the grid again reloads it, confirming that the deletion was stored.
			Assert.Equal(new[] { "Two", "" }, ShowCharacteristics(browser, "DCH - Delete").Cells);
		}
	}
}
