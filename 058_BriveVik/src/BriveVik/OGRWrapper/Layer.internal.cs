/*
 * Adds three more instance fields to the partial Layer class.
 */
using System.Diagnostics.CodeAnalysis;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Logging;

// ReSharper disable once CheckNamespace
namespace BriveVik.OGRWrapper
{
    partial class Layer
    {
        #region Fields

        private int m_nCreatedOnThread;
        /// <summary>
        /// While this counter is above zero, ThrowIfInfoMode lets operations run in MetadataOnly
        /// mode.
        /// </summary>
        private int m_nTemporaryIgnoreInfoMode;
        private IGraphics m_currentDebugGraphics;

        #endregion
    }
}
