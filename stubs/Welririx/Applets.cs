// Stand-in for the Welririx framework (Welririx.UI.Web): applets kept alive in the session, their
// state bag, child applets, dialogs and swapped views, and the start handler. Not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.Globalization;
using Welririx.Logging;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	/// <summary>
	/// Names the component class, and its ID in CompList, that a page or user control binds to.
	/// </summary>
	public class BusObjPageItem
	{
		public BusObjPageItem(string page, string className, string id)
		{
			Page = page;
			ClassName = className;
			ID = id;
		}

		public string Page { get; private set; }
		public string ClassName { get; private set; }
		public string ID { get; private set; }
	}

	public class BusObjPageCollection : List<BusObjPageItem>
	{
	}

	public class ComponentList : Dictionary<string, object>
	{
		public object GetByID(string id)
		{
			object component;
			TryGetValue(id, out component);
			return component;
		}
	}

	/// <summary>
	/// A handle on an applet through which its public methods are called.
	/// </summary>
	public abstract class VisualDelegate
	{
		internal abstract Result Call(string method, params object[] args);
	}

	public abstract class VisualApplet : VisualDelegate
	{
		private const string AppletsSessionKey = "Welririx.Applets";
		private static int lastId;
		private readonly Dictionary<string, object> stateBag = new Dictionary<string, object>();
		private readonly Dictionary<string, VisualApplet> children = new Dictionary<string, VisualApplet>();
		private readonly ComponentList compList = new ComponentList();
		private Controls.Page page;
		private EventDelegate onClose;

		/// <summary>
		/// The state of this applet's controls as of their last postback, by decorated name.
		/// </summary>
		internal readonly Dictionary<string, object> ControlValues = new Dictionary<string, object>();
		internal VisualApplet Parent;
		internal string Id, ViewUrl, Title;
		internal int Width, Height;
		internal bool Loaded, Closed;

		public virtual Result InitView()
		{
			return Result.Success;
		}

		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			return Result.Success;
		}

		protected abstract string PageUrl { get; }

		/// <summary>
		/// The application root, where the applets' pages are.
		/// </summary>
		protected string PagePath { get { return "~"; } }

		protected ComponentList CompList { get { return compList; } }

		protected IPrincipal CurrentUser { get { return HttpContext.Current.User; } }

		/// <summary>
		/// The page that shows this applet: its own, or its parent's.
		/// </summary>
		public Controls.Page Page
		{
			get { return page ?? (Parent == null ? null : Parent.Page); }
			internal set { page = value; }
		}

		protected virtual string ControlDecorator { get { return ""; } }

		protected string GetDecoratedName(string id)
		{
			return ControlDecorator + id;
		}

		#region Overridables

		protected internal virtual Result InitialLoad()
		{
			return Result.Success;
		}

		/// <summary>
		/// Puts one new component per item of GetMainBusObjPageCollection into CompList.
		/// </summary>
		protected internal virtual Result SetDefaultValues()
		{
			BusObjPageCollection items;
			Result result = GetMainBusObjPageCollection(out items);
			foreach (BusObjPageItem item in items)
			{
				AddComponent(ServerApplication.NewComponent(item.ClassName, null, CurrentUser), item.ID);
			}
			return result;
		}

		protected internal virtual Result RetrieveStateSettings()
		{
			return Result.Success;
		}

		protected internal virtual void SaveStateSettings(bool final)
		{
		}

		protected internal virtual void CleanUpStateSettings()
		{
		}

		#endregion

		#region State bag, components and controls

		protected object GetStateValue(string id)
		{
			object value;
			stateBag.TryGetValue(id, out value);
			return value;
		}

		protected void SaveStateValue(string id, object value)
		{
			stateBag[id] = value;
		}

		protected void ClearStateValue(string id)
		{
			stateBag.Remove(id);
		}

		protected void AddComponent(object component, string id)
		{
			CompList[id] = component;
		}

		/// <summary>
		/// The component that the GetMainBusObjPageCollection item of this view file names.
		/// </summary>
		internal object MainComponent(string view)
		{
			BusObjPageCollection items;
			GetMainBusObjPageCollection(out items);
			BusObjPageItem item = items.Find(i => i.Page == Path.GetFileName(view));
			return item == null ? null : CompList.GetByID(item.ID);
		}

		/// <summary>
		/// The applet of the view (page or swapped user control) that holds the control.
		/// </summary>
		internal static VisualApplet Of(System.Web.UI.Control control)
		{
			for (System.Web.UI.Control parent = control.Parent; ; parent = parent.Parent)
			{
				UserControlContainer container = parent as UserControlContainer;
				if (container != null && container.ContentApplet != null)
				{
					return container.ContentApplet;
				}
				if (parent is Controls.Page)
				{
					return ((Controls.Page) parent).Applet;
				}
			}
		}

		protected internal object GetControlValue(string name)
		{
			object value;
			ControlValues.TryGetValue(name, out value);
			return value;
		}

		internal T State<T>(string name) where T : new()
		{
			object value = GetControlValue(name);
			if (value == null)
			{
				ControlValues[name] = value = new T();
			}
			return (T) value;
		}

		protected Result SetValidationMessage(string name, string message)
		{
			EditBox box = Page.FindControl(name) as EditBox;
			if (box != null)
			{
				box.ValidationMessage = message;
			}
			else
			{
				Page.Messages.Add(message);
			}
			return Result.Success;
		}

		protected void OpenErrorBox(Exception exception)
		{
			ErrorLog.Write(exception);
			Page.Messages.Add(exception.Message);
		}

		/// <summary>
		/// Replaces text with the applet's local string id; leaves it as it is when there is none.
		/// </summary>
		protected Result LoadLocalString(ref string text, string id)
		{
			text = LocalStrings.Get(GetType(), id) ?? text;
			return Result.Success;
		}

		#endregion

		#region Views and navigation

		protected Result SetViewPage(string url)
		{
			ViewUrl = url;
			if (Id == null)
			{
				Id = Interlocked.Increment(ref lastId).ToString();
				Applets[Id] = this;
			}
			return Result.Success;
		}

		private static Dictionary<string, VisualApplet> Applets
		{
			get
			{
				HttpSessionState session = HttpContext.Current.Session;
				Dictionary<string, VisualApplet> applets = (Dictionary<string, VisualApplet>) session[AppletsSessionKey];
				if (applets == null)
				{
					session[AppletsSessionKey] = applets = new Dictionary<string, VisualApplet>();
				}
				return applets;
			}
		}

		internal static VisualApplet Find(string id)
		{
			return Applets[id];
		}

		/// <summary>
		/// Sends the browser to the page that shows this applet.
		/// </summary>
		internal void Navigate()
		{
			if (ViewUrl == null)
			{
				Parent.Navigate();
				return;
			}
			HttpContext.Current.Response.Redirect(VirtualPathUtility.ToAbsolute(ViewUrl) + "?applet=" + Id, false);
		}

		#endregion

		#region Calls

		/// <summary>
		/// Creates an applet by moniker: SetDefaultValues, the InitView that fits the arguments,
		/// SaveStateSettings.
		/// </summary>
		internal static VisualApplet Create(string moniker, VisualApplet parent, EventDelegate onClose, object[] args, out Result result)
		{
			VisualApplet applet = (VisualApplet) Activator.CreateInstance(ServerApplication.FindClass(moniker));
			applet.Parent = parent;
			applet.onClose = onClose;
			result = applet.SetDefaultValues();
			result += applet.Invoke("InitView", args);
			applet.SaveStateSettings(false);
			return applet;
		}

		private Result Invoke(string method, object[] args)
		{
			MethodInfo target = GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length);
			return (Result) target.Invoke(this, args);
		}

		internal override Result Call(string method, params object[] args)
		{
			return Run(() => Invoke(method, args));
		}

		/// <summary>
		/// Every call after creation: RetrieveStateSettings, the call, SaveStateSettings.
		/// </summary>
		internal Result Run(Func<Result> call)
		{
			Result result = RetrieveStateSettings();
			if (result.IsSuccess)
			{
				result = call();
				if (!Closed)
				{
					SaveStateSettings(false);
				}
			}
			return result;
		}

		protected Result CallChildApplet(string moniker, EventDelegate onClose, params object[] args)
		{
			Result result;
			Create(moniker, this, onClose, args, out result);
			return result;
		}

		protected Result CallChildApplet(VisualDelegate child, string method, params object[] args)
		{
			return child.Call(method, args);
		}

		/// <param name="initViewArgs">the InitView arguments; null for none</param>
		/// <param name="context">not used by this stand-in</param>
		protected Result AddChildApplet(string moniker, EventDelegate onClose, object[] initViewArgs, object context)
		{
			Result result;
			children[moniker] = Create(moniker, this, onClose, initViewArgs ?? new object[0], out result);
			return result;
		}

		protected VisualDelegate FindChild(string moniker)
		{
			return children[moniker];
		}

		/// <summary>
		/// Ends this applet's dialog: its state is cleaned up, the parent's close handler gets args,
		/// and the browser goes back to the parent's page.
		/// </summary>
		protected internal Result CloseModalView(bool fire, params object[] args)
		{
			CleanUpStateSettings();
			Closed = true;
			Applets.Remove(Id);
			Result result = fire && onClose != null ? Parent.Run(() => onClose(args)) : Result.Success;
			Parent.Navigate();
			return result;
		}

		#endregion
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
		/// <summary>
		/// Sends the browser to the dialog's page, which shows the title in a box of that size.
		/// </summary>
		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			Title = title;
			Width = width;
			Height = height;
			Result result = SetViewPage(url);
			Navigate();
			return result;
		}
	}

	public abstract class ContainedVisualApplet : VisualApplet
	{
		private string containerId;

		/// <summary>
		/// The naming prefix of the controls of this applet's view inside its container.
		/// </summary>
		protected override string ControlDecorator { get { return containerId + UserControlContainer.ContentSuffix + "$"; } }

		/// <summary>
		/// Shows the user control at url, bound to this applet, in the parent page's container.
		/// </summary>
		protected Result SwapView(string containerId, string url)
		{
			this.containerId = containerId;
			ControlValues.Clear();
			return Page.AddCommand(new CmdSwapControlContent(containerId, url) { Applet = this });
		}
	}

	/// <summary>
	/// Applet.axd?Moniker=...: creates the applet named by the moniker and opens its page.
	/// </summary>
	public class AppletHandler : IHttpHandler, IRequiresSessionState
	{
		public bool IsReusable { get { return true; } }

		public void ProcessRequest(HttpContext context)
		{
			Result result;
			VisualApplet applet = VisualApplet.Create(context.Request.QueryString["Moniker"], null, null, new object[0], out result);
			if (result.HasFailed)
			{
				context.Response.Write(HttpUtility.HtmlEncode(result.Message));
				return;
			}
			applet.Navigate();
		}
	}
}
