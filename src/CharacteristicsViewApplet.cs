using System;
using System.Collections;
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
	public class CharacteristicsViewApplet : Welririx.UI.Web.ContainedVisualApplet
	{
		/// <summary>
		/// Class names are resolved by ServerApplication.NewComponent, so each string must match a
		/// registered component name.
		/// </summary>
		private const string ModelCharacteristicClass = "Welririx.CDR.Project.ModelCharacteristicType";

		private const string ModelCharacteristicCollectionClass = "Welririx.CDR.Project.ModelCharacteristicTypeCollection";

		private const string ModelCharacteristicGroupClass = "Welririx.CDR.Project.ModelCharacteristicGroup";

		/// <summary>
		/// ID of container to place the characteristic view.
		/// </summary>
		private const string CharacteristicViewContainerID = "CharacteristicView";

		/// <summary>
		/// ID of the grid control for model characteristic list.
		/// </summary>
		private const string ModelCharacteristicsGridID = "ModelCharacteristicsGrid";

		/// <summary>
		/// Identitfies the ModelCharacteristics Component in CompList.
		/// </summary>
		private const string ModelCharacteristicsID = "ModelCharacteristics";

		/// <summary>
		/// Moniker of a child applet.
		/// </summary>
		private const string ModelCharacteristicEditAppletMoniker = "Welririx.CDR.Project.CharacteristicTypeApplet";


		/// <summary>
		/// Moniker of a child applet.
		/// </summary>
		private const string ModelCharacteristicAddAppletMoniker = "Welririx.CDR.Project.CharacteristicTypeApplet";

		/// <summary>
		/// State value id that identifies the ModelCharacteristicGroup key.
		/// </summary>
		private const string ModelCharacteristicGroupKeySVID = "ModelCharacteristicGroupKey";

		/// <summary>
		/// The aspx that the applet uses for a view.
		/// </summary>
		private const string CharacteristicsViewPage = "CharacteristicsView.ascx";

		/// <summary>
		/// The group to display the charcteristics for.
		/// </summary>
		private string modelCharacteristicGroupKey;

		/// <summary>
		/// Parameter-less constructor.
		/// </summary>
		public CharacteristicsViewApplet() {}

		/// <summary>
		/// Initializes the applet.
		/// </summary>
		public override Result InitView()
		{
			return Result.Success;
		}

		/// <summary>
		/// The url to the standard view.
		/// </summary>
		protected override string PageUrl 
		{ 
			get
			{
				return base.PagePath + "/" + CharacteristicsViewPage; 
			} 
		}

		/// <summary>
		/// The set of default components.
		/// </summary>
		/// <returns>A result.</returns>
		protected override Result InitialLoad()
		{
			// Nothing of this applet is loaded if the base load fails.
			Result result = base.InitialLoad();

			if (result.HasFailed)
				return result;

			IModelCharacteristicTypeCollection characteristics = (IModelCharacteristicTypeCollection) ServerApplication.NewComponent(ModelCharacteristicCollectionClass,null, CurrentUser);
			IModelCharacteristicGroup group = (IModelCharacteristicGroup) ServerApplication.NewComponent(ModelCharacteristicGroupClass, null, CurrentUser);
			// The group key comes from state, so RetrieveStateSettings must have run before this
			// point.
			group.PrimaryKey = modelCharacteristicGroupKey;

			// The group must be loaded before this line, because the collection is filtered by the
			// group's Code, not its key.
			result += group.LoadByKey();

			characteristics.ModelHomeCharacteristicGroup = group.Code;
			result += characteristics.Load();
			
			
			// The ID must match the one given in GetMainBusObjPageCollection so the page binds the
			// grid to this collection.
			this.AddComponent(characteristics, ModelCharacteristicsID);


			return result;
		}

		/// <summary>
		/// Loads the default components. 
		/// </summary>
		/// <returns>A result.</returns>
		protected override Result SetDefaultValues()
		{
			// The base defaults run twice, before and after clearing CompList, so the defaults are
			// rebuilt on an empty list; a failure in the first call skips both later steps.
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
			BusObjColl.Add(new BusObjPageItem(CharacteristicsViewPage, ModelCharacteristicCollectionClass, ModelCharacteristicsID));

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
				modelCharacteristicGroupKey = (string)GetStateValue(ModelCharacteristicGroupKeySVID);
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

			// The key is saved on every round trip, since this field is only set when
			// ShowAppletView switches groups.
			SaveStateValue(ModelCharacteristicGroupKeySVID, modelCharacteristicGroupKey);

		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(ModelCharacteristicGroupKeySVID);
		}

		#region " Event Handlers "

		public Result ShowAppletView(string modelCharacteristicGroupKey)
		{
			Result result = Result.Success;
			// CompList is cleared before the new group key is set, so InitialLoad reloads the list
			// for this group only.
			CompList.Clear();
			result += SetDefaultValues();
			this.modelCharacteristicGroupKey = modelCharacteristicGroupKey;
			result += SwapView(CharacteristicViewContainerID, this.PageUrl);
			return result;
		}

		/// <summary>
		/// Add a new characteristic.
		/// </summary>
		/// <returns></returns>
		public Result OnNewCharacteristic()
		{
			Result result = Result.Success;
			result += this.CallChildApplet(CharacteristicsViewApplet.ModelCharacteristicAddAppletMoniker,
				new EventDelegate(this.OnCharacteristicAddDialogClose), true, -1, modelCharacteristicGroupKey);

			return result;
		}

		public Result OnEditCharacteristic(Object characteristicKey)
		{
			Result result = Result.Success;
			result += this.CallChildApplet(CharacteristicsViewApplet.ModelCharacteristicEditAppletMoniker,
				new EventDelegate(this.OnCharacteristicEditDialogClose), false, (int) characteristicKey, modelCharacteristicGroupKey);

			return result;

		}

		public Result OnDeleteCharacteristic()
		{
			Result result = Result.Success;

			// Get the ModelCharacteristic CompList item, and its associated grids state.
			IModelCharacteristicTypeCollection characteristicCollection = (IModelCharacteristicTypeCollection)CompList.GetByID(ModelCharacteristicsID);
			// The grid state is read through the decorated control ID; a null GridState would fail
			// at the first access below.
			GridState gridState = GetControlValue(ControlDecorator + ModelCharacteristicsGridID) as GridState;

			//Retrieve the selected keys list
			ArrayList keys = gridState.DeletedKeys;

			//Process the items
			foreach (int key in keys)
			{
				// Each key is deleted in its own transaction and, once deleted, dropped from the
				// loaded list, so one failure does not undo earlier deletions.
				Result deleteResult = this.DeleteCharacteristic(key);
				result += deleteResult;
				if (deleteResult.IsSuccess)
					result += characteristicCollection.RemoveByKey(key);
			}		


			//Refresh characteristic grid
			gridState.Refresh(true);
		
			return result;
		}

		public Result OnCharacteristicAddDialogClose(params object[] args)
		{
			Result result = Result.Success;

			// Empty args means the dialog closed without a save, so the list is left as it is.
			if (args.Length > 0)
			{
				// args[0] holds the key passed by CloseModalView in
				// CharacteristicTypeApplet.SaveData.
				int characteristicKey = (int) args[0];

				IModelCharacteristicType characteristic = (IModelCharacteristicType) ServerApplication.NewComponent(CharacteristicsViewApplet.ModelCharacteristicClass, null, CurrentUser);
				characteristic.PrimaryKey = characteristicKey;
				characteristic.LoadByKey();
				IModelCharacteristicTypeCollection characteristicCollection = (IModelCharacteristicTypeCollection) CompList.GetByID(ModelCharacteristicsID);
				// Only the new item is loaded and appended, instead of reloading the whole list.
				characteristicCollection.Add(characteristic);

				GridState gridState = GetControlValue(ControlDecorator + CharacteristicsViewApplet.ModelCharacteristicsGridID) as GridState;
				gridState.Refresh(true);
			}

			return result;
		}

		public Result OnCharacteristicEditDialogClose(params object[] args)
		{
			Result result = Result.Success;

			if (args.Length > 0)
			{
				IModelCharacteristicTypeCollection characteristicCollection = (IModelCharacteristicTypeCollection) CompList.GetByID(ModelCharacteristicsID);

				if (characteristicCollection !=null)
				{
					// After an edit the whole collection is reloaded, so the changed values show
					// in the grid.
					characteristicCollection.Load();
				
					GridState gridState = GetControlValue(ControlDecorator + CharacteristicsViewApplet.ModelCharacteristicsGridID) as GridState;
					gridState.Refresh(true);
				}
			}
			return result;

		}
		#endregion

		#region " Helper Methods "


		/// <summary>
		/// Deletes the characteristic with the provided key.
		/// </summary>
		/// <param name="primaryKey">Key of characteristic to delete.</param>
		/// <returns>A result.</returns>
		protected Result DeleteCharacteristic(int primaryKey)
		{
			Result result = Result.Success;

			IModelCharacteristicType characteristic = (IModelCharacteristicType) ServerApplication.NewComponent(CharacteristicsViewApplet.ModelCharacteristicClass, null, CurrentUser); 
			characteristic.PrimaryKey = primaryKey;

			// Returns without opening a transaction if the record can't be loaded.
			result += characteristic.LoadByKey();
			if (result.HasFailed)
				return result;

			result += characteristic.BeginTransaction();
			try
			{
				result += characteristic.Delete();

				// Commit only runs if Delete reported success; otherwise the work is rolled back.
				if (result.IsSuccess)
					result += characteristic.CommitTransaction();	
				else
					result += characteristic.RollBackTransaction();
			}
			catch (Exception exception) 
			{
				result += characteristic.RollBackTransaction();				
				// Any exception is shown to the user and fails this key, but is not rethrown, so
				// the loop in OnDeleteCharacteristic goes on with the next key.
				OpenErrorBox(exception);
				result += new Result(this, 0, ResultSeverity.Error, exception.Message);
			}

			return result;
		}
		#endregion
	}
}
