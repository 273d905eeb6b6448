using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;


namespace Welririx.CDR.Project
{
	/// <summary>
	/// The CharacteristicGroupApplet is used to add a new CharacteristicGroup.
	/// </summary>
	public class CharacteristicGroupApplet : Welririx.UI.Web.ChildVisualApplet
	{

		#region Constant Class Data
		/// <summary>
		/// the characteristic group class to be added/edited
		/// </summary>
		private const string CharacteristicGroupClass = "Welririx.CDR.Project.ModelCharacteristicGroup";
		/// <summary>
		/// the CharacteristicGroupCollection class
		/// </summary>
		private const string CharacteristicGroupCollectionClass = "Welririx.CDR.ModelCharacteristicGroupCollection";
		/// <summary>
		/// ID for the dialog window (it is a more web-friendly PageName)
		/// </summary>
		private const string CharacteristicGroupID = "CharacteristicGroup";
		/// <summary>
		/// Add Dialog Title
		/// </summary>
		private const string AddDialogTitleID = "AddDialogTitle";
		/// <summary>
		/// Edit Dialog Title
		/// </summary>
		private const string EditDialogTitleID = "EditDialogTitle";
		/// <summary>
		/// EffectiveDate EditBox Label ID
		/// </summary>
		private const string EffectiveDateEditBoxLabelID = "EffectiveDateEditBoxLabel";
		/// <summary>
		/// ExpireDate EditBox LabelID
		/// </summary>
		private const string ExpireDateEditBoxLabelID = "ExpireDateEditBoxLabel";
		/// <summary>
		/// Group Code EditBox Label ID
		/// </summary>
		private const string GroupCodeLabelID = "GroupCodeLabel";
		/// <summary>
		/// Group Description EditBox Label ID
		/// </summary>
		private const string GroupDescriptionLabelID = "GroupDescriptionLabel";
		/// <summary>
		/// size of the page
		/// </summary>
		private const int WindowWidth = 400, WindowHeight = 340;
		#endregion

		#region Static Data

		private const string IsAddDialogSVID = "IsAddDialog";
		private const string CharacteristicGroupKeySVID = "CharacteristicGroupKey";
		private const string CharacteristicGroupPage = "CharacteristicGroupPage.aspx";
		
		/// <summary>
		/// Internal identifier of a null primary key
		/// </summary>
		private const int NullPrimaryKey = 1;
		#endregion

		#region Instance Variables
		/// <summary>
		/// primary key of the CharacteristicGroup
		/// </summary>
		private string characteristicGroupKey;
		/// <summary>
		/// whether the modal view is add or edit
		/// </summary>
		private bool isAddDialog = true;
		#endregion


		/// <summary>
		/// Default constructor. 
		/// </summary>
		public CharacteristicGroupApplet()
		{
			// Do not remove. This is the place for applet's custom initialization logic
		}


		/// <summary>
		/// Initializes the Applet. This is an open modal entry point.
		/// </summary>
		public Result InitView( bool isAddDialog, string characteristicGroupKey )
		{
			// Opens the dialog as a child modal. It keeps the mode and key so the later calls of
			// the same applet can restore them from the state bag.
			Result result = Result.Success;
			this.isAddDialog = isAddDialog;
			this.characteristicGroupKey = characteristicGroupKey;

			// instantiate the component (CharacteristicGroup)
			IModelCharacteristicGroup compCharacteristicGroup = (IModelCharacteristicGroup) Welririx.Core.ServerApplication.NewComponent(
				CharacteristicGroupClass, null, CurrentUser);
			// In add mode the key passed in can be empty. The component is still registered so the
			// page's edit boxes can bind to its blank fields.
			compCharacteristicGroup.PrimaryKey = characteristicGroupKey;
			
			// Only edit mode loads stored values. Add mode starts with an unloaded component, so
			// the dialog opens with empty fields.
			if (!isAddDialog)
			{
				// load it
				result += compCharacteristicGroup.LoadByKey();
			}
			// add it to the comp list so the page can use it (handles data linking of the EditBox controls)
			AddComponent( compCharacteristicGroup, CharacteristicGroupID );
			
			// Each localized string starts out holding its resource key and is passed by ref.
			// LoadLocalString then replaces it with the text found for that key.
			string sDialogTitle = null;
			if (isAddDialog)
			{
				sDialogTitle = AddDialogTitleID;
				result += LoadLocalString( ref sDialogTitle, AddDialogTitleID );
			}
			else
			{
				sDialogTitle = EditDialogTitleID;
				result += LoadLocalString( ref sDialogTitle, EditDialogTitleID );
				// The edit title format takes the group code as {0}. A title such as "Edit {0}"
				// with code "EXT" becomes "Edit EXT".
				sDialogTitle = string.Format( sDialogTitle, compCharacteristicGroup.Code );
			}
			
			// The dialog opens at 400 by 340, the WindowWidth and WindowHeight constants.
			result += OpenModalWindow( PageUrl, WindowWidth, WindowHeight, sDialogTitle );

			return result;
		}


