using System.IO;

namespace BriveVik.Common.InstallManagement
{
	/// <summary>
	/// Lock files of an installed licence: each running copy of the product holds a one-byte
	/// range lock in the file of its edition, so the number of bytes bounds the licence count.
	/// </summary>
	public static class LockFileManager
	{
		/// <summary>
		/// Creates an 8 KB zero-filled lock file (8192 slots); CreateNew throws if the file already
		/// exists.
		/// </summary>
		public static void CreateLockFile(string filename)
		{
			const int BytesToAllocate = 8 * 1024;
			using (FileStream stream = new FileStream(filename, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
			{
				stream.Write(new byte[BytesToAllocate], 0, BytesToAllocate);
			}
		}
	}
}
