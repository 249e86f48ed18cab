using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers.Data.References;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Data.ReferencePaths
{
	/// <summary>
	/// Finds chains of integrated references between datasets of the attached document.
	/// </summary>
	public class ReferencePathManager
	{
		EMDocument m_doc;

		/// <summary>
		/// Creates a new <see cref="ReferencePathManager"/>.
		/// </summary>
		/// <param name="document"></param>
		public ReferencePathManager(EMDocument document)
		{
			this.Document = document;
		}

		/// <summary>
		/// Gets or sets the document this <see cref="ReferencePathManager"/> is attached to.
		/// </summary>
		public EMDocument Document
		{
			get { return m_doc; }
			set { m_doc = value; }
		}

		/// <summary>
		/// Gets all provider/dataset couple that may be reached from the specified source.
		/// </summary>
		/// <param name="src"></param>
		/// <returns></returns>
		public IEnumerable<object> GetPossibleReferenceTargets(object src)
		{
			// The source itself is always the first target yielded.
			yield return src;

			// Results are produced lazily, so Document must be set before enumeration starts, not
			// at call time.
			foreach (var ds in LTComponentHelper.FindByType<IIntegratedReferencesEnumerator>(Document.AggregationStructureManager, false))
			{
				IEnumerable<IIntegratedReference> refsDestinations = ds.GetIntegratedReferences().Where(r => object.ReferenceEquals(r.Destination, src));
				foreach (var refsDestination in refsDestinations)
				{
					// Repeats the Where filter above, so it is always true here.
					if (object.ReferenceEquals(refsDestination.Destination, src))
					{
						yield return ds;

						// Recurses into the reference's source; a cycle of references would
						// recurse without end, and a dataset reached along several paths is
						// yielded more than once.
						foreach (var item in GetPossibleReferenceTargets(refsDestination.Source))
						{
							yield return item;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the reference path, if any, from a specified source to a specified destination.
		/// </summary>
		/// <param name="src"></param>
		/// <param name="dst"></param>
		/// <returns></returns>
		public IList<IIntegratedReference> GetReferencePath(object src, object dst)
		{
			// Reference equality; an empty list means no step is needed, while null means no path
			// exists.
			if (src == dst)
			{
				return new List<IIntegratedReference>(0);
			}
			else
			{
				IIntegratedReferencesEnumerator deDst = dst as IIntegratedReferencesEnumerator;

				// Only a destination that enumerates its own references can be reached.
				if (deDst == null)
				{
					return null;
				}
				else
				{
					IList<IIntegratedReference> shortestPath = null;
					IList<IIntegratedReference> refsDestinations = deDst.GetIntegratedReferences().Where(r => object.ReferenceEquals(r.Destination, dst)).ToList();
					foreach (var refsDestination in refsDestinations)
					{
						IList<IIntegratedReference> path = GetReferencePath(src, refsDestination.Source);
						if (path != null)
						{
							// Accepts a path only if it stays strictly shorter than the current
							// best after appending this step; for a best of 3 steps, a 2-step path
							// (3 after append) is taken, a 3-step one is not.
							if (shortestPath == null || path.Count <= shortestPath.Count - 1)
							{
								shortestPath = path;
								// Appends to the list returned by the recursive call, which is
								// newly built on each call.
								shortestPath.Add(refsDestination);
							}
							//else: reject, because path is longer
						}
						//else: nullpath
					}

					return shortestPath;
				}
			}
		}
	}
}
