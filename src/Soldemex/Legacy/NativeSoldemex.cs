using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using C5;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;
using Soldemex.Legacy.NativeAccess.Events;
using GartaVia.Project;
using GartaVia.Project.Legacy;

namespace Soldemex.Legacy {
    /// <summary>
    /// Wrapper for soldemex's native code.
    /// </summary>
    /// 
    /// <seealso cref="Soldemex.Legacy.NativeAccess.APExt"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.DB"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.DBExt"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.DM"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.DMExt"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.JSoldemexExt"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.MN"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.MNExt"/>
    /// <seealso cref="Soldemex.Legacy.NativeAccess.AD"/>
    public class NativeSoldemex : INativeEventHandler, ISoldemex
    {

        //===========================================
        // fields
        //===========================================

        private static int _instantiationCount = 0;
        /// true if Soldemex has been started from within native C code,
        /// false if Soldemex has been started from java code
        private static bool _startedFromSoldemexNativeCode = false;

        //===========================================
        // C API integration

        public const string USERID = "userid";
        public const string PASSWORD = "passwd";
        public const string NAPADIR = "napadir";
        public const string LICENSE_FILE = "licensefile";
        public const string SYSDB = "sysdb";
        public const string NAPADB = "napadb";
        public const string IOF = "iof";

        private const String SOLDEMEX_DLL = "napaapi";

        //===========================================
        // fields

        private String _runid;                //Identifies a netive soldemex instance
        private IDictionary<object, object> _openingParams = null;

        private readonly IDictionary<String, WeakReference> _projects = new HashDictionary<String, WeakReference>(); //local projects map
        private NProject _currentProject = null; //contains the project associated with the last opened DBF
        private bool _successfullyInitialized = false;
        private bool _initializedInJava = false;
        /// <summary>
        /// singleton
        /// </summary>
        private static NativeSoldemex _instance = null;

        //===========================================
        // singleton

        private NativeSoldemex()
        {
            _err = null;
            _out = null;

            _currentProject = null;

            LoadSoldemexNativeLibrary();

            // The count is checked and raised under a lock on the type, so a second construction
            // throws even if the static _instance field was never set.
            lock (typeof(NativeSoldemex))
            {
                if (_instantiationCount > 0) throw new SoldemexRuntimeException("NativeSoldemex must NOT be instantiated many times. Please ALWAYS use the methods in SoldemexFactory to get a Soldemex instance - NEVER directly call the constructor of NativeSoldemex class!");

                //for earlier initialization, where soldemex is already up and running:
                if (IsOpen())
                {
                    // When the native engine is already running, any pending native error is read
                    // before the listener is registered.
                    int[] info = ER.GetErrorInfo(false);
                    NativeEventDispatcher.RegisterListener(SoldemexNativeEventArgs.MN_OPENPROJECT, this);
                    //may force the raise of an error, which is why it is performed after registration of error collector
                    if (info[1] != 0) ER.RaiseError(info[0], info[1], info[2]);
                }

                //everything ok, we're through
                _instantiationCount++;
            }


        }


        //========================
        //   Event Handling

        /// <summary>
        /// When a native event occurs and the eventhandler is registered with it, there will be a callback to this method
        /// </summary>
        /// <param name="o"></param>
        /// <param name="events"></param>
        public void EventOccuredHandler(object o, SoldemexNativeEventArgs events)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        private NProject GetProject4file(FileInfo projectFile, String name)
        {
            try
            {
                // This self-assignment never throws, so the IOException handler below is never
                // reached.
                projectFile = projectFile;
            }
            catch (IOException e)
            {
                throw new ProjectException("The file " + Path.GetFullPath(projectFile.Name) + " is not accessible", e);
            }

            NProject proj;
            // Projects are cached by full path through weak references, so one file maps to one
            // NProject while any caller still holds it.
            if (_projects.Contains(projectFile.FullName))
            {
                proj = (NProject)_projects.Get(projectFile.FullName).Target;
                // A collected entry leaves a null target; it is removed and a fresh NProject is
                // created and cached in its place.
                if (proj != null) return proj;
                else
                    _projects.Remove(projectFile.FullName);
            }

            // A project reached by database name keeps that name; one reached only by file is
            // built from the file.
            proj = (name != null) ? new NProject(name) : new NProject(projectFile);
            _projects.Add(projectFile.FullName, new WeakReference(proj));
            return proj; //may throw exceptions: ProjectIncompatibleException, WrongProjectFormatException, ProjectAlreadyOpenException
        }

        //===========================================
        // Methods

        private TextWriter _out, _err;

