using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Static wrappers around the database service functions of the engine, which use service ID
    /// 11.
    /// </summary>
    public static class DB
	{	

		/* DB names as in Soldemex script */
 	    public const int ID = 11;

	    /* DB units */
	    public const int PROJECTDB = 1;
	    public const int SYSDB = 2;
	    public const int NAPADB = 7;

	    public const int IOF = 8;

	    /** Maximum length for a filename. */
	    private const int FILENAME_MAX_LEN = 1024;


	    /// <summary>
	    /// Tests whether a description exists in the Soldemex databases.
	    /// </summary>
        /// <param name="name">Description name.</param>
        /// <returns>1: description exists, 0: description does not exist.
        /// </returns>
	    public static int Exists(string name) 
	    { 
		    // Service functions return numbers as boxed doubles, so the value is unboxed to double
		    // before being converted to int.
		    return (int)(double) ServiceFunctionUtil.InvokePlain(ID, "EXISTS", name);
	    }
		
	    /// <summary>
	    /// Tests whether a description exists in a database unit
        /// (excluding inheritance).
        /// </summary>
		/// <param name="name">Description name </param>
		/// <param name="unit">database unit </param>
		/// <returns>1: description exists, 0: description does not exist. </returns>

	    public static int Exists(string name, int unit) 
	    { 
		    return (int)(double) ServiceFunctionUtil.InvokePlain(ID, "EXISTS", name, "-", unit);
	    }


	    /// <summary>
	    /// Loads a description from a database unit (excluding inheritance). 
        /// </summary>
        /// <param name="name">Name of the description to load. 
        /// Wildcards are not allowed.
        /// </param>
        /// <param name="unit">Database unit (1 - number of DB units).</param>
        /// <returns>Record pointer of the loaded item. 
        /// Error if there is no record to be loaded.
        /// </returns>
	    public static NDescription ReadDescription2(string name, int unit) 
	    {
            // The unit is passed multiplied by 1000, which is the form the native load expects
            // here; for example, unit 2 is passed as 2000.
            return new NDescription(DBWrapper.LoadDescription(name, unit * 1000));		    
	    }


	    /// <summary>
	    /// Load a description.
	    /// </summary>
        /// <param name="name">Name of the description to load.
	    /// Wildcards can be used if opt contains ”W”.
        /// </param>
        /// <param name="version">Version name; use ”-” to load a description 
	    /// belonging to the current version.
	    /// </param>
        /// <param name="unit">Database unit 
	    /// (1 - SoldemexScriptFunctions.numberOfDatabaseUnits(), 
	    /// 1 = PROJECTDB unit, 2 = SYSDB unit). 
	    /// Use ”0” to make the load operation inherit descriptions from 
	    /// using SoldemexScriptFunctions.inheritedDBUnits() to define 
	    /// database inheritance chain.
	    /// </param>
	    /// <param name="project">Project name if version belongs to unatached 
        /// project.
        /// Use ”-” to denote current project (will be ignored when 
        /// SoldemexScriptFunctions.singleProjectMode() 
        /// is supported by the model).</param>
	    /// <param name="opt"> OK M P S W EO OKEO Sp Evaluate Loadstack. </param>
        /// <returns>Record pointer of the first record loaded.
        /// 0 when no files were found or files are missing.
        /// </returns>
	    public static long Read(string name, string version, int unit, string project, string opt)
    	{
    		// A successful READ returns a boxed long pointer. Any double result, which is the
    		// engine's numeric failure value, is mapped to 0.
    		object n = ServiceFunctionUtil.InvokePlain(ID, "READ", name, version, unit, project, opt);
    		if (n is double)
    			return 0;
    		else
	    		return (long) n;
        }



        /// <summary>
        /// Load a description with default values
        /// </summary>
        /// <param name="name">Name of the description to load. 
        /// Wildcards can be used if opt contains "W".
        /// </param>
        /// <returns>Record pointer of the first record loaded. 
        /// 0 when no files were found or files are missing.
        /// </returns>
        public static long Read(string name)
    	{ 
		    // Defaults: the current version, inheritance through unit 0, the current project, and
		    // the EO options.
		    return Read(name, "-", 0, "-", "EO");
        }



	    /// <summary>
	    /// Returns the name of the file corresponding to a database unit.
        /// </summary>
        /// <param name="unit">Database unit (1 .. number of DB units).</param>
        /// <returns> Name of the datafile.</returns>
	    public static string Filename(int unit) 
	    { 
		    return (string)ServiceFunctionUtil.InvokePlain(ID, "FILENAME", unit);
	    }

	    /// <summary>
	    /// Returns whether a database unit is open.
        /// </summary>
        /// <param name="unit">Database unit (1 .. number of DB units).</param>
        /// <returns>
        /// 1 if it is open for reading and writing.
        /// 0 if it is not opened at all.
        /// -1 if it is open but only for reading </returns>
	    public static int Opened(int unit) 
	    { 
		    return (int) (double) ServiceFunctionUtil.InvokePlain(ID, "OPENED", unit);
	    }

	    /// <summary>
	    /// Get and set automatic DB5MODE optimization.
        /// </summary>
        /// <param name="mode">0 no optimization, 1 optimization active.</param>
        /// <returns>Old value.</returns>
        public static int Db5mode(int mode)
	    { 
		    return (int) (double) ServiceFunctionUtil.InvokePlain(ID, "DB5MODE", mode);
	    }

	    /// <summary>
	    /// Opens a read only Soldemex/Excel database file and assigns a database
        /// to given unit number.
        /// </summary>
        /// <param name="path">image file or Excel file.</param>
        /// <param name="unit">1 .. number of database units.</param>
        /// <returns>1= OK, 
        /// 0= Failed, old database(unknown format).
        /// Other return value = unit is in use.
        /// </returns>
	    public static int Open(string path, int unit) 
	    { 
		    return (int) (double) ServiceFunctionUtil.InvokePlain(ID, "OPEN", path, unit);
	    }

        /// <summary>
	    /// Closes an image file.
	    /// </summary>
	    /// <param name="unit">database unit </param>
        public static void Close(int unit)
        {
			// The check is done on the managed side because unit numbers start at 1.
			if(unit <= 0)
				throw new System.SystemException("unit must be >0");

		    DBWrapper.ReleaseDbFile(unit);
        }

	    /// <summary>
	    /// Copies a description from main memory to a data base.
	    /// </summary>
        /// <param name="ptr">Description.</param>
        public static void Write(long ptr)
	    { 
		    ServiceFunctionUtil.InvokePlain(ID, "WRITE", ptr);
	    }

	    /// <summary>
	    /// Copies a description from main memory to a data base.
        /// </summary>
        /// <param name="ptr">Description.</param>
        /// <param name="unit">Database unit (1 - number of DB units).</param>
	    public static void Write(long ptr, int unit) 
	    { 
		    ServiceFunctionUtil.InvokePlain(ID, "WRITE", ptr, "", "-", unit);
        }

	    /// <summary>
	    /// Unsaves all the sections with the given name from all files.
        /// </summary>
        /// <param name="name"></param>
		public static void Unsave(string name) 
        { 
            ServiceFunctionUtil.InvokePlain(ID, "UNSAVE", name);
        }

    }
}
