/*
 * Collects usages from callers and keeps a default usage. Import does not read either: it reports
 * success with a null table and a null assignment array, so callers must handle null outputs.
 */
using BriveVik.Common.ImpExp;
using BriveVik.Easymap.App.Doc;
using System.Collections.Generic;
using System.Data;

namespace BriveVik.Easymap.App.ImpExp
{
	public class EMStandardizedImport : IStandardizedImport
	{
		EMDocument _doc;
		public EMDocument Document
		{
			get { return _doc; }
			set { _doc = value; }
		}

        private List<IUsage> m_usages = new List<IUsage>();
        /// <summary>
        /// The default starts as a NoUsage instance, so reading DefaultUsage never returns null
        /// unless null is assigned.
        /// </summary>
        private IUsage m_defUsage = new NoUsage();

		public EMStandardizedImport()
		{
		}

		#region IStandardizedImport Members

		public void AddUsage(IUsage usg)
		{
			m_usages.Add(usg);
		}

		public void ClearUsages()
		{
            m_usages.Clear();
		}

		public IUsage DefaultUsage
		{
			get
			{
				return m_defUsage;
			}
			set
			{
				m_defUsage = value;
			}
		}

		public bool Import(out DataTable dt, out UsageAssign[] usageAssigns)
		{
			dt = null;
			usageAssigns = null;

			return true;
		}

		#endregion
	}
}