        /// <summary>
        /// returns standard output munged to Soldemex exceptions.
        /// </summary>
        /// <seealso cref="Soldemex.Legacy.NativeAccess.SR"/>
        /// <seealso cref="Soldemex.Legacy.NativeAccess.Errors.SoldemexAPIException"/>
        public TextWriter Out
        {


            get
            {
                if (!IsOpen()) throw new InvalidOperationException("soldemex is not open");
                if (_out != null)
                    return _out;
                try
                {
                    // Started from native code, output goes as UTF-8 to the main window stream;
                    // otherwise to the process console. The writer is built once and cached in
                    // _out.
                    return (_startedFromSoldemexNativeCode
                      ? _out = new StreamWriter(SoldemexMainWindowStream.Instance, System.Text.Encoding.UTF8)
                      : _out = Console.Out);
                }
                catch (IOException e)
                {
                    throw new SoldemexRuntimeException(e);
                }
            }
        }
        public static NativeSoldemex Instance_onlyToBeCalledFromSoldemexFactoryClass
        {
            get
            {
                NativeSoldemex result = null;
                // This check is not locked; the constructor's instantiation count is what stops a
                // second native wrapper from being built.
                if (_instance == null)
                {
                    result = new NativeSoldemex();
                    _instance = result;
                }
                else
                    result = _instance;
                return result;
            }
        }

        /// <summary>
        /// Returns error ouput  
        /// </summary>
        public TextWriter Err
        {
            get
            {
                if (!IsOpen()) throw new InvalidOperationException("soldemex is not open");
                // The error writer is built lazily and cached, like Out, but this stream writer is
                // given no explicit encoding.
                return _err == null
                  ? _err = _startedFromSoldemexNativeCode ? new StreamWriter(SoldemexConsoleStream.Instance) : Console.Error : _err;
            }
        }

        /// <summary>
        /// the logged in user's name
        /// </summary>
        public virtual String UserName
        {
            get
            {
                if (!IsOpen()) throw new InvalidOperationException("This soldemex instance is not open");
                return ADExt.SoldemexDynamicTextValue("USER"); //get userid from native soldemex
            }
        }

        /// <summary>
        /// opens soldemex with file and/or file argvs. Meant for soldemex standalone and tests.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void Open(IDictionary<object, object> paras)
        {
            if (IsOpen()) throw new InvalidOperationException("This soldemex instance is already open (use isOpen method to check).");
            // Set before the native open, so if OpenSoldemex throws, IsOpen stays false until
            // _successfullyInitialized is set.
            _initializedInJava = true;
            // The user id is required, because this overload has no default and a missing value
            // throws MissingParameterException; it is upper-cased before it is passed on.
            String userId = GetParam(paras, USERID).ToUpper();
            // An empty default makes the password optional.
            String passwd = GetParam(paras, PASSWORD, "");
            // These four settings are required, but each may be given as an existing FileInfo,
            // which is passed on as its full path.
            String license_file = GetParam(paras, LICENSE_FILE, true);
            String sysdb = GetParam(paras, SYSDB, true);
            String napadb = GetParam(paras, NAPADB, true);
            String iof = GetParam(paras, IOF, true);

            _runid = JSoldemexExt.OpenSoldemex(userId, passwd, license_file, sysdb, napadb, iof);
            // The caller's dictionary is kept through a read-only view, so later changes by the
            // caller still show through it.
            _openingParams = Collections.UnmodifiableDictionary<object, object>(paras);
            NativeEventDispatcher.RegisterListener(SoldemexNativeEventArgs.MN_OPENPROJECT, this);
            // Set last, so a failure in any step above leaves the instance reported as not open.
            _successfullyInitialized = true;
        }

        /// <summary>
        /// closes the Soldemex instance
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void Close()
        {
            // The native engine is closed first; cached projects and the current project are then
            // dropped so nothing points into the closed session.
            JSoldemexExt.CloseSoldemex();
            _currentProject = null;
            _projects.Clear();
            NativeEventDispatcher.RemoveListener(SoldemexNativeEventArgs.MN_OPENPROJECT, this);
            _successfullyInitialized = false;
        }

        /// <summary>
        /// gets the project with the given name (not a file name, but project db name (can be either one name component "MYPROJ" or two
        /// "MYUSERID.MYPROJ"). As in Soldemex.GetProject, it must use the files in the "active path" with precedence and amy raise a project exception
        /// saying that no such project is installed in the active path
        /// </summary>
        public virtual IProject GetProject(String name)
        {
            if (StringUtils.IsEmpty(name))
                throw new ArgumentException("Project name can not be null or empty");
            // Naming the project the engine already has open returns the tracked current project,
            // not a new lookup.
            if (name.Equals(MN.Project(), StringComparison.InvariantCultureIgnoreCase)) return CurrentProject;
            
            //normal project
            name = name.ToUpper();
            String path = (String)MN.Project("PATH", name);
            FileInfo file = new FileInfo(path);
            return GetProject4file(file, name);
        }

