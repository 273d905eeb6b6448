/*
 * Code-behind for an abstract user control that only declares its grid and grid-column fields and
 * hooks an empty Load handler during initialization. It holds no state or logic of its own, so
 * grid contents come from outside this class.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Project;

using Welririx.Logging;
using Welririx.Globalization;

namespace Welririx.CDR.Project
{
	/// <summary>
	///		User control that lists the model characteristics of a group.
	/// </summary>
	public abstract class CharacteristicsView : System.Web.UI.UserControl
	{
		/// <summary>
		/// These protected fields are never assigned here; in Web Forms, the generated subclass for
		/// the markup fills fields whose names match control IDs.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn CheckConstraintKeyColumn;
		protected Welririx.UI.Web.Controls.GridColumn CommonIDColumn;
		protected Welririx.UI.Web.Controls.GridColumn DescriptionColumn;
		protected Welririx.UI.Web.Controls.GridColumn NameColumn;
		protected Welririx.UI.Web.Controls.GridColumn StatementColumn;
		protected Welririx.UI.Web.Controls.GridColumn AddedByColumn;
		protected Welririx.UI.Web.Controls.GridColumn DateAddedColumn;
		protected Welririx.UI.Web.Controls.GridColumn LastModifiedByColumn;
		protected Welririx.UI.Web.Controls.GridColumn DateLastModifiedColumn;
		protected Welririx.UI.Web.Controls.Grid ModelCharacteristicsGrid;
		protected Welririx.UI.Web.Controls.GridColumn OldKeyColumn;
	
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
		/// The Load handler is attached during Init, so it is registered before the Load stage
		/// raises it.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Calling the base raises the Init event, so other subscribers still run.
			base.OnInit(e);
		}		
		#endregion
	}
}
