namespace Soldemex.Legacy.NativeAccess
{	
	/// <summary>
	/// Soldemex error constant. This enum defines constants to describe the different NOS errors.
	/// @see Soldemex.NativeAccess.NOSErrorCategory
	/// </summary>
	internal enum NOSErrorConstant
	{
		
		/// <summary>Error code for operation failed </summary>
		eOperFailed = 29101,
		
		/// <summary>Error code for timeout </summary>
		eTimeout = 29102,
		
		/// <summary>Error code for buffer overflow </summary>
		eBufferFull = 29103,
		
		/// <summary>Error code for end of file </summary>
		eEOF = 29104,
		
		/// <summary>Error code for try again </summary>
		eTryAgain = 29105,
		
		/// <summary>Error code for file already exists </summary>
		eFileExists = 29106,
		
		/// <summary>Error code for string to big </summary>
		eBigString = 29107,
		
		/// <summary>Error code for out of memory </summary>
		eMemError = 29108,
		
		/// <summary>Error code for memory already in use </summary>
		eMemInUse = 29109,
		
		/// <summary>Error code for operation not available on platform </summary>
		eNotImplemented = 29110,
		
		/// <summary>Error code for singal already defied </summary>
		eSignalInUse = 29111,
		
		/// <summary>Error code for not avaliable </summary>
		eNotAvailable = 29112,
		
		/// <summary>Error code for out of memory_ numbers (needed to create a new unique
		/// number for a new e.g file)
		/// </summary>
		eOutOfNumbers = 29113,
		
		/// <summary>Error number is wrong as files always should be less than max number allowed </summary>
		eWrongNumber = 29114,
		
		/// <summary>Error code for missing file </summary>
		eMissingFile = 29115,
		
		/// <summary>Error code for wrong parameter </summary>
		eParamError = 29116,
		
		/// <summary>Error code for killed process </summary>
		eKilled = 29117,
		
		/// <summary>Error code for no (more) files found </summary>
		eNoFiles = 29118,
		
		/// <summary>Error code for stdout/stderr is redirected to file (and not displayed on
		/// teletype)
		/// </summary>
		eTTYOutput = 29119,
		
		/// <summary>Error code for cannot read hardare Id </summary>
		eNoHWId = 29120,
		
		/// <summary>Occurs when trying to use an empty name as input (e.g. find_nos_files)</summary>
		eNoName = 29121,
		
		/// <summary>Occurs when file is not open for write or append </summary>
		eNotOpen = 29122,
		
		/// <summary>Occurs when file is not open in proper mode </summary>
		eWrongMode = 29123,
		
		/// <summary>Occurs when a trying to store a record on non-existing description </summary>
		eNoRecord = 29124,
		
		/// <summary>Occurs when a string record cannot be interpreted  </summary>
		eStringRecord = 29125,
		
		/// <summary>Occurs when a record doesnot exist on the specified position </summary>
		eRecordError = 29126,
		
		/// <summary>Occurs when wrong syntax is used when reading string with fscan </summary>
		eStringSyntax = 29127,
		
		/// <summary>Error when allocating memory</summary>
		eMemoryError = 29128,

		/// <summary>Error when trying to use the same name twice</summary>        
		eDuplicateName = 29129,
		
		/// <summary>Error when communication and SOLDEMEX</summary>
		eCommError = 29130,

		/// <summary>Occurs when activation fails </summary>
		eNotActive = 29131,

		/// <summary>Communication error</summary> 
		eNoClient = 29132,
		
		/// <summary>Communication error</summary>
		eNoServer = 29133,
		
		/// <summary>Operating system error</summary>
		eSysError = 29134,

		/// <summary>Error code for operation cancelled </summary>
		eCancelled = 29135,
		
		/// <summary>Error code for not calling MakeCurrent etc before screen output(drawing)
		/// commands
		/// </summary>
		eNoFont = 29136,
		
		/// <summary>Error code job not yet started </summary>
		eNoJob = 29137,
		
		/// <summary>When a write attempt is made but the device is not opened. </summary>
		eSetupOpen = 29138,
		
		/// <summary>Bad date syntax </summary>
		eDateSyntax = 29139,
		
		/// <summary>Bad time syntax </summary>
		eTimeSyntax = 29140,
		
		/// <summary>
		/// The native library could not be loaded.
		/// </summary>
		eLibNotFound = 29141,
		
		/// <summary>
		/// The procedure was not found in the loaded library.
		/// </summary>
		eProcNotFound = 29142,
		
		/// <summary>Aqapi fatal error </summary>
		eFatalKlError = 29901,
		
		/// <summary>Aqapi bad method </summary>
		eBadKlMethod = 29902,
		
		/// <summary>Aqapi method not defined </summary>
		eUndefinedKlMethod = 29903,
		
		/// <summary>Aqapi bad method argument </summary>
		eBadKlArgument = 29904,

        /// <summary>Aqapi wrong number of method arguments </summary>
        eWrongNumberOfKlArgs = 29905
	}
}
