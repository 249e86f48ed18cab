using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using manager = System.Windows.Forms.Application;
using System.Net;
using System.Net.Http;
using System.Xml;
using System.Threading;
using BriveVik.Common.Logging;
using BriveVik.Services.WinForms.UpdateClient;
using BriveVik.Theming;
using BriveVik.Drawing.Winforms;
using BriveVik.Services.Api;
using System.Threading.Tasks;
using System.Xml.XPath;
using System.Globalization;
using BriveVik.Common.Web;
using BriveVik.Services.Api.Update;
using BriveVik.Common;
using UpdateClient = BriveVik.Services.WinForms.UpdateClient;

namespace BriveVik.Easymap.App.Feed
{
	internal sealed class FeedHelper
	{
		/// <summary>
		/// Single shared instance; the feed tool strip item reads its flags and subscribes to
		/// FeedChanged through it.
		/// </summary>
		public static FeedHelper Current { get; } = new FeedHelper();

		public event EventHandler<FeedChangedArgs> FeedChanged;

		internal string FeedFilename
		{
			// Example: with a German UI culture this gives "feed-de.html", so each UI language
			// writes its own page.
			get { return "feed-" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".html"; }
		}

		private string FeedCategory
		{
			// Used as an exact category match in the RSS XPath, for example "EasyMap-en".
			get { return "EasyMap-" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
		}

		private static string UpdateHelperPath
		{
			get { return Path.Combine(manager.StartupPath, "BriveVik.UpdateHelper.exe"); }
		}

		public bool AutoShowFeed { get; set; } = true;

		/// <summary>
		/// Set at the start of every run, so later calls without force return at once even if the
		/// first run failed.
		/// </summary>
		private bool _feedUpdated = false;
		/// <summary>
		/// Ensures the update helper is started at most once per process through this instance.
		/// </summary>
		private bool _InstallUpdateHandled = false;

		private UpdateResult UpdateInfo { get; set; }

		public bool FeedModified { get; set; } = false;
		public bool ShowFeed { get; set; } = false;

		/// <summary>
		/// The two *Changed flags are true only when availability is new compared with the
		/// persisted last-check values; together with IsFeedChanged they decide whether ShowFeed is
		/// set.
		/// </summary>
		private bool IsNewBuildAvailableChanged { get; set; }
		public bool IsNewBuildAvailable { get; private set; }

		private bool IsNewMajorVersionAvailableChanged { get; set; }
		public bool IsNewMajorVersionAvailable { get; private set; }

		private bool IsFeedChanged { get; set; }

		public void StartUpdate(bool force = false)
		{
			if (!GlobalConfig.UserInteractive) { return; }

			// The work runs on a pool thread, so FeedChanged is raised off the UI thread.
			// UpdateFeed catches its own exceptions.
			ThreadPool.QueueUserWorkItem(async o =>
			{
				await UpdateFeed(force);
			});
		}

		/// <summary>
		/// Colors are read from the current scheme on first use only; later scheme changes do not
		/// affect them.
		/// </summary>
		private readonly Lazy<string> ColorAccent = new Lazy<string>(() => System.Drawing.ColorTranslator.ToHtml(GlobalColorScheme.Current.AccentTitle.Default.Foreground));
		private readonly Lazy<string> ColorDate = new Lazy<string>(() => System.Drawing.ColorTranslator.ToHtml(GlobalColorScheme.Current.Control.Default.Foreground.Extremize()));

		/// <summary>
		/// The executable's file version, compared with the server's CurrentVersion to detect a
		/// newer build.
		/// </summary>
		private Lazy<Version> ProgramVersion = new Lazy<Version>(() => new Version(FileVersionInfo.GetVersionInfo(LogFileTraceListener.ExecutablePath).FileVersion));

		private async Task UpdateFeed(bool force = false)
		{
			if (!force && _feedUpdated) { return; }
			_feedUpdated = true;

			if (!GlobalConfig.UserInteractive) { return; }

			Trace.TraceInformation("UpdateFeed: start");

			try
			{
				// Informationen abrufen
				try { UpdateInfo = await CheckUpdates(); }
				catch (Exception ex) { UpdateInfo = null; TraceHelper.TraceAndReportError(ex, true, true); }

				//HTML zusammenbauen
				StringBuilder body = new StringBuilder();

				// Must follow CheckUpdates because it reads UpdateInfo. Update entries come before
				// the feed items in the page.
				BuildUpdateInfo(body);

				// If the feed cannot be loaded, an error paragraph replaces the items, so the page
				// is still written.
				try { await LoadRssFeed(body); }
				catch (Exception ex)
				{
					TraceHelper.TraceAndReportError(ex, true, true);
					body.AppendLine("<p style='font-size:12px;font-family:Segoe UI;'>" + MainForm_Resources.RssFeedLoadingError + "</p>");
				}

				WriteFeed(body);

				if (force)
				{
					ShowFeed = true;
				}

				// All three flags are computed during this run, by InitializeUpdateInfo and
				// LoadRssFeed.
				if (IsNewBuildAvailableChanged || IsNewMajorVersionAvailableChanged || IsFeedChanged)
				{
					ShowFeed = true;
				}

				// Raised on the worker thread. Force tells subscribers to show the feed even when
				// automatic display is off.
				FeedChanged?.Invoke(this, new FeedChangedArgs { Force = force });

				Trace.TraceInformation("UpdateFeed: completed");
			}
			catch (Exception ex) { TraceHelper.TraceAndReportError(ex, true, true); }
		}

		private async Task<UpdateResult> CheckUpdates()
		{
			// Returning null makes InitializeUpdateInfo treat both new-build and new-major-version
			// as unavailable.
			if (UpdateClient.ProductVersionSettings.AdminDisabled || UpdateClient.ProductVersionSettings.Frequency == UpdateFrequency.Off) { return null; }
			
			Version programVersion = new Version(Application.ProductVersion);
			UpdateRequest updateRequest = new UpdateRequest
			{
				ProductName = "EM",
				ProductVersion = programVersion.ToString(),
				FileVersion = ProgramVersion.Value.ToString(),
				Locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
			};

			// On a 64-bit process the product name sent becomes "EM-x64".
			if (Environment.Is64BitProcess) { updateRequest.ProductName += "-x64"; }

			BriveVik.Services.Api.Update.UpdateClient updateClient = new BriveVik.Services.Api.Update.UpdateClient();
			UpdateResult updateResult = await updateClient.CheckUpdatesAsync(updateRequest);

			return updateResult;
		}

		private async Task LoadRssFeed(StringBuilder body)
		{
			// UseDefaultCredentials is turned off so the feed request carries no Windows
			// credentials.
			HttpClientHandler cacheControlBypass = RequestHelper.InitializeDefaultHttpClient();
			cacheControlBypass.UseDefaultCredentials = false;

			using (HttpClient httpClient = RequestHelper.CreateDefaultHttpClient(cacheControlBypass))
			using (Stream stream = await httpClient.GetStreamAsync(Properties.Settings1.Default.FeedUrl))
			{
				XmlDocument xmlSearchResult = new XmlDocument();
				// Without a resolver, DTDs and external entities in the downloaded XML are not
				// fetched.
				xmlSearchResult.XmlResolver = null;
				xmlSearchResult.Load(stream);

				DateTime? newest = null;

				XPathNavigator navigator = xmlSearchResult.CreateNavigator();
				// Selects items that carry the current language's category and have no "Test"
				// category.
				XPathNodeIterator nodeIterator = navigator.Select("/rss/channel/item[category[text()=\"" + FeedCategory + "\"] and not(category[text()=\"Test\"])]");

				while (nodeIterator.MoveNext())
				{
					string title = null;
					string link = null;
					string description = null;

					string date = null;
					DateTime? d = null;

					// Each child lookup is followed by MoveToParent, so the next lookup starts
					// again from the item node.
					if (nodeIterator.Current.MoveToChild("title", ""))
					{
						title = nodeIterator.Current.Value;
						nodeIterator.Current.MoveToParent();
					}

					if (nodeIterator.Current.MoveToChild("link", ""))
					{
						link = nodeIterator.Current.Value;
						nodeIterator.Current.MoveToParent();
					}

					if (nodeIterator.Current.MoveToChild("pubDate", ""))
					{
						date = nodeIterator.Current.Value;

						DateTime t;

						// newest takes the first parseable date in document order, not the largest
						// one. Items with unparseable dates still appear, without a date line.
						if (!string.IsNullOrEmpty(date) && DateTime.TryParse(date, out t))
						{
							d = t;

							if (!newest.HasValue) { newest = d; }
						}
						nodeIterator.Current.MoveToParent();
					}

					if (nodeIterator.Current.MoveToChild("description", ""))
					{
						description = nodeIterator.Current.Value;
						nodeIterator.Current.MoveToParent();
					}

					// Items without a title are skipped. Title and link are HTML-encoded, while
					// the description is inserted as HTML.
					if (!string.IsNullOrEmpty(title))
					{
						string t = WebUtility.HtmlEncode(title);

						if (!string.IsNullOrEmpty(link))
						{
							t = "<a href='" + WebUtility.HtmlEncode(link) + "'>" + t + "</a>";
						}

						// A description that does not start with "<p" (ignoring case) is wrapped
						// in a paragraph; a null description becomes an empty "<p></p>".
						if (description?.StartsWith("<p", StringComparison.InvariantCultureIgnoreCase) != true)
						{
							description = "<p>" + description + "</p>";
						}

						if (d!=null)
						{
							description = description + "<p style='color:" + ColorDate.Value + ";'>" + d.Value.ToString("D") + "</p>";
						}

						body.AppendLine("<li><h1 style='color:" + ColorAccent.Value + ";'>" + t + "</h1>" + description + "</li>");
					}
				}

				// Feedänderung?
				IsFeedChanged = false;
				// When no item has a parseable date, IsFeedChanged stays false. Otherwise a date
				// that differs from the stored LastFeedUpdate marks the feed as changed and is
				// stored for the next comparison.
				if (newest != null)
				{
					DateTime? lastFeed = UpdateClient.ProductVersionSettings.LastFeedUpdate;

					if (newest != lastFeed)
					{
						IsFeedChanged = true;
						FeedModified = true;

						UpdateClient.ProductVersionSettings.LastFeedUpdate = newest;
					}
				}
			}
		}

		/// <summary>
		/// Substitutes the collected HTML for "{body}" in the resource template and overwrites the
		/// per-language file as UTF-8. An empty body gets a "no entries" note first.
		/// </summary>
		private void WriteFeed(StringBuilder body)
		{
			if (body.Length == 0)
			{
				body.AppendLine("<p><i>" + MainForm_Resources.RssFeedNoEntries + "</i></p>");
			}

			string textSourceCode = MainForm_Resources.RssFeedTemplate.Replace("{body}", body.ToString());

			//write output file
			String destinationFile = Path.Combine(Application.LocalUserAppDataPath, FeedFilename);
			using (StreamWriter streamWriter = new StreamWriter(destinationFile, false, Encoding.UTF8))
			{
				streamWriter.Write(textSourceCode);
			}
		}

		/// <summary>
		/// Example: Frequency Week, last query 3 days ago, new build available and stored
		/// LastCheckNewBuildAvailable true, so checkValueNew stays false and no change is reported.
		/// After 8 days checkValueNew becomes true, the stored value is ignored, the change is
		/// reported and LastQuery is reset to now.
		/// </summary>
		private void InitializeUpdateInfo()
		{
			IsNewBuildAvailable = false;
			if (Version.TryParse(UpdateInfo?.CurrentVersion, out Version v))
			{
				// A missing or unparseable CurrentVersion leaves IsNewBuildAvailable false.
				IsNewBuildAvailable = v > ProgramVersion.Value;
			}
			IsNewMajorVersionAvailable = !string.IsNullOrWhiteSpace(UpdateInfo?.NextVersionUrl);

			bool checkNewBuildAvailable = UpdateClient.ProductVersionSettings.LastCheckNewBuildAvailable;
			bool checkNewMajorVersionAvailable = UpdateClient.ProductVersionSettings.LastCheckNewMajorVersionAvailable;

			DateTime lastQuery = UpdateClient.ProductVersionSettings.LastQuery;
			TimeSpan span = DateTime.Now - lastQuery;

			bool checkValueNew = false;

			// For Off, or any value not listed, checkValueNew stays false and only the stored
			// flags decide.
			switch (UpdateClient.ProductVersionSettings.Frequency)
			{
				case UpdateFrequency.Always: { checkValueNew = true; } break;
				case UpdateFrequency.Day: if (span >= TimeSpan.FromDays(1)) { checkValueNew = true; } break;
				case UpdateFrequency.Week: if (span >= TimeSpan.FromDays(7)) { checkValueNew = true; } break;
				case UpdateFrequency.Month: if (span >= TimeSpan.FromDays(30)) { checkValueNew = true; } break;
			}

			if (checkValueNew)
			{
				checkNewBuildAvailable = false;
				checkNewMajorVersionAvailable = false;
			}

			// Update-Information
			IsNewBuildAvailableChanged = IsNewBuildAvailable && !checkNewBuildAvailable;
			IsNewMajorVersionAvailableChanged = IsNewMajorVersionAvailable && !checkNewMajorVersionAvailable;

			// Stored flags always take the current values, but LastQuery moves only when a change
			// is reported, which restarts the waiting period.
			UpdateClient.ProductVersionSettings.LastCheckNewBuildAvailable = IsNewBuildAvailable;
			UpdateClient.ProductVersionSettings.LastCheckNewMajorVersionAvailable = IsNewMajorVersionAvailable;

			if (IsNewBuildAvailableChanged || IsNewMajorVersionAvailableChanged)
			{
				UpdateClient.ProductVersionSettings.LastQuery = DateTime.Now;
			}
		}

		/// <summary>
		/// Adds at most two entries, a new major version first and then a new build, and sets
		/// FeedModified for either.
		/// </summary>
		private void BuildUpdateInfo(StringBuilder body)
		{
			InitializeUpdateInfo();

			if (IsNewMajorVersionAvailable)
			{
				FeedModified = true;

				string date = "";
				if (UpdateInfo.VersionDate != null) { date = "<p style='color: " + ColorDate.Value + ";'>" + UpdateInfo.VersionDate.Value.ToString("D") + "</p>"; }

				string title = "<a href='" + WebUtility.HtmlEncode(UpdateInfo.NextVersionUrl) + "'>" + string.Format(Resources.NewMajorVersionTitle, WebUtility.HtmlEncode(UpdateInfo.NextVersionTitle)) + "</a>";
				string text = (Resources.NewMajorVersionDescription ?? "");
				// The description resource is inserted unencoded as HTML.
				body.AppendLine("<li><h1 style='color: " + ColorAccent.Value + ";'><span style='color: red;'>• </span>" + title + "</h1><p>" + text + "<p>" + date + "</li>");
			}

			if (IsNewBuildAvailable)
			{
				FeedModified = true;

				// Parse succeeds here because IsNewBuildAvailable is true only after TryParse
				// succeeded. Example: "7.3.1200.0" gives "7.3" in the product name and build 1200
				// in the title.
				Version v = Version.Parse(UpdateInfo.CurrentVersion);
				string productName = EMApplication.ProductName + " " + v.ToString(2);

				bool isAdmin = false;
				// isAdmin depends only on a file named user.mode being present next to the
				// executable.
				string userModeFile = Path.Combine(manager.StartupPath, "user.mode");

				if (File.Exists(userModeFile))
				{
					isAdmin = true;
				}

				string title = "";
				if (!string.IsNullOrWhiteSpace(UpdateInfo.DownloadUrl))
				{
					title = "<a href='" + WebUtility.HtmlEncode(UpdateInfo.DownloadUrl) + "'>" + string.Format(Resources.NewServicepackTitle, productName, v.Build) + "</a>";
				}
				else
				{
					title = string.Format(Resources.NewServicepackTitle, productName, v.Build) ?? "";
				}

				string action = "";
				if (isAdmin && !string.IsNullOrWhiteSpace(UpdateInfo.FileUrl))
				{
					action = "<a style='color: " + ColorAccent.Value + ";' href='easymap://installupdate' onClick='this.style.display=\"none\";'>" + Resources.InstallAfterExit + "</a>";
				}
				else if (!string.IsNullOrWhiteSpace(UpdateInfo.DownloadUrl))
				{
					action = "<a style='color: " + ColorAccent.Value + ";' href='" + WebUtility.HtmlEncode(UpdateInfo.DownloadUrl) + "'>" + Resources.DownloadUpdate + "</a>";
				}

				string date = ""; if (UpdateInfo.VersionDate != null) { date = "<p style='color: " + ColorDate.Value + ";'>" + UpdateInfo.VersionDate.Value.ToString("D") + "</p>"; }
				string text = (Resources.NewServicepackDescription ?? "");

				body.AppendLine("<li><h1 style='color: " + ColorAccent.Value + ";'><span style='color: red;'>• </span>" + title + "</h1><p>" + text + "<br/>" + action + "</p>" + date + "</li>");
			}
		}

		public bool HandleInstallUpdate(Uri uri)
		{
			// Returns false only when both the scheme and the authority differ; otherwise the URI
			// counts as handled.
			if (uri.Scheme != "easymap" && uri.Authority != "installupdate") { return false; }

			// Already handled, or no installer URL: reports the link as handled without starting
			// anything.
			if (_InstallUpdateHandled || string.IsNullOrWhiteSpace(UpdateInfo?.FileUrl)) { return true; }
			_InstallUpdateHandled = true;

			try
			{
				// Installation über den UpdateHelper starten
				string arguments = string.Format("\"{0}\" \"{1}\" {2}", UpdateInfo.FileUrl, "/S /v\"\"/qn /norestart\"\"", Process.GetCurrentProcess().Id);
				Process.Start(UpdateHelperPath, arguments);
			}
			catch (Exception ex) { TraceHelper.TraceAndReportError(ex, true, true); }

			return true;
		}
	}
}
