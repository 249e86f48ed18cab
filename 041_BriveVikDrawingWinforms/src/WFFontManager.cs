/*
 * Resolves font family names to GDI+ families through the single Instance, using a
 * case-insensitive name map built lazily from the installed fonts plus any registered private font
 * collections. The map is dropped whenever installed fonts change or a private collection is added
 * or removed, and the next lookup rebuilds it. Every write of the cache happens while locked on
 * Instance.
 */
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace BriveVik.Drawing.Winforms
{
	internal sealed class WFFontManager : Text.FontManager
	{
		public static readonly WFFontManager Instance = new WFFontManager();

		private InstalledFontsListener? _InstalledFontsListener;
		private Dictionary<string, FontFamily>? _InstalledFamilies;

		private List<PrivateFontCollection> _PrivateFontCollections = new List<PrivateFontCollection>();

		private WFFontManager()
		{
			_InstalledFontsListener = new InstalledFontsListener(InstalledFontsChanged);
		}

		public override IEnumerable<FontFamily> Families
		{
			get
			{
				foreach (var family in InstalledFamilies)
				{
					yield return family.Value;
				}
			}
		}

		internal void InstalledFontsChanged()
		{
			lock (Instance)
			{
				_InstalledFamilies = null;
			}
		}

		/// <summary>
		/// Duplicates are ignored. The cache is cleared when a new collection is added, so its
		/// families appear on the next lookup.
		/// </summary>
		internal void AddPrivateFontCollection(PrivateFontCollection collection)
		{
            lock (Instance)
            {
                if (!_PrivateFontCollections.Contains(collection))
                {
                    _PrivateFontCollections.Add(collection);
                    _InstalledFamilies = null;
                }
            }
		}

		/// <summary>
		/// The cache is cleared even when the collection was not in the list.
		/// </summary>
		internal void RemovePrivateFontCollection(PrivateFontCollection collection)
		{
			lock (Instance)
            {
                _PrivateFontCollections.Remove(collection);
                _InstalledFamilies = null;
            }
		}

		[SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Can be safely lower case.")]
		private Dictionary<string, FontFamily> InstalledFamilies
		{
			get
			{
				// Reads the field once, so a reset by another thread after the null check cannot
				// make this getter return null.
				var families = _InstalledFamilies;
				if (families == null)
				{
					lock (Instance)
					{
						var installedFamilies = new InstalledFontCollection();
						var fontFamilies = installedFamilies.Families
							.Select(family => new FontFamily(family.Name, family))
							.ToArray();

						families = new Dictionary<string, FontFamily>(fontFamilies.Length, System.StringComparer.OrdinalIgnoreCase);
						foreach (var family in fontFamilies)
						{
							// Assigning through the indexer lets a case-insensitive duplicate name
							// overwrite the earlier entry instead of throwing.
							families[family.Name] = family;
						}

						foreach (var privateCollection in _PrivateFontCollections)
						{
							foreach (var family in privateCollection.Families)
							{
								// Private families override installed ones of the same name, and
								// later collections override earlier ones; for example, a private
								// "arial" replaces the installed Arial.
								families[family.Name] = new FontFamily(family.Name, family);
							}
						}
						_InstalledFamilies = families;
					}
				}
				return families;
			}
		}

		public override FontFamily Resolve(FontFamily family, FontFamily? defaultFamily = null)
		{
			// A family that is already resolved comes back unchanged; otherwise the passed family
			// is updated in place and returned.
			if (family.Native != null)
			{
				return family;
			}

			if (InstalledFamilies.TryGetValue(family.Name, out var result))
			{
				family.Native = result.Native;
			}
			else if (family.Equals(FontFamily.GenericSegoeUI))
			{
				// The fallback itself is not installed (e.g. under Mono): the system's sans serif stands in.
				family.Native = System.Drawing.FontFamily.GenericSansSerif;
			}
			else
			{
				// The recursion ends: for a missing X with default D, Resolve(D) tries D, then
				// Segoe UI, and a missing Segoe UI stops at GenericSansSerif.
				var fallback = Resolve(defaultFamily ?? FontFamily.GenericSegoeUI);
				family.Native = fallback.Native;
				// The name changes too, so the family reports the fallback it actually uses.
				family.Name = fallback.Name;
			}

			return family;
		}

		public override FontFamily Resolve(string familyName, FontFamily? defaultFamily = null)
		{
			if (TryResolve(familyName, out var family))
			{
				return family;
			}
			return Resolve(defaultFamily ?? FontFamily.GenericSegoeUI);
		}

		public override bool TryResolve(string familyName, out FontFamily? family)
		{
			// Returns the cached FontFamily itself, so every caller asking for that name shares
			// one instance.
			if (InstalledFamilies.TryGetValue(familyName, out var result))
			{
				family = result;
				return true;
			}

			family = null;
			return false;
		}
	}
}
