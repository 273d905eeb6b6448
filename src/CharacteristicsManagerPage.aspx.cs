using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Page that hosts the model home characteristics tree and view.
	/// </summary>
	public class CharacteristicsManagerPage : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Field names match control IDs in the page markup, which ASP.NET wires up by name;
		/// renaming one leaves the field null at run time.
		/// </summary>
		protected Welririx.UI.Web.Controls.TreeNodeWeb treeNodeWeb1;
		protected Welririx.UI.Web.Controls.TreeNodeWeb treeNodeWeb2;
		protected Welririx.UI.Web.Controls.TreeNodeWeb ProductFamiliesRoot;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.Button SaveButton;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar;
		protected Welririx.UI.Web.Controls.Splitter Splitter1;
		/// <summary>
		/// Named so its ID matches the container ID that CharacteristicsViewApplet swaps the
		/// characteristic list into.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer CharacteristicView;
		protected Welririx.UI.Web.Controls.Tree CharacteristicsTree;
		protected Welririx.UI.Web.Controls.Button button1;

		#region " Web Form Designer Generated Code "

		//This call is required by the Web Form Designer.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		#region " Page Events "
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// base init completes.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Set before base.OnInit so the base page has the title during its own initialization.
			base.HeaderTitle = "Model Home Characteristics";
			base.OnInit(e);
		}
		#endregion
		#region " Property Page Wrappers "

		// App Wide Wrappers

		internal string getMapPath
		{
			get
			{
				return this.GetMapPath();
			}
		}
		#endregion
		#region " Private Support Methods "

		/// <summary>
		/// MapPath with null resolves to the physical folder of the current request.
		/// </summary>
		private string GetMapPath() 
		{		
			return MapPath(null);
		}


		#endregion

	}
}
