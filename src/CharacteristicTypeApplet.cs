using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Exceptions;
using Welririx.CDR.Project;

namespace Welririx.CDR.Project
{
	/// <summary>
	///	This code behind is invoked in the context of an user control.
	/// </summary>
	public class CharacteristicTypeApplet : Welririx.UI.Web.ChildVisualApplet
	{
		private const string ModelCharacteristicTypeClass = "Welririx.CDR.Project.ModelCharacteristicType";

		private const string ModelCharacteristicCollectionClass = "Welririx.CDR.ModelCharacteristicTypeCollection";

		private const string ModelCharacteristicGroupClass = "Welririx.CDR.Project.ModelCharacteristicGroup";

		/// <summary>
		/// Component identifer for the characteristic being operated on.
		/// </summary>
		private const string CharacteristicTypeID = "CharacteristicType";

		private const string AddDialogTitleID = "AddDialogTitle";

		private const string EditDialogTitleID = "EditDialogTitle";

		/// <summary>
		/// Identifier for the localized string used on the title label
		/// </summary>
		private const string TitleLabelID = "TitleLabel";

		/// <summary>
		/// Identifier for the localized string used on the Shown Base checkbox label.
		/// </summary>
		private const string ShowBaseLabelID = "ShowBaseLabel";

		/// <summary>
		/// Identifier for the localized string used on the Show Options checkbox label.
		/// </summary>
		private const string ShowOptionLabelID = "ShowOptionLabel";

		/// <summary>
		/// Identifier for the localized string used on the Comments type in label.
		/// </summary>
		private const string CommentsLabelID = "CommentsLabel";


		/// <summary>
		/// Pixel width of popup window.
		/// </summary>
		private const int WindowWidth = 600;


		/// <summary>
		/// Pixel height of popup window.
		/// </summary>
		private const int WindowHeight = 450;

		/// <summary>
		///  State value id that identifies whether the dialog is an add dialog.
		/// </summary>
		private const string IsAddDialogSVID = "IsAddDialog";
        
		/// <summary>
		/// State value id that identifies the characteristic key.
		/// </summary>
		private const string CharacteristicTypeKeySVID = "CharacteristicTypeKey";

		/// <summary>
		/// State value id that identifies the parent group key.
		/// </summary>
		private const string ParentGroupKeySVID = "ParentGroupKey";

		/// <summary>
		/// Aspx to use for the page.
		/// </summary>
		private const string CharacteristicTypePage = "CharacteristicTypePage.aspx";

		/// <summary>
		/// Unused in this file; an unsaved key is written as -1 instead.
		/// </summary>
		private const int NullPrimaryKey = 1;


		/// <summary>
		/// Key of the group the characteristic belongs to.
		/// </summary>
		private string parentGroupKey;
		
		/// <summary>
		/// If true, the dialog adds a new characteristic.
		/// </summary>
		private bool isAddDialog = true;

        
		/// <summary>
		/// Key of the characteristic, maintained during transaction.
		/// </summary>
		private int characteristicTypeKey = -1;

		public CharacteristicTypeApplet() {}

		public Result InitView(bool isAddDialog, int characteristicTypeKey, string parentGroupKey)
		{
			Result result = Result.Success;

			this.isAddDialog = isAddDialog;
			// For an add dialog this is -1, and LoadByKey below is skipped.
			this.characteristicTypeKey = characteristicTypeKey;
			this.parentGroupKey = parentGroupKey;

			IModelCharacteristicType characteristic = (IModelCharacteristicType) ServerApplication.NewComponent(CharacteristicTypeApplet.ModelCharacteristicTypeClass, null, this.CurrentUser);
			characteristic.PrimaryKey = characteristicTypeKey;
			

			if (!isAddDialog)
			{
				result += characteristic.LoadByKey();				
			}

			// Registered under CharacteristicTypeID so the dialog page binds its fields to this
			// component.
			AddComponent(characteristic, CharacteristicTypeID);

			string title = null;
			if (isAddDialog)
			{
				// The ID is used as the initial value, so it can serve as a fallback if no
				// localized string is found.
				title = AddDialogTitleID;
				result += this.LoadLocalString(ref title, AddDialogTitleID);
			}
			else
			{
				title = EditDialogTitleID;
				result += this.LoadLocalString(ref title, EditDialogTitleID);
			}
			
			result += OpenModalWindow(this.PageUrl, WindowWidth, WindowHeight, title);

			return result;
		}

		protected override string PageUrl 
		{ 
			get
			{
				return base.PagePath + "/" + CharacteristicTypeApplet.CharacteristicTypePage; 
			} 
		}

		/// <summary>
		/// The set of default components.
		/// </summary>
		/// <returns>A result.</returns>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			if (result.HasFailed)
				return result;

