/*
 * Base for loaders that read XML into the TransferManager given at construction. Subclasses parse
 * a stream, and the shared overloads turn a file, a directory or an XML string into a stream for
 * that parse. A directory is read file by file, taking only the files directly inside it whose
 * names end in ".xml", case-sensitively. A single file whose name lacks that suffix throws
 * instead.
 */
using System;
using System.IO;
using ILOG.J2CsMapping.Util;

namespace GartaVia.Tableprocessing.Transfer.Bootstrap
{
    public abstract class XMLInitializerBase
    {
		protected internal const string PARAM_TAG_NAME = "parameter";

		protected internal const string PARAM_NAME = "name";

		protected internal const string PARAM_VALUE = "value";

		private readonly TransferManager _targetManager;


		public abstract void Initialize(Stream stream);
		public void Initialize(FileSystemInfo file)
		{
			if (file == null)
				throw new ArgumentException("file arg can not be null");
			// A missing path throws before any parsing starts.
			if (!file.Exists)
				throw new SystemException("Given file / dir " + file.FullName + " does not exist");

			if ((file.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
			{
				// GetFiles lists only files, so subdirectories are not loaded, and files with
				// other suffixes are skipped without error.
				var xmlFiles = ((DirectoryInfo) file).GetFiles();
				foreach (var subFile in xmlFiles)
				{
					if (subFile.Name.EndsWith(".xml"))
					{
						Initialize(subFile);
					}
				}
			}
			else
			{
				if (!file.Name.EndsWith(".xml"))
				{
					throw new SystemException(file.Name + " is not an xml file (wrong suffix)");
				}
				try
				{
					Stream stream = ((FileInfo) file).OpenRead();
					Initialize(stream);
				}
				catch (FileNotFoundException e)
				{
					throw new SystemException("File " + file.Name + " not found", e);
				}
			}
		}

		internal XMLInitializerBase(TransferManager manager)
		{
			if (manager == null)
				throw new ArgumentException("null not allowed for a manager");
			_targetManager = manager;
		}

		protected internal TransferManager TargetManager
		{
			get
			{
				return _targetManager;
			}
		}

		public void Initialize(string linkAsXML)
		{
			// The string is turned into bytes and parsed through the abstract stream overload,
			// like a file.
			Initialize(new MemoryStream(StringUtil.GetBytes(linkAsXML)));
		}
    }
}
