// Stand-in for the Welririx framework (Welririx.UI.Web.Controls): the tree, its nodes and menus,
// and the page commands. The tree's nodes live in its applet's control state, so they outlive
// the request. Not the maker's code.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public class MenuCommand
	{
		public MenuCommand(string text, string rule)
		{
			Text = text;
			Rule = rule;
		}

		public string Text { get; private set; }
		public string Rule { get; private set; }
		public int ViewAccessId { get; set; }
	}

	public class MenuCommandCollection : List<MenuCommand>
	{
	}

	public class TreeNodeWeb
	{
		private readonly MenuCommandCollection contextMenu = new MenuCommandCollection();
		private readonly List<TreeNodeWeb> children = new List<TreeNodeWeb>();

		/// <summary>
		/// Set when the node's children are complete: it shows no expand button then.
		/// </summary>
		internal bool NoMoreChildren;

		public TreeNodeWeb(string id, string text)
		{
			Id = id;
			Text = text;
			MightHaveChildren = true;
		}

		public string Id { get; private set; }
		public string Text { get; private set; }
		public string IconUrl { get; set; }
		public bool IsSortedByText { get; set; }
		public bool MightHaveChildren { get; set; }
		public MenuCommandCollection ContextMenu { get { return contextMenu; } }
		public List<TreeNodeWeb> Children { get { return children; } }
	}

	public class TreeSelectionState
	{
		internal readonly List<TreeNodeWeb> Roots = new List<TreeNodeWeb>();
		internal string SelectedNodeId;

		/// <summary>
		/// The node whose button was pressed last.
		/// </summary>
		public string ActionNodeId { get; internal set; }

		/// <summary>
		/// The list of nodes that holds the node with this id, or null.
		/// </summary>
		internal List<TreeNodeWeb> ListOf(string id, List<TreeNodeWeb> nodes = null)
		{
			foreach (TreeNodeWeb node in nodes ?? Roots)
			{
				List<TreeNodeWeb> list = node.Id == id ? nodes ?? Roots : ListOf(id, node.Children);
				if (list != null)
				{
					return list;
				}
			}
			return null;
		}

		internal TreeNodeWeb Find(string id)
		{
			List<TreeNodeWeb> list = ListOf(id);
			return list == null ? null : list.Find(node => node.Id == id);
		}
	}

	/// <summary>
	/// Each node shows an expand button while it may have children not yet loaded, its text as a
	/// select button and a button per context-menu command.
	/// </summary>
	public class Tree : ActionControl
	{
		public string ExpandRule { get; set; }
		public string SelectRule { get; set; }

		private TreeSelectionState State { get { return Owner.State<TreeSelectionState>(UniqueID); } }

		internal override Result Act(string action, NameValueCollection form)
		{
			string[] parts = action.Split(new char[] { ':' }, 2);
			TreeSelectionState state = State;
			state.ActionNodeId = parts[1];
			if (parts[0] == "expand")
			{
				return Owner.Call(ExpandRule);
			}
			if (parts[0] == "select")
			{
				state.SelectedNodeId = parts[1];
				return Owner.Call(SelectRule);
			}
			return Owner.Call(state.Find(parts[1]).ContextMenu[int.Parse(parts[0])].Rule);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			TreeSelectionState state = State;
			writer.Write("<ul class=\"tree\" id=\"" + ClientID + "\">");
			foreach (TreeNodeWeb node in state.Roots)
			{
				Render(writer, node, state.SelectedNodeId);
			}
			writer.Write("</ul>");
		}

		private void Render(HtmlTextWriter writer, TreeNodeWeb node, string selectedNodeId)
		{
			writer.Write("<li class=\"" + HttpUtility.HtmlAttributeEncode(node.IconUrl) + "\">");
			if (node.MightHaveChildren && !node.NoMoreChildren)
			{
				writer.Write(Button("expand:" + node.Id, "+") + " ");
			}
			string text = Button("select:" + node.Id, node.Text);
			writer.Write(node.Id == selectedNodeId ? "<b>" + text + "</b>" : text);
			for (int i = 0; i < node.ContextMenu.Count; i++)
			{
				writer.Write(" " + Button(i + ":" + node.Id, node.ContextMenu[i].Text));
			}
			if (node.Children.Count > 0)
			{
				writer.Write("<ul>");
				node.Children.ForEach(child => Render(writer, child, selectedNodeId));
				writer.Write("</ul>");
			}
			writer.Write("</li>");
		}
	}

	/// <summary>
	/// A change to the page's controls, made when it is added: tree commands change the tree's
	/// nodes in the page applet's control state.
	/// </summary>
	public abstract class Command
	{
		internal abstract Result Execute(Page page);
	}

	public abstract class TreeCommand : Command
	{
		private readonly string treeId;
		protected readonly string NodeId;

		protected TreeCommand(string treeId, string nodeId)
		{
			this.treeId = treeId;
			NodeId = nodeId;
		}

		internal override Result Execute(Page page)
		{
			Execute(page.Applet.State<TreeSelectionState>(treeId));
			return Result.Success;
		}

		internal abstract void Execute(TreeSelectionState tree);
	}

	public class CmdAddRootTreeNode : TreeCommand
	{
		private readonly TreeNodeWeb node;

		public CmdAddRootTreeNode(string treeId, TreeNodeWeb node) : base(treeId, node.Id)
		{
			this.node = node;
		}

		internal override void Execute(TreeSelectionState tree)
		{
			tree.Roots.Add(node);
		}
	}

	/// <summary>
	/// Drops the node's children.
	/// </summary>
	public class CmdResetNode : TreeCommand
	{
		public CmdResetNode(string treeId, string nodeId) : base(treeId, nodeId)
		{
		}

		internal override void Execute(TreeSelectionState tree)
		{
			TreeNodeWeb node = tree.Find(NodeId);
			node.Children.Clear();
			node.NoMoreChildren = false;
		}
	}

	/// <summary>
	/// Marks the node's children complete.
	/// </summary>
	public class CmdNoMoreTreeNodes : TreeCommand
	{
		public CmdNoMoreTreeNodes(string treeId, string nodeId) : base(treeId, nodeId)
		{
		}

		internal override void Execute(TreeSelectionState tree)
		{
			tree.Find(NodeId).NoMoreChildren = true;
		}
	}

	public class CmdTreeReplaceNode : TreeCommand
	{
		private readonly TreeNodeWeb node;

		public CmdTreeReplaceNode(string treeId, string nodeId, TreeNodeWeb node) : base(treeId, nodeId)
		{
			this.node = node;
		}

		internal override void Execute(TreeSelectionState tree)
		{
			List<TreeNodeWeb> list = tree.ListOf(NodeId);
			list[list.FindIndex(old => old.Id == NodeId)] = node;
		}
	}

	/// <summary>
	/// Adds a child: in text order under a parent that is sorted by text, else last.
	/// </summary>
	public class CmdAddTreeNode : TreeCommand
	{
		private readonly TreeNodeWeb node;

		public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node) : base(treeId, parentNodeId)
		{
			this.node = node;
		}

		internal override void Execute(TreeSelectionState tree)
		{
			TreeNodeWeb parent = tree.Find(NodeId);
			int at = parent.IsSortedByText ? parent.Children.FindIndex(child => string.CompareOrdinal(child.Text, node.Text) > 0) : -1;
			parent.Children.Insert(at < 0 ? parent.Children.Count : at, node);
		}
	}

	public class CmdTreeDeleteNode : TreeCommand
	{
		public CmdTreeDeleteNode(string treeId, string nodeId) : base(treeId, nodeId)
		{
		}

		internal override void Execute(TreeSelectionState tree)
		{
			tree.ListOf(NodeId).RemoveAll(node => node.Id == NodeId);
		}
	}

	/// <summary>
	/// Selects the node with this id; an unknown id selects nothing.
	/// </summary>
	public class CmdTreeSelectNode : TreeCommand
	{
		public CmdTreeSelectNode(string treeId, string nodeId) : base(treeId, nodeId)
		{
		}

		internal override void Execute(TreeSelectionState tree)
		{
			tree.SelectedNodeId = NodeId;
		}
	}

	/// <summary>
	/// Shows the user control at url in the container with this ID; an empty url empties it.
	/// </summary>
	public class CmdSwapControlContent : Command
	{
		internal readonly string ContainerId, Url;
		internal VisualApplet Applet;
		internal bool Loaded;

		public CmdSwapControlContent(string containerId, string url)
		{
			ContainerId = containerId;
			Url = url;
		}

		internal override Result Execute(Page page)
		{
			page.Applet.ControlValues[ContainerId] = this;
			return Result.Success;
		}
	}

	public class CmdSetFocus : Command
	{
		private readonly string name;

		public CmdSetFocus(string name)
		{
			this.name = name;
		}

		internal override Result Execute(Page page)
		{
			page.FindControl(name).Focus();
			return Result.Success;
		}
	}
}
