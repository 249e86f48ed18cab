/*
 * Lists recently used items for a file dialog. An empty path yields the MRU list, filtered by
 * existence and mapped to file or folder entries. Any other path is listed from disk if it is a
 * local directory, otherwise by asking each base enumerator and concatenating their results. Entry
 * creation goes to the first base enumerator, so the bases must not be empty for these paths.
 */
#nullable enable
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BriveVik.Common.Controls.FileDialogs.UI.CustomFileEnumerators;

/// <summary>
/// The last known files
/// </summary>
internal class LastItems : IFileEnumerator
{
	private readonly IMRUList _paths;
	private readonly IFileEnumerator[] _bases;
	/// <summary>
	/// When true, each MRU entry is shown as its containing folder, and _additionalFolder is added.
	/// </summary>
	private readonly bool _useFolderInsteadOfFiles;
	private readonly string? _additionalFolder;

	public LastItems(IMRUList paths, IEnumerable<IFileEnumerator> bases, bool useFolderInsteadOfFiles, string? additionalFolder = null)
	{
		_paths = paths;
		// Stored as an array so that First() and the loops do not re-enumerate the caller's
		// sequence.
		_bases = bases.ToArray();
		_useFolderInsteadOfFiles = useFolderInsteadOfFiles;
		_additionalFolder = additionalFolder;
	}

	public async Task<(IEnumerable<IFileInfo> Items, string PrettyName)> GetItems(FileEnumeratorArgs args, string path)
	{
		if (string.IsNullOrEmpty(path) || path == null)
		{
			// An empty path is the root view, which shows the MRU list.
			return (FixedList(), path);
		}

		var allResults = await EnumerateAllSources(args, path);

		return (allResults, path);
	}

	public async Task<bool> Exists(FileEnumeratorArgs args, string path)
	{
		if (string.IsNullOrEmpty(path) || path == null)
		{
			return false;
		}

		// Local paths are decided by the file system alone, and the bases are not consulted.
		if (UrlPath.IsLocal(path))
			return File.Exists(path) || Directory.Exists(path);

		foreach (var pathEnum in _bases)
		{
			if (await pathEnum.Exists(args, path))
				return true;
		}

		return false;
	}

	private async Task<List<IFileInfo>> EnumerateAllSources(FileEnumeratorArgs args, string path)
	{
		List<IFileInfo> allResults = new();

		// Check if path is a directory
		if (Directory.Exists(path))
		{
			// Lists files only, not subdirectories.
			allResults.AddRange(Directory.GetFiles(path).Select(file => _bases.First().CreateFileInfo(file, TypeFSItem.File, null, null, "")));
		}
		else
		{
			// Path is not a directory, query all sources
			foreach (var pathEnum in _bases)
			{
				// Results are concatenated in base order without the de-duplication FixedList
				// applies.
				allResults.AddRange((await pathEnum.GetItems(args, path)).Items);
			}
		}

		return allResults;
	}

	private IEnumerable<IFileInfo> FixedList()
	{
		// The query is lazy, so existence checks run each time the result is enumerated.
		var result = _paths.Items
			.Where(CheckExits)
			.Select(item => _useFolderInsteadOfFiles ? CreateFromFolder(item) : CreateFromFileName(item));

		if (_useFolderInsteadOfFiles && !string.IsNullOrEmpty(_additionalFolder))
		{
			// Appended before DistinctBy, so a folder already produced by the MRU list appears
			// once.
			result = result.Append(_bases.First().CreateFileInfo(_additionalFolder!, TypeFSItem.Folder, null, null, ""));
		}

		result = result.DistinctBy(item => item.Path);

		return result;
	}

	private bool CheckExits(IMRUItem arg)
	{
		string path = arg.Filename;

		// Non-local entries are kept without any check.
		if (!UrlPath.IsLocal(path))
		{
			return true;
		}
		if (!_useFolderInsteadOfFiles)
		{
			return File.Exists(path);
		}
		else
		{
			// In folder mode, the parent directory must exist, not the file.
			return Directory.Exists(Path.GetDirectoryName(path));
		}
	}

	private IFileInfo CreateFromFileName(IMRUItem item)
	{
		return CreateFileInfo(item.Filename, TypeFSItem.File, null, null, null);
	}

	private IFileInfo CreateFromFolder(IMRUItem item)
	{
		return CreateFileInfo(UrlPath.GetDirectoryName(item.Filename), TypeFSItem.Folder, null, null, null);
	}

	public string TypeName => "LastFile";
	public bool HasFolders { get; } = false;
	public bool Sort { get; } = false;

	public IFileInfo CreateFileInfo(string path, TypeFSItem type, IFileInfoMetadata? metadata, string? prettyName, string? group)
	{
		return _bases.First().CreateFileInfo(path, type, metadata, prettyName, group);
	}

	public Task CreateFolder(string folder, string name, IWindow toIWindow)
	{
		return Task.CompletedTask;
	}
}
