/*
 * Wraps one project, identified either by its upper-cased name or by the full path of its project
 * file, and hands out NProjectVersion objects for its versions. GetVersion keeps weak references
 * per version name, so repeated calls return the same object while something still holds it. Open
 * and CurrentVersion compare this project's path with the string from DB.Filename. Close resets
 * every live version before closing, and a PROJECT_CLOSED listener drops the cached current
 * version. Equality and hashing use the project file path only.
 */
using System;
using C5;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;
using Soldemex.Util;

namespace GartaVia.Project.Legacy
{
	public class NProject : INativeEventHandler, IProject
	{
		public const int NAME_MAX_LENGTH = 80;

		private readonly string _name;
		private readonly System.IO.FileInfo _file;
		private readonly string _pathToProjectDB;
		private readonly bool _definedByName;
		/// <summary>
		/// Cached current version. It is cleared by the event handler and by Close, and
		/// CurrentVersion replaces it once it no longer reports Open.
		/// </summary>
		private NProjectVersion _currentVersion;

		/// <summary>
		/// Maps upper-cased version names to weak references, so this cache does not keep versions
		/// alive; dead entries are pruned in GetVersion and Close.
		/// </summary>
		private readonly IDictionary<string, WeakReference> _versions;

		public void EventOccuredHandler(object o, SoldemexNativeEventArgs events)
		{
			// Any event routed here clears the cached version. The constructors register only
			// PROJECT_CLOSED, so the next CurrentVersion read looks the version up again.
			_currentVersion = null;
		}

		/// <exception cref="ProjectException">if an Soldemex project with this project name could not be found</exception>
		public NProject(string name)
		{
			_versions = new HashDictionary<string, WeakReference>();
			_currentVersion = null;

			_name = name = name.ToUpper(); // Convert to upper case because the DB/Naps projects are in uppercase

			if (!MN.Projectexists(name))
				throw new ProjectException("A project named " + name + " does not exist");

			// The string from MN.Project("PATH", name) is wrapped in a FileInfo, and FullName
			// turns it into an absolute path; that full path is the identity used by Equals,
			// GetHashCode and Open. Only IOException is wrapped into ProjectException; other
			// FileInfo exceptions, such as for an empty path, reach the caller unchanged.
			string pathToProjectDB = (string)MN.Project("PATH", name);
			try
			{
				_file = new System.IO.FileInfo(pathToProjectDB);
				_pathToProjectDB = _file.FullName;
			}
			catch (System.IO.IOException e)
			{
				throw new ProjectException("problem accessing the project file", e);
			}
			// True makes DefaultVersion and NProjectVersion.OpenVer identify this project by name;
			// the file constructor sets false, so they pass the path instead.
			_definedByName = true;

			NativeEventDispatcher.RegisterListener((int)EventNumber.PROJECT_CLOSED, this);
		}

		public NProject(System.IO.FileInfo projectFile)
		{
			_versions = new HashDictionary<string, WeakReference>();
			_currentVersion = null;

			if (projectFile == null)
				throw new System.ArgumentException("project file may not be null");

			if (!projectFile.Exists)
				throw new System.ArgumentException("project file " + projectFile.FullName + " does not exist");

			_file = projectFile;
			_pathToProjectDB = _file.FullName;

			// This name is not upper-cased, unlike the one kept by the name constructor.
			_name = (string)MN.Project("ID", _pathToProjectDB);
			_definedByName = false;
			NativeEventDispatcher.RegisterListener((int)EventNumber.PROJECT_CLOSED, this);
		}

		public virtual IProjectVersion DefaultVersion
		{
			get
			{
				// An empty result means no default version and gives null; otherwise the version
				// comes through the weak-reference cache in GetVersion.
				string name = (string)MN.Project("VER", _definedByName ? _name : _pathToProjectDB);
				if (StringUtils.IsEmpty(name))
					return null;
				return (NProjectVersion)GetVersion(name); // should not be empty
			}
		}