			// The cast needs the hosted page to be a CharacteristicTypePage; with any other page
			// it is null and the first label assignment fails.
			CharacteristicTypePage page = 	Page as CharacteristicTypePage;

		
			string label = TitleLabelID;
			result += this.LoadLocalString(ref label, TitleLabelID);
			page.TitleEditBoxControl.LabelText = label;

			label = ShowBaseLabelID;
			result += this.LoadLocalString(ref label, ShowBaseLabelID);
			page.ShowBaseCheckBoxControl.Text = label;

			label = ShowOptionLabelID;
			result += this.LoadLocalString(ref label, ShowOptionLabelID);
			page.ShowOptionCheckBoxControl.Text = label;


			label = CommentsLabelID;
			result += this.LoadLocalString(ref label, CommentsLabelID);
			page.CommentsLabelControl.Text = label;

			return result;
		}

		/// <summary>
		/// Loads the default components. 
		/// </summary>
		/// <returns>A result.</returns>
		protected override Result SetDefaultValues()
		{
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
		

		/// <summary>
		/// Gets the busobjpagecollection for the page
		/// </summary>
		/// <param name="BusObjColl">The BusObj page collection</param>
		/// <returns>The status of the operation.</returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{

			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem(CharacteristicTypePage, ModelCharacteristicTypeClass, CharacteristicTypeID));

			return Result.Success;
		}

		/// <summary>
		/// Retrieve within-transaction state.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();

			if (result.IsSuccess)
			{
				// The casts unbox values saved by SaveStateSettings; if a value is missing the
				// cast throws.
				characteristicTypeKey = (int) GetStateValue(CharacteristicTypeKeySVID);
				parentGroupKey = (string) GetStateValue(ParentGroupKeySVID);
				isAddDialog = (bool) GetStateValue(IsAddDialogSVID);
			}
			return result;
		}

		/// <summary>
		/// Save within-transaction state.
		/// </summary>
		/// <param name="final"></param>
		protected override void SaveStateSettings(Boolean final)
		{
			base.SaveStateSettings(final);

			SaveStateValue(CharacteristicTypeKeySVID, characteristicTypeKey);
			SaveStateValue(ParentGroupKeySVID, parentGroupKey);
			SaveStateValue(IsAddDialogSVID, isAddDialog);			
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(CharacteristicTypeKeySVID);
			ClearStateValue(ParentGroupKeySVID);
			ClearStateValue(IsAddDialogSVID);
		}

		#region " Event Handlers "

		/// <summary>
		/// Save the current data.
		/// </summary>
		/// <returns></returns>
		public Result SaveData()
		{
			Result result = Result.Success;

			// At this point result is always Success, so this check always passes.
			if (result.IsSuccess)
			{
				IModelCharacteristicGroup group = null;
				if (this.isAddDialog)
				{
					// The group is only needed when adding; edits keep the group the
					// characteristic already has.
					group = (IModelCharacteristicGroup) ServerApplication.NewComponent(CharacteristicTypeApplet.ModelCharacteristicGroupClass, null, CurrentUser);
					group.PrimaryKey = this.parentGroupKey;
					result += group.LoadByKey();
				}

				IModelCharacteristicType characteristic = (IModelCharacteristicType) this.CompList.GetByID(CharacteristicTypeApplet.CharacteristicTypeID);
				// Needed so related collections are saved together with the characteristic.
				characteristic.ProcessCollectionsRecursively = true;

				result += characteristic.BeginTransaction();
				try 
				{
					// At least one of Base or Options must be checked; otherwise the result
					// becomes an error and the transaction is rolled back.
					if (!characteristic.IsShownForBaseModels && !characteristic.IsShownForOptions) {
						result = new Result(4272999, ResultSeverity.Error, "Must select Base or Options or both");
					} else if (this.isAddDialog)
					{
						characteristic.ModelHomeCharacteristicGroup = group;
						result += characteristic.Add();
					}
					else
					{
						result += characteristic.Update();				
					}

					if (result.IsSuccess)	
					{
						result += characteristic.CommitTransaction();	
						// Read after the commit so a new add passes its assigned key to the
						// parent.
						this.characteristicTypeKey = (int) characteristic.PrimaryKey;
					}
					else				
					{					
						result += characteristic.RollBackTransaction();
					}
				}
				catch (Exception exception) 
				{
					result += characteristic.RollBackTransaction();
					OpenErrorBox(exception);
					result += new Result(this, 0, ResultSeverity.Error, exception.Message);
				}
			

                
				if (result.IsSuccess)
				{
					// The dialog closes only after a successful save, passing the key to
					// OnCharacteristicAddDialogClose or OnCharacteristicEditDialogClose.
					result += CloseModalView(true, this.characteristicTypeKey);
				}
			}	

			return result;
		}
		#endregion	
	}
}
