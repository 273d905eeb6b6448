/*
 * A test browser that drives the program over HTTP by scraping and reposting HTML with regular
 * expressions. The constructor fetches the start page, and every Press posts the page's first
 * form, then replaces Url and Html with the response, so Nodes, Cells, Heading and NodeId always
 * read the latest page. Press and the node helpers return the same instance so that steps chain.
 * Each instance has its own cookie container, so two browsers against one server are separate
 * sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Welririx.CDR.Tests
{
	/// <summary>
	/// A browser session: follows redirects, keeps the session cookie, and posts the page's form
	/// (hidden fields, enabled text boxes, checked boxes, text areas) with the pressed button.
	/// </summary>
	public sealed class Browser
	{
		public const string StartPath = "/Applet.axd?Moniker=Welririx.CDR.Project.CharacteristicsManagerApplet";
		public const string Tree = "CharacteristicsTree";
		public const string Grid = "CharacteristicView_Content$ModelCharacteristicsGrid";
		private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

		public Browser(Server server)
		{
			Load(client.GetAsync(server.BaseUrl + StartPath).Result);
		}

		public Uri Url { get; private set; }
		public string Html { get; private set; }

		private void Load(HttpResponseMessage response)
		{
			response.EnsureSuccessStatusCode();
			// The handler follows redirects, so this is the address of the page actually shown,
			// and Press resolves the form's relative action against it.
			Url = response.RequestMessage.RequestUri;
			Html = response.Content.ReadAsStringAsync().Result;
		}

		private static string Attribute(string tag, string name)
		{
			// Only attributes written as name="value" after whitespace are found; anything else
			// gives null.
			Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
			return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
		}

		private static bool Given(string[] fields, string name)
		{
			// Only even positions are names: for {"TitleEditBox", "Roof", "ShowBaseCheckBox",
			// "on"} the names are TitleEditBox and ShowBaseCheckBox, never "Roof".
			return Enumerable.Range(0, fields.Length / 2).Any(i => fields[2 * i] == name);
		}

		/// <summary>
		/// Posts the form with the button name=value pressed; fields are name, value pairs that
		/// the user typed or checked.
		/// </summary>
		public Browser Press(string name, string value, params string[] fields)
		{
			List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
			foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
			{
				string type = Attribute(input.Value, "type"), field = Attribute(input.Value, "name");
				// Posts what a browser would: hidden fields always, text boxes unless disabled,
				// and check boxes only when checked. Buttons are left out, so only the pressed one
				// is posted.
				bool posted = type == "hidden" || (type == "text" && Attribute(input.Value, "disabled") == null)
					|| (type == "checkbox" && Attribute(input.Value, "checked") != null);
				// A field the caller gives is skipped here, so the caller's value replaces the
				// page's value instead of being posted twice.
				if (posted && !Given(fields, field))
				{
					form.Add(new KeyValuePair<string, string>(field, Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "")));
				}
			}
			// Only text areas with no markup inside are matched, and one leading line break is
			// dropped, as HTML does.
			foreach (Match area in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>\r?\n?([^<]*)</textarea>"))
			{
				if (!Given(fields, area.Groups[1].Value))
				{
					form.Add(new KeyValuePair<string, string>(area.Groups[1].Value, WebUtility.HtmlDecode(area.Groups[2].Value)));
				}
			}
			// The fields come in pairs; with an odd count, fields[i + 1] runs past the end and
			// throws.
			for (int i = 0; i < fields.Length; i += 2)
			{
				form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			}
			form.Add(new KeyValuePair<string, string>(name, value));
			string action = Attribute(Regex.Match(Html, "<form[^>]*>").Value, "action");
			Load(client.PostAsync(new Uri(Url, action), new FormUrlEncodedContent(form)).Result);
			return this;
		}

		/// <summary>
		/// The texts of the tree's select buttons, in page order.
		/// </summary>
		public string[] Nodes
		{
			get { return Regex.Matches(Html, "value=\"select:[^\"]*\">([^<]*)<").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray(); }
		}

		public string NodeId(string text)
		{
			// The page holds HTML-encoded text, so the text is encoded before matching. With no
			// match the result is an empty string.
			return Regex.Match(Html, "value=\"select:([^\"]*)\">" + Regex.Escape(WebUtility.HtmlEncode(text)) + "<").Groups[1].Value;
		}

		public Browser PressNode(string text, string action)
		{
			// The tree button's value is the action, a colon and the node id, for example
			// "expand:" followed by the id.
			return Press(Tree, action + ":" + NodeId(text));
		}

		/// <summary>
		/// Presses the context-menu command with this caption.
		/// </summary>
		public Browser PressCommand(string caption)
		{
			// Takes the first button whose value is digits, a colon and more, followed by this
			// caption. If none matches, an empty value is posted.
			return Press(Tree, Regex.Match(Html, "value=\"(\\d+:[^\"]*)\">" + Regex.Escape(caption) + "<").Groups[1].Value);
		}

		public string[] Cells
		{
			// Only cells holding plain text are returned, in page order; a cell with markup inside
			// is skipped.
			get { return Regex.Matches(Html, "<td>([^<]*)</td>").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray(); }
		}

		public string Heading
		{
			// The first h1 on the page, or an empty string when there is none.
			get { return WebUtility.HtmlDecode(Regex.Match(Html, "<h1>([^<]*)</h1>").Groups[1].Value); }
		}
	}
}