		public virtual IProjectVersion GetVersion(string name)
		{
			if (StringUtils.IsEmpty(name))
				throw new System.ArgumentException("name can not be empty or null");
			name = name.ToUpper(); // Convert to upper case because the DB/Naps projects are in uppercase
			// Example: GetVersion("v1") followed by GetVersion("V1") both use key "V1" and return
			// the same instance while it is still referenced; once it has been collected, the
			// stale entry is removed and a new NProjectVersion is created and cached.
			if (_versions.Contains(name))
			{
				WeakReference wr = _versions.Get(name);
				NProjectVersion pv = (NProjectVersion)wr.Target;
				if (pv != null)
					return pv;
				else
					_versions.Remove(name); // remove empty weak reference
			}
			NProjectVersion n = new NProjectVersion(this, name);
			_versions.Add(name, new WeakReference(n));
			return n;
		}

		public virtual ICollection<string> VersionNames
		{
			get
			{
				NDescription desc = NDescription.Create();
				try
				{
					NStringRecord stringRecord = desc.CreateStringRecord();
					MN.Versions("ID", _pathToProjectDB, stringRecord.SoldemexPointer);
					return CollectionConvertor.ToC5(stringRecord.GetValues());
				} finally
				{
					// Runs whether MN.Versions or the conversion throws, so the description
					// created above is removed on every path.
					desc.Remove();
				}
			}
		}

		public virtual ICollection<IProjectVersion> Versions
		{
			get
			{
				throw new System.NotSupportedException("To be done");
			}
		}

		public virtual string Name
		{
			get
			{
				return _name;
			}
		}

		public virtual void Close()
		{
			_currentVersion = null;
            IList<string> removeList = new ArrayList<string>();
            // Names of collected versions are gathered first and removed after the loop, so
            // _versions is not changed while it is being enumerated. Live versions are Reset,
            // which drops their cached managers and tables. The native close happens only when
            // this project is the open one.
            foreach (KeyValuePair<String, WeakReference> kv in _versions.EntrySet)
            {
                NProjectVersion version = (NProjectVersion)kv.Value.Target;
                if (version == null)
                {
                    removeList.Add(kv.Key);
                }
                else
                {
                    version.Reset();
                }
            }
            foreach (string s in removeList)
                _versions.Remove(s);
            if (Open)
                MN.Closeproject();
		}

		public override bool Equals(object o)
		{
			if (o == null || !(o is NProject))
				return false;
			NProject op = (NProject)o;
			return _pathToProjectDB.Equals(op._pathToProjectDB);
		}

        public override int GetHashCode()
        {
			return _pathToProjectDB.GetHashCode();
        }

		public virtual bool Open
		{
			get
			{
				if (MN.Prflag() == 0 || StringUtils.IsEmpty(MN.Project()))
				{
					return false;
				}
				string path = DB.Filename(DBFileType.RU_FILE_PROJECT);
				if (path.StartsWith("dir://"))
					path = path.Substring(6);
				if (_pathToProjectDB.Equals(path, System.StringComparison.InvariantCultureIgnoreCase))
					return true;

				try
				{
					path = new System.IO.FileInfo(path).FullName;
				} catch (System.IO.IOException e)
				{
					throw new SoldemexRuntimeException(e);
				}
				return _pathToProjectDB.Equals(path, System.StringComparison.InvariantCultureIgnoreCase);
			}
		}

		public override string ToString()
		{
            return _name + ": " + _pathToProjectDB;
		}

		public NProjectVersion CurrentVersion
		{
			get
			{
				// If the cached version still reports Open, it is returned. Otherwise it is Reset,
				// and the version named by MN.Version() is fetched through GetVersion and cached.
				if (!Open)
					throw new System.InvalidOperationException("this project is not open");
				if (_currentVersion != null)
				{
                    if (_currentVersion.Open)
                    {
                        return _currentVersion;
                    }
                    _currentVersion.Reset();
				}
				string versionID = MN.Version();
				return _currentVersion = (NProjectVersion)GetVersion(versionID);
			}
			set
			{
				// The setter stores the value unchecked; the next get still tests Open on it.
				_currentVersion = value;
			}
		}

		public System.IO.FileInfo ProjectFile
		{
			get
			{
				return _file;
			}
		}

		public virtual string FileName
		{
			get
			{
                System.IO.FileInfo file = ProjectFile;
				return file.Name;
			}
		}

        internal string PathToProjectDB
        {
            get
            {
                return _pathToProjectDB;
            }
        }

        internal bool DefinedByName
        {
            get
            {
                return _definedByName;
            }
        }
    }
}