        /// <summary>
        /// opens or gets the project, which is located in the given file
        /// </summary>
        public virtual IProject GetProject(FileInfo projectFile)
        {
            return GetProject4file(projectFile, null);
        }

        /// <summary>
        /// returns the parameter map, which was provided to the method open (or null if Soldemex has not been opened)
        /// </summary>
        public virtual IDictionary<object, object> OpeningParameters()
        {
            return _openingParams;
        }

        /// <summary>
        /// Opens a db for the soldemex database 'db5'
        /// </summary>
        /// <param name="path">the path and filename of the database</param>
        public virtual Boolean OpenDB5(string path)
        {
            // Slot 5 is closed first when it is in use, so the open below replaces whatever
            // database it held.
            if (DB.Opened(5) == 1)
                DB.Close(5);
            try
            {
                DB.Open(path, 5);
                // A native failure in open or mode switch reports false; the result then comes
                // from what the engine says is open.
                DB.Db5mode(1);
            }
            catch (SoldemexNativeException e)
            {
                //db could not be opened
                return false;
            }
            return DB.Opened(5) == 1;
        }

        /// <summary>
        /// Closes the soldemex 'db5' database, wether it is present or not.
        /// </summary>
        public virtual void CloseDB5()
        {
            DB.Close(5);
        }

        //===========================================
        // Helper methods

        /// <returns>value or null</returns>
        private String GetParam(IDictionary<object, object> m, String key)
        {
            return GetParam(m, key, false, null);
        }

        /// <returns>value or supplied value</returns>
        private String GetParam(IDictionary<object, object> m, String key, String defaultValue)
        {
            return GetParam(m, key, false, defaultValue);
        }

        /// <returns>value or null</returns>
        private String GetParam(IDictionary<object, object> m, String key, bool mayBeFile)
        {
            return GetParam(m, key, mayBeFile, null);
        }

        private String GetParam(IDictionary<object, object> m, String key, bool mayBeFile, String defaultValue)
        {
            // Every overload ends here; a FileInfo value is turned into a path string, and any
            // other value must already be a string or the cast below throws.
            object v = m.Get(key);

            if (v is FileInfo)
            {
                //file can only be used where allowed
                if (!mayBeFile)
                    throw new ArgumentException(key + " may not be a file");
                try
                {
                    if (!((FileInfo)v).Exists)
                        throw new ArgumentException("file for " + key + ": " + v + " does not exist");
                    //mayBeFile is true, so expect the native code to receive a filename
                    v = ((FileInfo)v).FullName;
                }
                catch (IOException e)
                {
                    throw new ArgumentException("file for " + key + ": " + v + " could not be accessed", e);
                }
            }

            // Null and a missing key both fall to the default; with no default the parameter is
            // treated as required.
            if (v == null)
            {
                if (defaultValue == null)
                    throw new MissingParameterException(key, key + " is required to start soldemex");
                v = defaultValue;
            }
            return (String)v;
        }


        /// <returns>true if Soldemex is running</returns>
        public virtual Boolean IsOpen()
        {
            try
            {
                // Opened from native code, the engine's own flag decides; opened through Open, the
                // flag and a successful Open must both hold. Any system exception from the native
                // query counts as closed.
                return (MNExt.SoldemexInitialized && (!_initializedInJava || _successfullyInitialized));
            }
            catch (SystemException e)
            {
                return false;
            }
        }

        /// <returns>string id for this soldemex</returns>
        public override String ToString()
        {
            return "SOLDEMEX_runid_" + _runid;
        }

        public NProject CurrentProject
        {
            get
            {
                if (!IsOpen()) throw new InvalidOperationException("this soldemex instance is not open");
                // With no project flag or an empty project name, no project is open, and the
                // cached one is dropped.
                if (MN.Prflag() == 0 || StringUtils.IsEmpty(MN.Project()))
                {
                    _currentProject = null;
                    return null;
                }
                // The cached project is reused only while it is still open; otherwise the native
                // side may have switched projects.
                if (_currentProject != null && _currentProject.Open) return _currentProject; //ok fine, we could just get the current project
                //else native soldemex may have opened an other project; we have to get it:
                String dbfpath = DB.Filename(1);
                if (StringUtils.IsEmpty(dbfpath))
                {
                    _currentProject = null;
                    return null;
                }
                if (dbfpath.StartsWith("dir://")) dbfpath = dbfpath.Substring("dir://".Length);
                try
                {
                    _currentProject = (NProject)GetProject(new FileInfo(dbfpath));
                    return _currentProject;
                }
                catch (ProjectException e)
                {
                    // The file comes from the engine's open database, so a project error here is
                    // treated as an internal failure.
                    throw new SoldemexRuntimeException("should never happen", e);
                }
            }
        }

