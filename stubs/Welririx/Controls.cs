// Stand-in for the Welririx framework (Welririx.UI.Web.Controls): the page that binds itself to
// its applet, data-linked controls, the navigation bar, the user control container and the
// grid, on System.Web's controls. Not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// A page bound to the session's applet named by its "applet" query value.
	/// </summary>
	public class Page : System.Web.UI.Page
	{
		private VisualApplet applet;
		internal readonly List<string> Messages = new List<string>();

		public string HeaderTitle { get; set; }

		internal VisualApplet Applet
		{
			get
			{
				if (applet == null)
				{
					applet = VisualApplet.Find(Request.QueryString["applet"]);
					applet.Page = this;
				}
				return applet;
			}
		}

		public Result AddCommand(Command command)
		{
			return command.Execute(this);
		}

		internal void Show(Result result)
		{
			if (result.HasFailed)
			{
				Messages.Add(result.Message);
			}
		}

		internal static IEnumerable<Control> Descendants(Control control)
		{
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (Control descendant in Descendants(child))
				{
					yield return descendant;
				}
			}
		}

		/// <summary>
		/// Runs InitialLoad on the first load, then links the controls with a DataField to the
		/// page's component: shown on a first load, taken back (unless disabled) on a postback.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!Applet.Loaded)
			{
				Applet.Loaded = true;
				Show(Applet.Run(Applet.InitialLoad));
			}
			object component = Applet.MainComponent(AppRelativeVirtualPath);
			foreach (IDataLinked control in component == null ? new IDataLinked[0] : Descendants(this).OfType<IDataLinked>())
			{
				PropertyInfo property = component.GetType().GetProperty(control.DataField);
				if (!IsPostBack)
				{
					control.Value = DataLink.Format(property.GetValue(component, null));
				}
				else if (control.Enabled)
				{
					property.SetValue(component, DataLink.Parse(control.Value, property.PropertyType), null);
				}
			}
		}

		/// <summary>
		/// Shows the header title (or the dialog's title and box) and the messages, unless the
		/// browser is being sent elsewhere.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (Response.IsRequestBeingRedirected)
			{
				return;
			}
			Title = HeaderTitle ?? Applet.Title;
			string top = "<h1>" + HttpUtility.HtmlEncode(Title) + "</h1>";
			foreach (string message in Messages)
			{
				top += "<p class=\"message\">" + HttpUtility.HtmlEncode(message) + "</p>";
			}
			Form.Controls.AddAt(0, new LiteralControl(top));
			if (Applet.Width > 0)
			{
				Form.Style["width"] = Applet.Width + "px";
				Form.Style["min-height"] = Applet.Height + "px";
			}
			base.Render(writer);
		}
	}

	internal interface IDataLinked
	{
		string DataField { get; }
		string Value { get; set; }
		bool Enabled { get; }
	}

	internal static class DataLink
	{
		internal static string Format(object value)
		{
			return value is DateTime ? ((DateTime) value).ToString("yyyy-MM-dd") : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Empty text leaves a value that is not a string unset.
		/// </summary>
		internal static object Parse(string text, Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			return text == "" && target != typeof(string) ? null : Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A label and a text box.
	/// </summary>
	public class EditBox : TextBox, IDataLinked
	{
		internal string ValidationMessage;

		public string LabelText
		{
			get { return (string) ViewState["LabelText"]; }
			set { ViewState["LabelText"] = value; }
		}

		public string DataField { get; set; }

		string IDataLinked.Value
		{
			get { return Text; }
			set { Text = value; }
		}

		public override void Focus()
		{
			Attributes["autofocus"] = "autofocus";
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div><label for=\"" + ClientID + "\">" + HttpUtility.HtmlEncode(LabelText) + "</label> ");
			base.Render(writer);
			if (ValidationMessage != null)
			{
				writer.Write(" <span class=\"validation\">" + HttpUtility.HtmlEncode(ValidationMessage) + "</span>");
			}
			writer.Write("</div>");
		}
	}

	public class CheckBox : System.Web.UI.WebControls.CheckBox, IDataLinked
	{
		public string DataField { get; set; }

		string IDataLinked.Value
		{
			get { return DataLink.Format(Checked); }
			set { Checked = value == DataLink.Format(true); }
		}
	}

	/// <summary>
	/// Multi-line text.
	/// </summary>
	public class HTMLComments : TextBox, IDataLinked
	{
		public HTMLComments()
		{
			TextMode = TextBoxMode.MultiLine;
		}

		/// <summary>
		/// Unindented, so that the writer's indentation does not become part of the text.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			int indent = writer.Indent;
			writer.Indent = 0;
			base.Render(writer);
			writer.Indent = indent;
		}

		public string DataField { get; set; }

		string IDataLinked.Value
		{
			get { return Text; }
			set { Text = value; }
		}
	}

	public class Label : System.Web.UI.WebControls.Label
	{
	}

	public class Button : System.Web.UI.WebControls.Button
	{
	}

	public class GroupBox : Panel
	{
	}

	public class Splitter : Panel
	{
	}

	/// <summary>
	/// A control whose submit buttons post its UniqueID with an action, and which hands the
	/// action to its applet after the page has loaded.
	/// </summary>
	public abstract class ActionControl : WebControl, IPostBackDataHandler
	{
		private string action;
		private NameValueCollection form;

		internal VisualApplet Owner { get { return VisualApplet.Of(this); } }

		internal abstract Result Act(string action, NameValueCollection form);

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			action = postCollection[postDataKey];
			form = postCollection;
			return true;
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			((Page) Page).Show(Act(action, form));
		}

		protected string Button(string action, string text)
		{
			return "<button type=\"submit\" name=\"" + UniqueID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(action) + "\">"
				+ HttpUtility.HtmlEncode(text) + "</button>";
		}
	}

	/// <summary>
	/// Save calls the rule that the view names; Cancel ends the dialog with no arguments.
	/// </summary>
	public class NavigationBar : ActionControl
	{
		public string SaveRule { get; set; }

		internal override Result Act(string action, NameValueCollection form)
		{
			return action == "save" ? Owner.Call(SaveRule) : Owner.CloseModalView(true);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"navigationbar\">" + Button("save", "Save") + " " + Button("cancel", "Cancel") + "</div>");
		}
	}

	/// <summary>
	/// Shows the user control that the last CmdSwapControlContent for its ID names, bound to
	/// that command's applet, whose InitialLoad runs when the control is first shown.
	/// </summary>
	public class UserControlContainer : Control
	{
		internal const string ContentSuffix = "_Content";
		private CmdSwapControlContent shown;

		internal VisualApplet ContentApplet { get { return shown == null ? null : shown.Applet; } }

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Sync();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Sync();
		}

		private void Sync()
		{
			CmdSwapControlContent content = VisualApplet.Of(this).GetControlValue(ID) as CmdSwapControlContent;
			if (content == shown)
			{
				return;
			}
			shown = content;
			Controls.Clear();
			if (content != null && content.Url != "")
			{
				Control view = Page.LoadControl(content.Url);
				view.ID = ID + ContentSuffix;
				Controls.Add(view);
				if (!content.Loaded)
				{
					content.Loaded = true;
					((Page) Page).Show(content.Applet.Run(content.Applet.InitialLoad));
				}
			}
		}
	}

	public class GridColumn : Control
	{
		public string DataField { get; set; }
		public string HeaderText { get; set; }
	}

	/// <summary>
	/// The grid's rows as last bound, the keys of the rows checked at the last postback, and
	/// whether the grid rebinds.
	/// </summary>
	public class GridState
	{
		private ArrayList deletedKeys = new ArrayList();
		internal ArrayList Keys;
		internal List<string[]> Rows;
		internal bool Stale;

		public ArrayList DeletedKeys { get { return deletedKeys; } internal set { deletedKeys = value; } }

		public void Refresh(bool refresh)
		{
			Stale = refresh;
		}
	}

	/// <summary>
	/// A table of the view's collection component: a checkbox per row, the columns' fields, an
	/// Edit button per row and New and Delete buttons, each calling the rule that the view names.
	/// </summary>
	[ParseChildren(false)]
	public class Grid : ActionControl
	{
		public string NewRule { get; set; }
		public string DeleteRule { get; set; }
		public string EditRule { get; set; }

		private GridState State { get { return Owner.State<GridState>(UniqueID); } }

		internal override Result Act(string action, NameValueCollection form)
		{
			GridState state = State;
			state.DeletedKeys = new ArrayList((form.GetValues(UniqueID + "$row") ?? new string[0]).Select(row => state.Keys[int.Parse(row)]).ToArray());
			if (action == "new")
			{
				return Owner.Call(NewRule);
			}
			if (action == "delete")
			{
				return Owner.Call(DeleteRule);
			}
			return Owner.Call(EditRule, state.Keys[int.Parse(action)]);
		}

		private void Bind(GridState state, GridColumn[] columns)
		{
			state.Keys = new ArrayList();
			state.Rows = new List<string[]>();
			IEnumerable items = Owner.MainComponent(TemplateControl.AppRelativeVirtualPath) as IEnumerable;
			foreach (object item in items ?? new object[0])
			{
				state.Keys.Add(((IBusinessComponent) item).PrimaryKey);
				state.Rows.Add(columns.Select(column => DataLink.Format(item.GetType().GetProperty(column.DataField).GetValue(item, null))).ToArray());
			}
			state.Stale = false;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			GridState state = State;
			GridColumn[] columns = Controls.OfType<GridColumn>().ToArray();
			if (state.Keys == null || state.Stale)
			{
				Bind(state, columns);
			}
			writer.Write("<table class=\"grid\" id=\"" + ClientID + "\"><tr><th></th>");
			foreach (GridColumn column in columns)
			{
				writer.Write("<th>" + HttpUtility.HtmlEncode(column.HeaderText) + "</th>");
			}
			writer.Write("<th></th></tr>");
			for (int row = 0; row < state.Rows.Count; row++)
			{
				writer.Write("<tr><td><input type=\"checkbox\" name=\"" + UniqueID + "$row\" value=\"" + row + "\"/></td>");
				foreach (string cell in state.Rows[row])
				{
					writer.Write("<td>" + HttpUtility.HtmlEncode(cell) + "</td>");
				}
				writer.Write("<td>" + Button(row.ToString(), "Edit") + "</td></tr>");
			}
			writer.Write("</table>" + Button("new", "New") + " " + Button("delete", "Delete"));
		}
	}
}