		protected override string PageUrl
		{
			get
			{
				return PagePath + "/CharacteristicGroupPage.aspx";
			}
		}





		#region Overridables for UI setup

		/// <summary>
		/// Sets up control definitions etc. at view creation time.
		/// </summary>
		protected override Result InitialLoad()
		{
			// start with the default implementation
			Result result = base.InitialLoad();
			if (result.HasFailed)
			{
				return result;
			}

			// This is an 'as' cast, so it gives null when the page is some other type. The control
			// accesses below would then throw.
			CharacteristicGroupPage characteristicGroupPage = Page as CharacteristicGroupPage;

			// In edit mode the code cannot be changed. Code is the value SaveData looks up for
			// duplicates, and the title and tree menus show it.
			if (!isAddDialog)
			{
				characteristicGroupPage.GroupCodeEditBoxControl.Enabled = false;
			}

			// Each label follows the same pattern: seed the string with the key, load the
			// localized text, then assign it to the edit box label.
			string sLabel = GroupCodeLabelID;
			result += LoadLocalString( ref sLabel, GroupCodeLabelID);
			characteristicGroupPage.GroupCodeEditBoxControl.LabelText = sLabel;

			sLabel = GroupDescriptionLabelID;
			result += LoadLocalString( ref sLabel, GroupDescriptionLabelID);
			characteristicGroupPage.DescriptionEditBoxControl.LabelText = sLabel;

			sLabel = EffectiveDateEditBoxLabelID;
			result += LoadLocalString( ref sLabel, EffectiveDateEditBoxLabelID);
			characteristicGroupPage.EffectiveDateEditBoxControl.LabelText = sLabel;

			sLabel = ExpireDateEditBoxLabelID;
			result += LoadLocalString( ref sLabel, ExpireDateEditBoxLabelID);
			characteristicGroupPage.ExpireDateEditBoxControl.LabelText = sLabel; 

			return result;
		}

		/// <summary>
		/// Initializes the applet's data
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// In order to avoid duplication of fields we will first remove CharacteristicGroup 
			// created by parent applet and then we will set values on the new CharacteristicGroup Component

			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				CompList.Clear();
			}
			if (result.IsSuccess)
			{
				result = base.SetDefaultValues();
			}
			