        public NProjectVersion CurrentProjectVersion
        {
            get
            {
                NProject p = this.CurrentProject;
                if (p == null) return null;
                return p.CurrentVersion;
            }
        }

        /// <summary>
        /// Writes the output text of this method to the soldemex prompt
        /// </summary>
        /// <param name="text">The text that will be written</param>
        public void Println(String text)
        {
            // The two numeric arguments are passed to the native print routine unchanged.
            APExt.PrintString(text, 1, 4);
        }

        /// <returns>soldemex runid</returns>
        public String RunID
        {
            get
            {
                return _runid;
            }
        }

        /// <summary>
        /// returns Soldemex build number'.
        /// </summary>
        public int BuildNr
        {
            get { return JSoldemexExt.BuildNr; }
        }

        /// <summary>
        /// the soldemex resource directory
        /// </summary>
        public String ResourceDir
        {
            get { return JSoldemexExt.ResourceDir; }
        }

        //===========================================

        public static void LoadSoldemexNativeLibrary() //if SoldemexConsoleInput is running, just do nothing
        {
            // Started from native code, the check for stray runtime libraries is skipped.
            if (!_startedFromSoldemexNativeCode)
            {
                CheckSystem32GarbageDLLs();
            }
        }

        /// <returns>true if Soldemex has been started from within a C program</returns>
        public static bool StartedFromSoldemexNativeCode
        {
            get { return _startedFromSoldemexNativeCode; }
        }

        private static void CheckSystem32GarbageDLLs() //not explained in code how these dll's get into system32, but problems arise if they are there
        {
            String dir;
            String str = "Intel fortran runtime library ";
            // Only this fixed path is checked; the message below points out that on 64-bit Windows
            // 32-bit libraries sit under SysWOW64 instead.
            dir = "c:/windows/system32/";
            StopIfFileExists(dir, "libmmd.dll", str);
            StopIfFileExists(dir, "libifcoremd.dll", str);
        }

        private static void StopIfFileExists(String path, String filename, String descr)
        {
            FileInfo f = new FileInfo(path + filename);
            if (f.Exists)
            {
                Console.Out.WriteLine("Note on 64bit OS the path is c:/Windows/SysWOW64/, not system32");
                // Opening is refused while either library is present, and the user must remove it
                // by hand.
                throw new SystemException(descr + filename + " found in " + path + ". It must be removed.");
            }
        }

        /// <summary>
        /// Bytes are gathered until a line feed and then sent as one UTF-8 message; the standard
        /// Stream members all throw.
        /// </summary>
        internal abstract class SoldemexStream : Stream
        {
            protected internal abstract void DoPrintString(String message);
            private MemoryStream _buffer = new MemoryStream();

            protected internal SoldemexStream()
            {
            }
            
            public override void Close()
            {
                // Close only flushes what is pending; the buffer stays usable afterwards.
                Flush();
            }

            public override void Flush()
            {
                
                String message;
                try
                {
                    // The buffer is decoded and cleared before printing, so a throwing
                    // DoPrintString does not resend the same text.
                    message = ILOG.J2CsMapping.Util.StringUtil.NewString((_buffer.ToArray()), "UTF-8");
                    _buffer.SetLength(0);
                }
                catch (IOException e)
                {
                    throw new SoldemexRuntimeException(e);
                }
                DoPrintString(message);
            }

            public void Write(Int32 b)
            {
                // The line feed itself is never buffered, and each one sends a message, even an
                // empty one for a blank line.
                if ((char)b == '\n' /*LF*/ ) Flush();
                else _buffer.WriteByte((Byte)b);
            }
            public override bool CanRead
            {
                get { throw new NotSupportedException(); }
            }

            public override bool CanSeek
            {
                get { throw new NotSupportedException(); }
            }

            public override bool CanWrite
            {
                get { throw new NotSupportedException(); }
            }

            public override long Length
            {
                get { throw new NotSupportedException(); }
            }

            public override long Position
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Array writes throw, so only Write(Int32) adds to the buffer.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }
        }

    }
}
