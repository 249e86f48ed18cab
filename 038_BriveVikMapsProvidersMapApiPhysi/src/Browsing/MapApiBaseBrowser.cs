/*
 * Lists the map API's top-level content by category for the default folder, with subclasses
 * deciding what to do with each category's describing document. BrowseAsync merges the categories
 * from settings and the additional-categories switch, removes duplicates, and calls
 * BrowseCategoryAsync for each one with the switch's base URL and a path prefix from
 * PhysicalMapHelper. BrowseCategoryAsync fetches the service root, picks the JSON link whose
 * relation types the subclass names, and passes it to InternalBrowseAsync. ServiceProvider must be
 * set before browsing, because it supplies the bearer token.
 */
using CYRINO.OgcApi.Models;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MpInternal = BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Browsing
{
	abstract class MapApiBaseBrowser : IPhysicalMapBrowser, IServiceProviderSite
	{
		#region Construction and Disposal

		public MapApiBaseBrowser(IGeoDataFormat geoDataFormat)
		{
			GeoDataFormat = geoDataFormat ?? throw new ArgumentNullException(nameof(geoDataFormat));
		}

		/// <summary>
		/// Clearing ServiceProvider means that a later default-folder browse throws
		/// NotSupportedException rather than running without a token source.
		/// </summary>
		public void Dispose()
		{
			ServiceProvider = null;
		}

		#endregion

		#region Properties

		public IGeoDataFormat GeoDataFormat { get; protected set; }

		#endregion

		#region IServiceProviderSite Members

		public IServiceProvider ServiceProvider { get; set; }

		#endregion

		/// <summary>
		/// Zusäzliche Kategorien aus MapApiClient.AdditionalCategoriesSwitch.
		/// </summary>
		private static IEnumerable<string> GetMapApiAdditionalCategories()
		{
			string categories = MapApiClient.AdditionalCategoriesSwitch.Value;
			if (categories == null)
			{
				yield break;
			}

			// Each comma-separated entry is trimmed, so "a, b" yields "a" and "b".
			foreach (string s in categories.Split(','))
			{
				yield return s?.Trim();
			}
		}


		/// <summary>
		/// When the Categories setting is null, only DefaultCategory is used. The additional
		/// categories are then appended, so duplicates are possible until BrowseAsync applies
		/// Distinct.
		/// </summary>
		private static IEnumerable<string> GetMapApiCategories()
		{
			if (Properties.Settings.Default.Categories == null)
				yield return Properties.Settings.Default.DefaultCategory;
			else
				foreach (string s in Properties.Settings.Default.Categories.Split(','))
					yield return s;

			foreach (string s in GetMapApiAdditionalCategories())
			{
				yield return s;
			}
		}

		/// <summary>
		/// Only the default folder produces entries. For any other path the method returns without
		/// adding anything.
		/// </summary>
		public async Task BrowseAsync(
			string path,
			IBrowseContext browseContext
		)
		{
			/* Der Pfad wird von diesem Browser nicht direkt ausgewertet.
			 * Da die Fähigkeit der Pfadangabe ausgewiesen wird,
			 * muss zumindest ein Aufruf ohne konkrete URL möglich sein.
			 * Als letzter Schritt wird durch die Caller-Ebene der 'default'-Ordner behandelt.
			 */

			if (browseContext.IsDefaultFolder)
			{
				if (ServiceProvider == null)
				{
					throw new NotSupportedException("20230721: Missing ServiceProvider");
				}

				// Top-Ebene. Hier die bekannten Instanzen übertragen...
				// ... aus Settings abgeleitet:
				foreach (string category in GetMapApiCategories().Distinct())
				{
					// Each category fails on its own. A 404, 401 or 403 is skipped silently, a
					// cancellation that was requested is rethrown, and any other error is traced
					// and the loop moves on to the next category.
					try
					{
						await BrowseCategoryAsync(
							browseContext,
							MapApiClient.BaseUrlSwitch.Value,
							category,
							MpInternal.PhysicalMapHelper.GetPathPrefix(category)
						).ConfigureAwait(false);
					}
					catch (HttpClientResponseException e) when (e.ResponseMessage.StatusCode == HttpStatusCode.NotFound
						|| e.ResponseMessage.StatusCode == HttpStatusCode.Unauthorized
						|| e.ResponseMessage.StatusCode == HttpStatusCode.Forbidden)
					{
						/* Ignorieren wenn die Anfrage keine Daten zurückbringt.
						Damit findet man auch /MapService und andere Pfade */
					}
					catch (OperationCanceledException) when (browseContext.CancellationToken.IsCancellationRequested)
					{
						throw;
					}
					catch (Exception e)
					{
						TraceHelper.TraceAndReportError($"MapApi Browse '{category}'", e);
					}
				}
			}
		}

		private async Task BrowseCategoryAsync(
			IBrowseContext browseContext,
			string baseUrl,
			string category,
			string pathPrefix = null)
		{
			// A new client with a fresh token is built for every category, so nothing is shared
			// between categories.
			var token = TokenProvider.GetToken(ServiceProvider);
			MapApiClient mapApiClient = new MapApiClient(bearerToken: token, baseUrl: baseUrl, category: category);
			Root root = await mapApiClient.GetServiceRoot(browseContext.ClearCache, browseContext.CancellationToken).ConfigureAwait(false);
			var describingDoc = root?.Links?.GetLink(GetDescribingDocLinkRelTypes(), "application/json");
			// If the root lacks a JSON link with the wanted relation types, the category adds
			// nothing.
			if (describingDoc != null)
			{
				await InternalBrowseAsync(
					browseContext,
					baseUrl,
					category,
					describingDoc,
					pathPrefix
				).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Gives the relation types that GetLink uses to pick the describing document from the root
		/// links.
		/// </summary>
		protected abstract string GetDescribingDocLinkRelTypes();

		protected abstract Task InternalBrowseAsync(
			IBrowseContext browseContext,
			string baseUrl,
			string category,
			Link describingDoc,
			string pathPrefix
		);
	}
}
