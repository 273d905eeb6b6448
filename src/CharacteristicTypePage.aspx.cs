using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.CDR.Project;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Dialog page for adding or editing a model characteristic.
	/// </summary>
	public class CharacteristicTypePage : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Field names must match control IDs in CharacteristicTypePage.aspx.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar;
		protected Welririx.UI.Web.Controls.EditBox TitleEditBox;
		protected Welririx.UI.Web.Controls.CheckBox ShowBaseCheckBox;
		protected Welririx.UI.Web.Controls.CheckBox ShowOptionCheckBox;
		protected Welririx.UI.Web.Controls.HTMLComments CommentsHTMLBox;
		protected Welririx.UI.Web.Controls.Label CommentsLabel;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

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
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion
		#region " Property Page Wrappers "


		/// <summary>
		/// The navigation bar.
		/// </summary>
		internal NavigationBar NavBar 
		{ 
			get{return this.NavigationBar;}
		}


		/// <summary>
		/// These internal wrappers let CharacteristicTypeApplet set localized label text on the
		/// protected controls.
		/// </summary>
		internal EditBox TitleEditBoxControl
		{
			get{return this.TitleEditBox;}
		}

		internal CheckBox ShowBaseCheckBoxControl
		{
			get{return this.ShowBaseCheckBox;}
		}

		internal CheckBox ShowOptionCheckBoxControl
		{
			get{return this.ShowOptionCheckBox;}
		}

		internal HTMLComments CommentsHTMLBoxControl
		{
			get{return this.CommentsHTMLBox;}
		}

		internal Label CommentsLabelControl
		{
			get{return this.CommentsLabel;}
		}
		#endregion
	}
}
