using Soldemex.Legacy.NativeAccess;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary> Soldemex error category constants. This enum defines constants to describe the severity of
	/// NOS errors. In addition it also includes codes for system errors (<b>kSys</b>).  </summary>
	/// <seealso cref="NOSErrorConstant">		
	/// </seealso>
	internal enum NOSErrorCategory
	{
		/// <summary>No error </summary>
		kNoError = 0,
		
		/// <summary>Notice. Normal status code. </summary>
		kNotice = 1,
		
		/// <summary>Warning. Soldemex requests user to check for possibly invalid input. </summary>
		kWarning = 2,
		
		/// <summary>Error. This error is never thrown by NOS. </summary>
		kError = 3,
		
		/// <summary>Fatal error. Something wrong occured in Soldemex. </summary>
		kFatal = 4,
		
		/// <summary>System error. This is the same as kError. Used in rare cases when there is a
		///  serious problem with the operating system. 
		/// </summary>
		kSysError = - 3,
		
		/// <summary>System warning. This is the same as kWarning. 
		/// </summary>
		kSysWarning = - 2,
		
		
		/// <summary>System notice. This is rare and normally apperas only when you call the Aqapi
		/// method by directly using NOSInterface. If you call NOS via fnos_interface
		/// you will not see this error. No error dialog will appear even if the corresponding
		/// NOS method return the above error code.
		/// </summary>
		kSysNotice = - 1,
		
		/// <summary>System fatal. This is the same as kFatal. Used in rare cases when there is a
		/// serious problem with the computer or the operating system.
		/// </summary>
		kSysFatal = - 4,

		/// <summary>An operation of data management failed. This is the same as kError.</summary>
		NO_DATA_MANAGEMENT_ERROR = kError
	}
}
