/*
 * Internal callback taking a grid item and an Exception, and returning a bool.
 */
using System;

namespace BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals
{
	internal delegate bool PropertyErrorHandler(CommitablePropertyGridTypeDescriptorSettingsGridItem item, Exception ex);
}