			return result;
		}

		#endregion


		#region Cross-Page Method Invocation support

		/// <summary>
		/// This applet has a base BusObj of CharacteristicGroup for ArchType caching.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add( new BusObjPageItem( CharacteristicGroupPage, CharacteristicGroupClass, CharacteristicGroupID ) );
			return Result.Success;
		}

		#endregion


		#region StateSettings functions		
		/// <summary>
		/// restore state bag information from last call
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			if (result.IsSuccess)
			{
				// These casts need the values that SaveStateSettings stored on an earlier call.
				// Unboxing a missing value to bool throws.
				characteristicGroupKey = (string) GetStateValue( CharacteristicGroupKeySVID );
				isAddDialog = (bool) GetStateValue( IsAddDialogSVID );
			}
			return result;
		}
		/// <summary>
		/// record state of instance variables in state bag
		/// for retrieval next ServerMethod call.
		/// This is only called in non-final applets.
		/// Remember that the ResumableChoice ServerMethod is always considered a final applet.
		/// </summary>
		protected override void SaveStateSettings( bool final )
		{
			base.SaveStateSettings( final );
			// The keys written here must match the ones read in RetrieveStateSettings and cleared
			// in CleanUpStateSettings.
			SaveStateValue( CharacteristicGroupKeySVID, characteristicGroupKey );
			SaveStateValue( IsAddDialogSVID, isAddDialog );
		}
		/// <summary>
		/// clean up state bag from entries set by this applet
		/// this is only necessary in hopping applets that have more than
		/// one server method. Unused entries in the state bag would cause
		/// problems on future calls of other server methods.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Both entries are removed so a later server method does not pick up a stale key or
			// mode.
			ClearStateValue( CharacteristicGroupKeySVID );
			ClearStateValue( IsAddDialogSVID );
		}
		#endregion


		#region Methods

		/// <summary>
		/// Save data for adding and updating CharacteristicGroup.
		/// </summary>
		/// <returns></returns>
		public Result SaveData()
		{
			const int DuplicateRecord = 6011;
			Result result = Result.Success;
			
			// get the current Passed on component									
			IModelCharacteristicGroup compCharacteristicGroup = (IModelCharacteristicGroup) CompList.GetByID( CharacteristicGroupID );

			if (compCharacteristicGroup != null)
			{
				IModelCharacteristicGroup compCharacteristicGroupDummy = (IModelCharacteristicGroup) Welririx.Core.ServerApplication.
					NewComponent( CharacteristicGroupClass, null, CurrentUser );
				if (compCharacteristicGroupDummy != null)
				{
					// The transaction opens before the duplicate lookup, so the lookup and the
					// insert run inside the same transaction.
					result += compCharacteristicGroup.BeginTransaction();

					if (isAddDialog)
					{
						// The duplicate check uses a separate component, so loading by Code cannot
						// overwrite the values the user typed into the bound one.
						compCharacteristicGroupDummy.Code = compCharacteristicGroup.Code;

						result += compCharacteristicGroupDummy.LoadByID(); 
						// The add goes ahead only when the lookup itself succeeded and found no
						// row with this code.
						if(result.IsSuccess && result.IsNoDataFound)
						{
							result += compCharacteristicGroup.Add();
						}					
						else
						{
							result += new Result(this, ResultCodesApplet.FOUNDRecord, ResultSeverity.Error, "Characteristic Group alreday exists.");
						}
					}
					else
					{
						result += compCharacteristicGroup.Update();
					}
					
					if ( result.IsSuccess )
					{
						// managers do not need to set the primary key, because the value is 
						// returned by reference.
						result += compCharacteristicGroup.CommitTransaction();

						// The key is read after the commit. In add mode it is the key assigned by
						// Add, and the parent uses it to build the new tree node.
						characteristicGroupKey = (string) compCharacteristicGroup.PrimaryKey;

						// close with result. Pass the primary key to the manager.
						// return continuation provides the information that the parent applet
						// should make the edit dialog go away
						if ( result.IsSuccess )
						{
							// The key passed here reaches the parent's close handler as args[0].
							// An empty or null key there means nothing gets added to the tree.
							result += CloseModalView( true, characteristicGroupKey );
						}
					}
					else
					{
						if ( result.Code == DuplicateRecord || result.Code == ResultCodesApplet.FOUNDRecord)
						{
							result = SetValidationMessage( GetDecoratedName("GroupCodeEditBox"), "Characteristic Group " + compCharacteristicGroup.Code + " already exists.");
							result += Page.AddCommand( new CmdSetFocus( GetDecoratedName("GroupCodeEditBox") ) );
						}

						// Every failure path ends by rolling back the transaction opened above.
						result += compCharacteristicGroup.RollBackTransaction();
					}
				}				
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Result codes used by this applet.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long FOUNDRecord = 0L;
		}
	}

	/// <summary>
	/// Summary description for CharacteristicGroupPage.
	/// </summary>
	public class CharacteristicGroupPage : Welririx.UI.Web.Controls.Page
	{
		
		/// <summary>
		/// Group code EditBox control
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox GroupCodeEditBox;
		
		/// <summary>
		/// NavigationBar control
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar;
		
		/// <summary>
		/// Description EditBox control
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox DescriptionEditBox;
		
		/// <summary>
		/// GroupBox control of the page
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox CharacteristicGroupPageGroupBox;
		
		/// <summary>
		/// Effective date EditBox control
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox EffectiveDateEditBox;
		
		/// <summary>
		/// Expire date EditBox control
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ExpireDateEditBox;
		
				
		#region Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		#region Accessor Methods for Controls on this Page
		/// <summary>
		/// Gets the applet's NavigationBar control.
		/// </summary>
		internal Welririx.UI.Web.Controls.NavigationBar NavBar
		{
			get
			{
				return NavigationBar;
			}
		}

		/// <summary>
		/// Gets the applet's EditBox control.
		/// </summary>
		internal Welririx.UI.Web.Controls.EditBox GroupCodeEditBoxControl
		{
			get
			{
				return GroupCodeEditBox;
			}
		}
		
		/// <summary>
		/// Gets the applet's EditBox control.
		/// </summary>
		internal Welririx.UI.Web.Controls.EditBox DescriptionEditBoxControl
		{
			get
			{
				return DescriptionEditBox;
			}
		}

		/// <summary>
		/// Gets the applet's EditBox control.
		/// </summary>
		internal Welririx.UI.Web.Controls.EditBox EffectiveDateEditBoxControl
		{
			get
			{
				return EffectiveDateEditBox;
			}
		}

		/// <summary>
		/// Gets the applet's EditBox control.
		/// </summary>
		internal Welririx.UI.Web.Controls.EditBox ExpireDateEditBoxControl
		{
			get
			{
				return ExpireDateEditBox;
			}
		}
		#endregion
		
	}
}
