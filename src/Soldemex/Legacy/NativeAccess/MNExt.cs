using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Soldemex.Legacy.NativeAccess;
using Soldemex.CollectionExtensions;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Class for Managment calls (see also <see cref="MNWrapper"/>)
	/// </summary>
	/// <remarks>
	/// <para>For soldemex version 99.5.1 and newer.</para>
	/// </remarks>
	public class MNExt
	{
		/// <summary>
		/// Soldemex subsystem number (ID) = 10
		/// </summary>
		public const int ID = 10;

		public static bool IsDB5Active
		{
			get { return MNWrapper.IsDb5Active(); }
		}

		/// <summary>
		/// Sets interrupt mode of Soldemex,into safe level
		/// </summary>
		/// <param name="on">new interrupt mode</param>
		/// <remarks>
		/// <para>For use together with Soldemex method SetInterruptLevel(bool) (if necessary)</para>
		/// </remarks>
		public static void SetInterrupt(bool on)
		{
			MNWrapper.SetInterrupt(on);
		}

		/// <summary>
		/// Assign a database (project, ie. sysdb) in given unit, usually 7 or 6.
		/// </summary>
		/// <param name="projectName">database (project) name</param>
		/// <param name="dbUnit">required unit number</param>
		/// <param name="projectDbUnit">Project db unit number, eg. 6.</param>
		/// <returns>success</returns>
		public static bool AssignDataBase(string projectName, int dbUnit, int projectDbUnit)
		{
			return MNWrapper.AssignDataBase(projectName, dbUnit, projectDbUnit);
		}

		/// <summary>
		/// Returns directory contents as an list of string objects 
		/// </summary>
		/// <param name="directory">directory path</param>
		/// <param name="filter">file/dir filter, eg "*.bin"</param>
		/// <returns>list with resulting file paths (or names) </returns>
		public static IList Files(string directory, string filter)
		{
			return DMExt.ReturnArrayFromTempRecord(NRecordType.String, delegate(SoldemexPointer tempRec)
			{
				return ServiceFunctionUtil.Invoke(MNExt.ID, "FILES", new object[] { directory, filter, tempRec });
			});
		}

		/// <summary>
		/// Gets a directory listing with a filter for both file and directory names.
		/// <para>The result is returned in a description containins the following records:</para>
		/// <list type="table">
		///	<listheader>
		///		<description>Record no. / data type / content</description>
		///	</listheader>
		///	<item>
		///		<description>1610 / string / file name</description>
		///	</item>
		///	<item>
		///		<description>1506 / string / file attribute (FILE or DIRECTORY)</description>
		///	</item>
		///	<item>
		///		<description>430 / int / Date and time of last modification</description>
		///	</item>
		///	</list>
		/// </summary>
		/// <param name="directory">directory path</param>
		/// <param name="filter">file/dir filter, eg "*.bin"</param>
		/// <param name="descr">empty description to be updated</param>
		/// <param name="options">mask for FileSearchOptions</param>
		public static void Files(string directory, string filter, NDescription descr, FileSearchOptions options = FileSearchOptions.File)
		{
			// The Table flag is rejected before any record is touched, so the description is left
			// unchanged when it is set.
			bool dFullPath = ((options & FileSearchOptions.FullPath) == FileSearchOptions.FullPath);
			bool dManagerFormat = ((options & FileSearchOptions.ManagerFormat) == FileSearchOptions.ManagerFormat);
			bool dTable = ((options & FileSearchOptions.Table) == FileSearchOptions.Table);

			if (dTable)
				throw new NotSupportedException("FileSearchOptions.Table not supported!");

			// The listing is gathered first; if the directory cannot be read the exception leaves
			// the existing records untouched.
			List<FileSystemInfo> resultData = GetFileInfos(directory, filter, options);

			// Existing records 1610, 1506 and 430 are reused and cleared rather than replaced, so
			// the three stay at their current positions and always end up with the same number of
			// entries.
			NStringRecord fileNames = (NStringRecord)descr.GetRecordByNumber(1610);
			if (fileNames == null)
				fileNames = descr.CreateStringRecord(1610, 0, NRecordPosition.Last);
			else
				fileNames.Clear();

			NStringRecord fileAttributes = (NStringRecord)descr.GetRecordByNumber(1506);
			if (fileAttributes == null)
				fileAttributes = descr.CreateStringRecord(1506, 0, NRecordPosition.Last);
			else
				fileAttributes.Clear();

			NIntegerRecord fileLastModified = (NIntegerRecord)descr.GetRecordByNumber(430);
			if (fileLastModified == null)
				fileLastModified = descr.CreateInt32Record(430, 0, NRecordPosition.Last);
			else
				fileLastModified.Clear();

			string name = "";
			foreach (var file in resultData)
			{
				if (dFullPath)
				{
					// ManagerFormat only prefixes a colon, e.g. "a.bin" becomes ":a.bin"; with
					// FullPath the colon goes in front of the full path.
					name = dManagerFormat ? (":" + file.FullName) : (file.FullName);
				}
				else
				{
					name = dManagerFormat ? (":" + file.Name) : (file.Name);
				}

				fileNames.Add(name);
				fileAttributes.Add(file is DirectoryInfo ? "DIRECTORY" : "FILE");
				// The modification time is converted to UTC before being turned into an engine
				// date and time.
				fileLastModified.Add(ADExt.DateTime2SoldemexDateTime(file.LastWriteTime.ToUniversalTime()));
			}
		}

		/// <summary>
		/// Gets a directory listing with a filter for both file and directory names.
		/// <para>The result is written to a string list</para>
		/// </summary>
		/// <param name="directory">directory path</param>
		/// <param name="filter">file/dir filter, eg "*.bin"</param>
		/// <param name="list">list to write results to (will be cleared first)</param>
		/// <param name="options">search options to filter results</param>
		public static void Files(string directory, string filter, NList<string> list, FileSearchOptions options = FileSearchOptions.File)
		{
			bool dFullPath = ((options & FileSearchOptions.FullPath) == FileSearchOptions.FullPath);
			bool dManagerFormat = ((options & FileSearchOptions.ManagerFormat) == FileSearchOptions.ManagerFormat);
			bool dTable = ((options & FileSearchOptions.Table) == FileSearchOptions.Table);

			if (dTable)
				throw new NotSupportedException("FileSearchOptions.Table not supported!");

			List<FileSystemInfo> resultData = GetFileInfos(directory, filter, options);

			// The list is cleared only after the listing succeeded, so a failing directory read
			// leaves its previous content in place.
			list.Clear();

			string name = "";
			foreach (var file in resultData)
			{
				if (dFullPath)
				{
					name = dManagerFormat ? (":" + file.FullName) : (file.FullName);
				}
				else
				{
					name = dManagerFormat ? (":" + file.Name) : (file.Name);
				}

				list.Add(name);
			}
		}

		/// <summary>
		/// Returns a list of devices as an list of string objects 
		/// </summary>
		/// <param name="deviceName">NULL or well formed device name</param>
		/// <param name="deviceProperty">NULL or well formed device property</param>
		/// <returns>list containing query results as paired strings, device name and device property.</returns>
		public static IList Devices(string deviceName, string deviceProperty)
		{
			return DMExt.ReturnArrayFromTempRecord(NRecordType.String, delegate(SoldemexPointer tempRec)
			{
				return ServiceFunctionUtil.Invoke(MNExt.ID, "DEVICES", new object[] { deviceName, deviceProperty, tempRec });
			});
		}

		/// <summary>
		/// Checks if soldemex database can be opened in the given unit.
		/// </summary>
		/// <param name="projectName">database (project)</param>
		/// <param name="projectDbUnit">Project unit number, eg 6</param>
		/// <returns>Returns null if successful, otherwise error message.</returns>
		public static string CheckProject(string projectName, int projectDbUnit)
		{
			string returnValue = null;
			try
			{
				// Unit 6 is always passed as the required unit here, whatever projectDbUnit is.
				if (AssignDataBase(projectName, 6, projectDbUnit) == false)
				{
					returnValue = "Unknown error!";
				}
			}
			catch (SoldemexNativeException e)
			{
				// Engine errors are turned into their message text instead of being thrown, so
				// callers only test for null.
				returnValue = e.Message;
			}

			return (returnValue);
		}


		/// <summary>
		/// Directories come first and files after them, each group sorted on its own; sorting is
		/// never done across the two groups.
		/// </summary>
		private static List<FileSystemInfo> GetFileInfos(string path, string filter, FileSearchOptions options)
		{
			DirectoryInfo di = new DirectoryInfo(path);

			List<FileSystemInfo> resultData = new List<FileSystemInfo>();
			List<FileSystemInfo> resultDataFiles = new List<FileSystemInfo>();

			bool dFilesOnly = ((options & FileSearchOptions.File) == FileSearchOptions.File);
			bool dDirectories = ((options & FileSearchOptions.Directory) == FileSearchOptions.Directory);
			bool dSortByName = ((options & FileSearchOptions.SortByName) == FileSearchOptions.SortByName);
			bool dSortByDate = ((options & FileSearchOptions.SortByDate) == FileSearchOptions.SortByDate);

			if (dDirectories)
			{
				resultData.AddRange( di.GetDirectories(filter, SearchOption.TopDirectoryOnly) );
				if (dSortByName)
				{
					resultData.Sort(FileSystemInfoNameComparer);
				}
				// With both sort flags set, the date sort runs last and decides the final order.
				if (dSortByDate)
				{
					resultData.Sort(FileSystemInfoDateComparer);
				}
			}

			if (dFilesOnly)
			{
				resultDataFiles.AddRange( di.GetFiles(filter, SearchOption.TopDirectoryOnly) );
				if (dSortByName)
				{
					resultDataFiles.Sort(FileSystemInfoNameComparer);
				}
				if (dSortByDate)
				{
					resultDataFiles.Sort(FileSystemInfoDateComparer);
				}

				resultData.AddRange( resultDataFiles );
			}

			return (resultData);

		}

		private static int FileSystemInfoNameComparer(FileSystemInfo x, FileSystemInfo y)
		{
			return (x.Name.CompareTo(y.Name));
		}

		private static int FileSystemInfoDateComparer(FileSystemInfo x, FileSystemInfo y)
		{
			// Negated so the newest comes first; it compares creation time, not the LastWriteTime
			// reported in Files.
			return (-1 * x.CreationTime.CompareTo(y.CreationTime));
		}

		public static bool SoldemexInitialized
		{
			get
			{
				bool initialized = MNWrapper.isSoldemexInitialized();
				return initialized;
			}
		}

		public static void CloseCurrentVersion()
		{
			// Zero is passed as the project argument.
			MNWrapper.CloseCurrentProject(0);
		}

		public static void RegisterEvent(int eventNumber)
		{
			MNWrapper.RegisterEvent(eventNumber);
		}

		public static void UnRegisterEvent(int eventNumber)
		{
			MNWrapper.UnRegisterEvent(eventNumber);
		}

	}
}
