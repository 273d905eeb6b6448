using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// This applet handles tree based navigation of J - Characteristics and their landing area pages.
	/// </summary>
	public class CharacteristicsManagerApplet : Welririx.UI.Web.VisualApplet
	{
		#region CONSTANTS

		/// <summary>
		/// The name of the table's tree control
		/// </summary>
		private const string CharacteristicsTreeID = "CharacteristicsTree";
		/// <summary>
		/// Content control that will display the view that is activated when leaf node is selected 
		/// </summary>
		private const string CharacteristicViewID = "CharacteristicView";
		
		/// <summary>
		/// Identifiers of all other applets to which this presentation logic links
		/// </summary>
		private const string CharacteristicGroupAddAppletMoniker = "Welririx.CDR.Project.CharacteristicGroupApplet";
		/// <summary>
		/// This is the same class as the add moniker. The bool passed to CallChildApplet chooses
		/// the mode and arrives as isAddDialog in InitView.
		/// </summary>
		private const string CharacteristicGroupEditAppletMoniker = "Welririx.CDR.Project.CharacteristicGroupApplet";
		private const string CharacteristicsViewAppletMoniker = "Welririx.CDR.Project.CharacteristicsViewApplet";
		
		/// <summary>
		/// Class names that are used in this applet
		/// </summary>
		private const string ModelCharacteristicGroupClass = "Welririx.CDR.Project.ModelCharacteristicGroup";
		private const string ModelCharacteristicGroupCollectionClass = "Welririx.CDR.Project.ModelCharacteristicGroupCollection";
		private const string ModelCharacteristicTypeClass = "Welririx.CDR.Project.ModelCharacteristicType";
		private const string ModelCharacteristicTypeCollectionClass = "Welririx.CDR.Project.ModelCharacteristicTypeCollection";
		
		private const string CharacteristicGroupsComponentID = "CharacteristicGroups";
		
		#region Node Identifiers
		/// <summary>
		/// The ID of the root tree node.
		/// </summary>
		private const string RootNodeID = "RootNode";
		/// <summary>
		/// CharacteristicGroup node prefix
		/// </summary>
		private const string CharacteristicGroupNodePrefix = "CharacteristicGroup_";
		/// <summary>
		/// Characteristics node prefix
		/// </summary>
		private const string CharacteristicsNodePrefix = "Characteristics_";
		/// <summary>
		/// RootNode node prefix
		/// </summary>
		private const string RootNodePrefix = "RootNode_";
		#endregion

		#region CharacteristicsText Resource Keys (LocalToApplication etc.)
		/// <summary>
		/// The key from which the name of the tree node specifies the Characteristic Group Node.
		/// </summary>
		private const string CharacteristicGroupNodeTextID = "CharacteristicGroupNodeText";
		/// <summary>
		/// The key from which the name of the tree node specifies the Characteristic Node.
		/// </summary>
		private const string CharacteristicsNodeTextID = "CharacteristicsNodeText";
		/// <summary>
		/// The key from which the label of the tree node specifies the Characteristics Root Node.
		/// </summary>
		private const string CharacteristicsRootNodeTextID = "RootNodeText";
		/// <summary>
		/// The resource key for the NEW CharacteristicGroup command in the pop-up menu.
		/// </summary>
		private const string CreateCharacteristicGroupTextID = "CreateCharacteristicGroupText";
		/// <summary>
		/// The resource key for the DELETE CharacteristicGroup command in the pop-up menu.
		/// </summary>
		private const string DeleteCharacteristicGroupTextID = "DeleteCharacteristicGroupText";
		/// <summary>
		/// The resource key for the UPDATE CharacteristicGroup command in the pop-up menu.
		/// </summary>
		private const string UpdateCharacteristicGroupTextID = "UpdateCharacteristicGroupText";
		#endregion
		
		#region Event Rules
		/// <summary>
		/// Name of the OnCreateCharacteristic rule.
		/// </summary>
		private const string CreateCharacteristicRule = "OnCreateCharacteristic";
		/// <summary>
		/// Name of the OnCreateCharacteristicGroup rule.
		/// </summary>
		private const string CreateCharacteristicGroupRule = "OnCreateCharacteristicGroup";
		/// <summary>
		/// Name of the OnDeleteCharacteristic rule.
		/// </summary>
		private const string DeleteCharacteristicRule = "OnDeleteCharacteristic";
		/// <summary>
		/// Name of the OnDeleteCharacteristicGroup rule.
		/// </summary>
		private const string DeleteCharacteristicGroupRule = "OnDeleteCharacteristicGroup";
		/// <summary>
		/// Name of the OnUpdateCharacteristic rule.
		/// </summary>		
		private const string UpdateCharacteristicRule = "OnUpdateCharacteristic";
		/// <summary>
		/// Name of the OnUpdateCharacteristicGroup rule.
		/// </summary>		
		private const string UpdateCharacteristicGroupRule = "OnUpdateCharacteristicGroup";
		#endregion

		#region Access Rights
		/// <summary>
		/// These access IDs are attached to popup menu commands through ViewAccessId.
		/// </summary>
		internal const int CharacteristicsAddAccessID = 7038;
		internal const int CharacteristicsDeleteAccessID = 7040;
		internal const int CharacteristicsUpdateAccessID = 7039;
		internal const int CharacteristicsViewAccessID = 7041;
		internal const int CharacteristicGroupAddAccessID = 7042;
		internal const int CharacteristicGroupDeleteAccessID = 7044;
		internal const int CharacteristicGroupUpdateAccessID = 7043;
		internal const int CharacteristicGroupViewAccessID = 7045;
		#endregion

		#region Default Page
		/// <summary>
		/// The name of the page to display.
		/// </summary>
		private const string CharacteristicsManagerPage = "CharacteristicsManagerPage.aspx";
		#endregion
		
		#endregion //CONSTANTS

		#region CONSTANT_CLASSES

		/// <summary>
		/// persistence of the member variables in the state bag
		/// </summary>
		private const string CurrentViewAppletSVID = "CurrentViewApplet";
		#endregion


		#region INSTANCE_VARIABLES

		/// <summary>
		/// This is kept in the state bag across server calls by the StateSettings overrides below.
		/// </summary>
		private VisualDelegate m_CurrentViewApplet = null;
		#endregion

		#region CONSTRUCTORS
		
		/// <summary>
		/// Default constructor. 
		/// </summary>
		public CharacteristicsManagerApplet()
		{
			// Do not remove. This is the place for applet's custom initialization logic
		}
		#endregion
		
		#region InitView : Result

		/// <summary>
		/// Initializes the Applet. 
		/// This is the entry point into this applet if this applet is kicked off by navigating externally. 
		/// Use in the MenuPresentation rule will call this method.
		/// </summary>
		public override Result InitView()
		{
			// Set up the page
			return SetViewPage(PageUrl);
		}
		#endregion

		#region PROPERTIES : PageUrl

		/// <summary>
		/// return the name of the page that the applet should open
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/" + CharacteristicsManagerPage;
			}
		}
		#endregion

		#region OVERRIDABLES FOR UI SETUP

		/// <summary>
		/// Sets up control definitions etc. at view creation time.
		/// </summary>
		protected override Result InitialLoad()
		{
			// start with the default implementation
			Result result = base.InitialLoad(); 
			if( result.HasFailed )
			{
				return result;
			}

			// The view child applet has to be registered before any node can be shown, because
			// ShowCharacteristicsView finds it by moniker.
			result = AddAllChildApplets();

			if (result.IsSuccess)
			{
				// The root node is added first. PopulateCharacteristicsRootNode then resets it and
				// replaces it with a copy that has the group children.
				result += Page.AddCommand( new CmdAddRootTreeNode( CharacteristicsTreeID, ConstructCharacteristicsRootNode() ));
				result += PopulateCharacteristicsRootNode();
			}
			return result;
		}

		/// <summary>
		/// Initializes the applet's data
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// In order to avoid duplication of fields we will first remove the components created by parent applet and 
			// then we will set values on the new components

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

		#endregion //OVERRIDABLES FOR UI SETUP

		#region STATE_SETTINGS

		/// <summary>
		/// restore state settings from last call
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			if (result.IsSuccess)
			{
				m_CurrentViewApplet = (VisualDelegate) GetStateValue( CurrentViewAppletSVID );
			}
			return result;
		}

		/// <summary>
		/// record state settings for retrieval next call. only in non-final applets.
		/// </summary>
		protected override void SaveStateSettings( bool final )
		{
			base.SaveStateSettings( final );
			SaveStateValue( CurrentViewAppletSVID, m_CurrentViewApplet );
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
			ClearStateValue( CurrentViewAppletSVID );
		}
		#endregion

		#region RULES

		#region Management Rules
		/// <summary>
		/// Populates the expanded tree node with its children.
		/// </summary>
		public Result PopulateNodeChildren()
		{
			Result result = Result.Success;
			// Node IDs are a type prefix plus a primary key, for example "CharacteristicGroup_42"
			// or "Characteristics_42". The root is matched exactly before any prefix test.
			TreeSelectionState treeState = GetControlValue( CharacteristicsTreeID ) as TreeSelectionState; 
			string actionNodeId = treeState.ActionNodeId; 
			if ( actionNodeId == RootNodeID )
			{
				result = PopulateCharacteristicsRootNode();
				result += ShowEmptyView();
			}
			else if (actionNodeId.StartsWith(CharacteristicGroupNodePrefix))   
			{
				result = PopulateCharacteristicGroupNode(actionNodeId);
				result += ShowEmptyView();
			}
			else if (actionNodeId.StartsWith(CharacteristicsNodePrefix))
			{
				// A Characteristics node has no children of its own. Expanding it shows the
				// group's characteristics in the content area.
				result += ShowCharacteristicsView(actionNodeId);
			}
			return result;
		}
		/// <summary>
		/// When a tree node is selected.
		/// </summary>
		public Result OnNodeSelected()
		{
			Result result = Result.Success;
			TreeSelectionState treeState = GetControlValue( CharacteristicsTreeID ) as TreeSelectionState; 
			string actionNodeId = treeState.ActionNodeId; 				
			// Selecting anything other than a Characteristics node clears the content area.
			if (actionNodeId.StartsWith(CharacteristicsNodePrefix))
			{
				result += ShowCharacteristicsView(actionNodeId);
			}
			else
			{
				result += ShowEmptyView();
			}
			return result;
		}
		#endregion //Management

		#region Event Rules
		/// <summary>
		/// This event rule (OnCreateCharacteristicGroup) fires when a user chooses to create a new CharacteristicGroup from the popup menu.
		/// </summary>
		public Result OnCreateCharacteristicGroup()
		{
			// The empty key together with true opens the child dialog in add mode.
			Result result = Result.Success;

			// create the add dialog
			result += CallChildApplet( CharacteristicGroupAddAppletMoniker, new EventDelegate(OnCharacteristicGroupAddDialogClose), true, "");

			return result;			
		}

		/// <summary>
		/// This event rule (OnUpdateCharacteristicGroup) fires when a user chooses to update a CharacteristicGroup from the popup menu.
		/// </summary>
		public Result OnUpdateCharacteristicGroup()
		{
			Result result = Result.Success;

			// open the edit modal for the chosen CharacteristicGroup
			TreeSelectionState treeState = GetControlValue( CharacteristicsTreeID ) as TreeSelectionState; 
			string actionNodeId = treeState.ActionNodeId; 
			// This gives the group key from the node ID, so "CharacteristicGroup_42" yields "42".
			string characteristicGroupKey = ExtractStringPrimaryKey(actionNodeId);
			result += CallChildApplet( CharacteristicGroupEditAppletMoniker, new EventDelegate(OnCharacteristicGroupEditDialogClose), false, characteristicGroupKey);
			return result;

		}

		/// <summary>
		/// This event rule (OnDeleteCharacteristicGroup) fires when a user chooses to delete a CharacteristicGroup from the popup menu.
		/// </summary>
		public Result OnDeleteCharacteristicGroup()
		{
			Result result = Result.Success;

			// delete the selected CharacteristicGroup
			TreeSelectionState treeState = GetControlValue( CharacteristicsTreeID ) as TreeSelectionState; 
			string actionNodeId = treeState.ActionNodeId; 
			string primaryKey = ExtractStringPrimaryKey(actionNodeId);
			
			result = DeleteCharacteristicGroup(primaryKey);

			if (result.IsSuccess)
			{
				result += Page.AddCommand( new CmdTreeDeleteNode( CharacteristicsTreeID, actionNodeId ) );
			}

			ShowEmptyView();

			return result;  
		}

		/// <summary>
		/// Executes whenever the CharacteristicGroup Add Dialog is closed completely
		/// </summary>
		///<param name="args">Arguments to the Event</param>
		public Result OnCharacteristicGroupAddDialogClose( params object[] args )
		{
			Result result = Result.Success;

			// No arguments means the dialog closed without passing back a key, so the tree is left
			// unchanged.
			if ( args.Length > 0 )
			{
				// A Characteristic Group was added
				string characteristicGroupKey = (string) args[0];
			
				if (characteristicGroupKey != null && characteristicGroupKey != "")
				{
					IModelCharacteristicGroup compCharacteristicGroup = (IModelCharacteristicGroup) Welririx.Core.ServerApplication.
						NewComponent( ModelCharacteristicGroupClass, null, CurrentUser );
					compCharacteristicGroup.PrimaryKey = characteristicGroupKey;
					compCharacteristicGroup.LoadByKey();
				
					// The node ID has to follow the same prefix-plus-key format used in
					// PopulateCharacteristicsRootNode, so that ExtractStringPrimaryKey works on it
					// later.
					string characteristicGroupNodeID = CharacteristicGroupNodePrefix + characteristicGroupKey;
					string characteristicGroupNodeName =  CharacteristicGroupNodeTextID ;
	
					result += LoadLocalString( ref characteristicGroupNodeName, CharacteristicGroupNodeTextID);
					// The node text format takes the code as {0} and the description as {1}.
					characteristicGroupNodeName = String.Format( characteristicGroupNodeName, 
						compCharacteristicGroup.Code, compCharacteristicGroup.Description);

					result += Page.AddCommand( new CmdAddTreeNode( CharacteristicsTreeID, RootNodeID,
						ConstructCharacteristicGroupNode(characteristicGroupNodeID, characteristicGroupNodeName, compCharacteristicGroup.Code) )); 
				}
			}
			return result;  
		}

		/// <summary>
		/// Executes whenever the CharacteristicGroup Edit Dialog is closed completely
		/// </summary>
		///<param name="args">Arguments to the Event</param>
		public Result OnCharacteristicGroupEditDialogClose( params object[] args )
		{
			Result result = Result.Success;

			TreeSelectionState treeState = GetControlValue( CharacteristicsTreeID ) as TreeSelectionState; 
			string actionNodeId = treeState.ActionNodeId; 


			if ( args.Length > 0 )
			{
				// A Characteristic Group was updated
				string characteristicGroupKey = (string) args[0];
			
				if (characteristicGroupKey != null && characteristicGroupKey != "")
				{
					// remove the existing node
					result += Page.AddCommand( new CmdTreeDeleteNode( CharacteristicsTreeID, actionNodeId ) );

					IModelCharacteristicGroup compCharacteristicGroup = (IModelCharacteristicGroup) Welririx.Core.ServerApplication.
						NewComponent( ModelCharacteristicGroupClass, null, CurrentUser );
					compCharacteristicGroup.PrimaryKey = characteristicGroupKey;
					compCharacteristicGroup.LoadByKey();
				
					string characteristicGroupNodeID = CharacteristicGroupNodePrefix + characteristicGroupKey;
					string characteristicGroupNodeName =  CharacteristicGroupNodeTextID ;
	
					result += LoadLocalString( ref characteristicGroupNodeName, CharacteristicGroupNodeTextID);
					characteristicGroupNodeName = String.Format( characteristicGroupNodeName, 
						compCharacteristicGroup.Code, compCharacteristicGroup.Description);

					// The new node goes under the root. The root sorts its children by text, so
					// its position follows the new text.
					result += Page.AddCommand( new CmdAddTreeNode( CharacteristicsTreeID, RootNodeID,
						ConstructCharacteristicGroupNode(characteristicGroupNodeID, characteristicGroupNodeName, compCharacteristicGroup.Code) )); 
				}
			}
			return result;  
		}
		#endregion
			
		#endregion //RULES

		#region PRIVATE_METHODS

		/// <summary>
		/// Renders the Root Node of the tree.
		/// </summary>
		protected Result PopulateCharacteristicsRootNode()
		{
			Result result = Result.Success;
			TreeNodeWeb characteristicsNode = null;
			string name, characteristicGroupNodeID;
			TreeNodeWeb characteristicGroupNode;
			IModelCharacteristicGroupCollection compCharacteristicGroupCollection = (IModelCharacteristicGroupCollection) ServerApplication.
				NewComponent( ModelCharacteristicGroupCollectionClass, null, CurrentUser );
			// Groups are loaded in ascending Code order.
			result += compCharacteristicGroupCollection.SetOrderBy("Code", OrderByDirection.Ascending);
			result += compCharacteristicGroupCollection.Load();

			result += Page.AddCommand( new CmdResetNode( CharacteristicsTreeID, RootNodeID ) );
		

			if (result.IsSuccess)
			{
				result = Page.AddCommand( new CmdNoMoreTreeNodes( CharacteristicsTreeID, RootNodeID ) );
			}
			
			if (result.IsSuccess)
			{
				characteristicsNode = ConstructCharacteristicsRootNode();
			}

			if (result.IsSuccess)   
			{   
				foreach (IModelCharacteristicGroup compCharacteristicGroup in compCharacteristicGroupCollection)
				{
					// Group nodes are created without children. Their single Characteristics child
					// is added only when PopulateCharacteristicGroupNode expands them.
					characteristicGroupNodeID = CharacteristicGroupNodePrefix  + compCharacteristicGroup.PrimaryKey;
					name = CharacteristicGroupNodeTextID;
					result += LoadLocalString( ref name, CharacteristicGroupNodeTextID);
					name = String.Format(name, compCharacteristicGroup.Code, compCharacteristicGroup.Description);

					characteristicGroupNode = ConstructCharacteristicGroupNode(characteristicGroupNodeID, name, compCharacteristicGroup.Code );
					characteristicsNode.Children.Add(characteristicGroupNode);
				}
			}

			if (result.IsSuccess)
			{   
				result += Page.AddCommand( new CmdTreeReplaceNode( CharacteristicsTreeID, RootNodeID, characteristicsNode ) );
			}
			
			result += Page.AddCommand(new CmdTreeSelectNode(CharacteristicsTreeID, RootNodeID));

			return result;
		}

		/// <summary>
		/// Initializes default applets.
		/// </summary>
		private Result AddAllChildApplets()
		{
			Result result = Result.Success;
			result += AddChildApplet( CharacteristicsViewAppletMoniker, null, null, null );
			return result;
		}


		/// <summary>
		/// Populates the specified characteristic group node with its Characteristics node.
		/// </summary>
		protected Result PopulateCharacteristicGroupNode(string characteristicGroupNodeID)
		{

			Result result = Result.Success;

			// The node is reset before its child is added, so expanding it again does not
			// duplicate the Characteristics child.
			result += Page.AddCommand( new CmdResetNode( CharacteristicsTreeID, characteristicGroupNodeID ) );
			result += Page.AddCommand( new CmdNoMoreTreeNodes( CharacteristicsTreeID, characteristicGroupNodeID ) );

			string groupID = ExtractStringPrimaryKey(characteristicGroupNodeID);
			
			result += Page.AddCommand(new CmdAddTreeNode( CharacteristicsTreeID, characteristicGroupNodeID,
				ConstructCharacteristicsNode(CharacteristicsNodePrefix + groupID) ));
		
			return result;
		}

		/// <summary>
		/// Displays empty view in the content section of the page.
		/// </summary>
		protected Result ShowEmptyView()
		{
			return Page.AddCommand( new CmdSwapControlContent( CharacteristicViewID, "") );
		}

		/// <summary>
		/// Displays Characteristics View. (Right Side)
		/// </summary>
		/// <returns></returns>
		protected Result ShowCharacteristicsView(string characteristicsNodeID)
		{
			Result result = Result.Success;

			VisualDelegate characteristicsView = FindChild( CharacteristicsViewAppletMoniker );
			
			result = CallChildApplet( characteristicsView, "ShowAppletView", ExtractStringPrimaryKey(characteristicsNodeID));
			if (result.IsSuccess)
			{
				m_CurrentViewApplet = FindChild( CharacteristicsViewAppletMoniker );
			}
			return result;
		}

		
		/// <summary>
		/// Extracts the Primary Key of the current node
		/// </summary>
		protected string ExtractStringPrimaryKey( string nodeID)
		{
			// Everything up to and including the first underscore is removed. "Characteristics_42"
			// gives "42", and "CharacteristicGroup_A_1" gives "A_1". With no underscore, IndexOf
			// returns -1, so the whole ID comes back unchanged.
			// Remove the node type from the Node ID, leaving just the primary key
			return nodeID.Remove(0, nodeID.IndexOf('_') + 1);
		}

		/// <summary>
		/// Constructs the root CharacteristicGroup node.
		/// </summary>
		protected TreeNodeWeb ConstructCharacteristicsRootNode()
		{
			string name = CharacteristicsRootNodeTextID;
			LoadLocalString( ref name, CharacteristicsRootNodeTextID );
			TreeNodeWeb characteristicsNode = new TreeNodeWeb( RootNodeID, name );   
			
			// The root gets only a Create command. Edit and Delete exist only on group nodes.
			characteristicsNode.IconUrl = "none";   
			string sCaption = CreateCharacteristicGroupTextID;
			LoadLocalString( ref sCaption, CreateCharacteristicGroupTextID ); 
			
			AddPopupMenuCommand( characteristicsNode.ContextMenu, sCaption, CreateCharacteristicGroupRule, CharacteristicGroupAddAccessID);	
			// Sorting by text keeps groups added after the initial load in display order.
			characteristicsNode.IsSortedByText = true;
			return characteristicsNode;
		}

		/// <summary>
		/// Constructs the Characteristic Group Node.
		/// </summary>
		/// <param name="characteristicGroupNodeID">Characteristic Group Node ID</param>
		/// <param name="characteristicGroupNodeName">Characteristic Group Node Name</param>
		/// <param name="characteristicGroupCode">Characteristic Group Code</param>
		/// <returns></returns>
		protected TreeNodeWeb ConstructCharacteristicGroupNode( string characteristicGroupNodeID, string characteristicGroupNodeName, string characteristicGroupCode)
		{
			TreeNodeWeb characteristicGroupNode = new TreeNodeWeb( characteristicGroupNodeID, characteristicGroupNodeName);
			characteristicGroupNode.IconUrl = "page";
			MenuCommand pmc = null;
			string sCaption = UpdateCharacteristicGroupTextID;
			LoadLocalString( ref sCaption, UpdateCharacteristicGroupTextID ); 
			// The caption format takes the group code as {0}.
			sCaption = string.Format( sCaption, characteristicGroupCode);
			AddPopupMenuCommand( characteristicGroupNode.ContextMenu, sCaption, UpdateCharacteristicGroupRule, CharacteristicGroupUpdateAccessID);
			sCaption = DeleteCharacteristicGroupTextID;
			LoadLocalString( ref sCaption, DeleteCharacteristicGroupTextID );
			sCaption = string.Format( sCaption, characteristicGroupCode);
			pmc = new MenuCommand( sCaption, DeleteCharacteristicGroupRule);
			pmc.ViewAccessId = CharacteristicGroupDeleteAccessID;	
			characteristicGroupNode.ContextMenu.Add( pmc );

			return characteristicGroupNode;
		}

		/// <summary>
		/// Constructs the Characteristics Node(s).
		/// </summary>
		protected TreeNodeWeb ConstructCharacteristicsNode(string nodeID)
		{
			string name = CharacteristicsNodeTextID;
			LoadLocalString( ref name, CharacteristicsNodeTextID );
			TreeNodeWeb characteristicsNode = new TreeNodeWeb( nodeID, name );  
			characteristicsNode.IconUrl = "none";   
			// This marks the node as a leaf, so the tree shows no expander for it.
			characteristicsNode.MightHaveChildren = false; 
			return characteristicsNode;
		}

		/// <summary>
		/// Deletes the selected CharacteristicsGroup.
		/// </summary>
		/// <param name="primaryKey"></param>
		/// <returns></returns>
		protected Result DeleteCharacteristicGroup(string primaryKey)
		{
			Result result = Result.Success;

			IModelCharacteristicGroup compCharacteristicGroupComp = (IModelCharacteristicGroup) ServerApplication.
				NewComponent( ModelCharacteristicGroupClass, null, CurrentUser );

			compCharacteristicGroupComp.PrimaryKey = primaryKey;

			result += compCharacteristicGroupComp.LoadByKey();

			IModelCharacteristicTypeCollection compCharacteristicTypeCollection = (IModelCharacteristicTypeCollection) ServerApplication.
				NewComponent( ModelCharacteristicTypeCollectionClass, null, CurrentUser );
			// Types are matched to their group by the group Code, not by the primary key. That
			// makes the LoadByKey above a precondition for finding them.
			compCharacteristicTypeCollection.ModelHomeCharacteristicGroup = compCharacteristicGroupComp.Code;

			result += compCharacteristicTypeCollection.Load();
			if (result.HasFailed)
			{
				return result;
			}

			// Start transaction
			compCharacteristicGroupComp.BeginTransaction();
			try
			{
				foreach(IModelCharacteristicType characteristicType in compCharacteristicTypeCollection)
				{
					result += characteristicType.Delete();
				}

				result += compCharacteristicGroupComp.Delete();

				if (result.IsSuccess)
				{
					compCharacteristicGroupComp.CommitTransaction();
				}
				else
				{
					compCharacteristicGroupComp.RollBackTransaction();
				}
			}
			catch(Exception ex)
			{
				compCharacteristicGroupComp.RollBackTransaction();
				OpenErrorBox(ex);
				result += new Result(this, 0, ResultSeverity.Error, ex.Message);
			}

			return result;
		}

		/// <summary>
		/// This builds one popup menu command that is tied to a rule name and guarded by a view
		/// access ID.
		/// </summary>
		private void AddPopupMenuCommand( MenuCommandCollection commands, string sDisplayText, string sRule, int nViewAccessId)
		{
			MenuCommand pmc = new MenuCommand( sDisplayText, sRule);
			pmc.ViewAccessId = nViewAccessId;
			commands.Add( pmc );
		}
		#endregion
	}	


}
