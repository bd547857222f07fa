using System;
using System.Text;

namespace Soldemex.Legacy.NativeAccess
{

	/// <summary>
	/// SoldemexNativeException is exception class for exceptions returned by native methods
	/// invoked using JNI. They also encapsulates the error information returned by Soldemex. 
	/// SoldemexNativeException is a base class for more specific exception which give a hint to the nature of the failure.
	/// 
	/// <para>Soldemex indicates that a Soldemex Service function call or a JNI invocation resulted
	/// failure or an exception, by setting the appropriate flags and then calling the Soldemex Error
	/// handler routine.
	/// </para>
	/// <para>Then for exceptions returned by the JNI method calls made to Soldemex, the JBridge
	/// automatically checks the error flags after a JNI method invocation and if it detects that
	/// the invocation resulted an exception, this exception is then propagated to Java in the
	/// form of a {@link SoldemexNativeException} or one of its subclasses.
	/// </para>
	/// <para>
	/// For exceptions triggered by Soldemex service function invocations, the JBridge <i>does not </i>
	/// automatically propagate the exceptions. Applications must explicitly
	/// check the Status of the last Soldemex call and then invoke {@link ErHandler#getSoldemexError}
	/// methods to retrieve the error information. Soldemex error information besides the <code>Status</code>
	/// or as it is called <code>soldemexErrorCode</code> is always associated with a thread. This means
	/// that after making a call to a service function on a particular thread, the application must
	/// immediately check the error status before making any other call on the same thread. Else, since
	/// Soldemex's error status is persistent in the scope of the thread, the error information will be lost
	/// or overridden. The application must also not take the chance to assume that since a service call
	/// was successful there has been not error status change since the last call failed, since Soldemex may
	/// invoke error condition itself.
	/// </para>
	/// 
	/// </summary>
	internal class SoldemexNativeException : SoldemexException
	{
		public SoldemexNativeException(String message)
			: base(message)
		{
			_customMessage = message;
			// Message-only constructors mark the code as UNKNOWN_ERROR so Message shows the custom
			// text instead of looking up engine text.
			SoldemexErrorCode = UNKNOWN_ERROR;
		}

		public SoldemexNativeException(string message, Exception innerException)
			: base(message, innerException)
		{
			_customMessage = message;
			SoldemexErrorCode = UNKNOWN_ERROR;
		}
		
		/// <summary>
		/// Creates a SoldemexNativeException represeting an error state of the GartaVia.
		/// </summary>
		/// <param name="soldemexErrorCategory">a base error category as defined by <see cref="NOSErrorCategory" /> or your own extension</param>
		/// <param name="soldemexErrorCode">soldemex error code as defined in NDLIMIT</param>
		/// <param name="soldemexSubsysID">subsystem indentifier</param>
		public SoldemexNativeException(NOSErrorCategory soldemexErrorCategory, int soldemexErrorCode, int soldemexSubsysID)
		{
			Initialize(null, null, (int) soldemexErrorCategory, soldemexErrorCode, soldemexSubsysID);
		}

		public SoldemexNativeException(int soldemexErrorCategory, int soldemexErrorCode, int soldemexSubsysID)
		{
			Initialize(null, null, soldemexErrorCategory, soldemexErrorCode, soldemexSubsysID);
		}
		
		public SoldemexNativeException(string message, int soldemexErrorCategory, int soldemexErrorCode, int soldemexSubsysID)
		{
			Initialize(message, null, soldemexErrorCategory, soldemexErrorCode, soldemexSubsysID);
		}

		public SoldemexNativeException(Exception cause, int soldemexErrorCategory, int soldemexErrorCode, int soldemexSubsysID)
			: base(null, cause)
		{
			Initialize(null, cause, soldemexErrorCategory, soldemexErrorCode, soldemexSubsysID);
		}

		public SoldemexNativeException(string message, Exception cause, int soldemexErrorCategory, int soldemexErrorCode, int soldemexSubsysID)
			: base(message, cause)
		{
			Initialize(message, cause, soldemexErrorCategory, soldemexErrorCode, soldemexSubsysID);
		}

		public int SoldemexErrorCode { get; private set; }
		public int SoldemexErrorCategory { get; private set; }
		public int SoldemexSubsysID { get; private set; }

		public string CustomMessage
		{
			get
			{
				return _customMessage;
			}
		}

		public string SoldemexSubsysName
		{
			get
			{
				// Nothing ever sets _ssname, so this returns null both when the subsystem id is
				// zero and otherwise.
				if (_ssname != null) return _ssname;
				if (SoldemexSubsysID == 0) return null;
				return _ssname;
			}
		}

		public override string Message
		{
			get
			{
				// The text is built once and cached, so the error-text lookup runs at most once
				// per exception.
				if (_message != null) return _message;

				string message;
				if (SoldemexErrorCode == UNKNOWN_ERROR)
				{
					// Gives e.g. "-1 : Unknown error" when no custom message was given.
					message = SoldemexErrorCode + " : " + (_customMessage != null ? _customMessage : "Unknown error");
				}
				else
				{
					StringBuilder pMessage = new StringBuilder();

					if (_customMessage != null && _customMessage.Length > 0)
					{
						pMessage.Append(_customMessage).Append(" : ");
					}
					pMessage.Append(SoldemexErrorCode);

					string error;
					// The engine's own text is preferred; the local table below only fills in when
					// the engine answers "no explanation".
					ERWrapper.GetSoldemexErrorText(SoldemexErrorCode, out error);
					if ("no explanation" == error)
					{
						String explanation = null;
						switch (SoldemexErrorCode)
						{
							case COULD_NOT_OPEN_LICENSE_FILE:
								explanation = "license file could not be opened";
								break;
							case LICENSE_CHECK_FAILED:
								explanation = "license check failed";
								break;
							case FORMAL_ERRORS_IN_LICENSE_FILE:
								// The leading space here gives a double space after the colon in
								// the final message.
								explanation = " formal errors in license file";
								break;
							case LICENSE_EXPIRED_BY_DATE:
								explanation = "license expired (date limit)";
								break;
							case LICENSE_EXPIRED_BY_RELEASE:
								explanation = "license expired (release)";
								break;
							case LICENCE_DOES_NOT_MATCH:
								explanation = "machine id does not match in the license file";
								break;
							case LICENSE_SERVER_NOT_RESPONDING:
								explanation = "no response from license server";
								break;
							case USER_CHECK_FAILED:
								explanation = "user check failed";
								break;
							case NO_SYSTEM_DATABASE:
								explanation = "no system data base";
								break;
							case NO_INSTALLATION_PARAMS_IN_SYSDB:
								explanation = "no installation parameters in the system data base";
								break;
							case NO_NAPADB:
								explanation = "no NAPADB";
								break;
							case INCORRECT_INDEX:
								explanation = "incorrect index";
								break;
							default:
								// Codes missing from the table keep the engine's "no explanation"
								// text.
								explanation = error;
								break;
						}

						if (explanation != null) pMessage.Append(" : ").Append(explanation);
					}
					else
					{
						pMessage.Append(" : ").Append(error);
					}

					message = pMessage.ToString();
				}

				_message = message;

				return message;
			}
		}

		/// <summary>
		/// The message given here is not passed to the base Exception; the overridden Message
		/// property rebuilds the text from the code.
		/// </summary>
		private void Initialize(string customMessage, Exception cause, int soldemexErrorCategory, int soldemexErrorCode, int soldemexSubsysID)
		{
			_customMessage = customMessage;
			SoldemexErrorCode = soldemexErrorCode;
			SoldemexErrorCategory = soldemexErrorCategory;
			SoldemexSubsysID = soldemexSubsysID;
		}

		private string _customMessage;
		private string _message;
		private string _ssname;

		public const int COULD_NOT_OPEN_LICENSE_FILE = 10238;
		public const int FORMAL_ERRORS_IN_LICENSE_FILE = 10244;
		public const int FUNCTION_NOT_DEFINED = 19150;
		public const int GRAIN_CARGO_SPACE_NOT_FOUND = 4701;
		public const int GRAINSHIFT_CALCULATION_FAILED = 4779;
		public const int INCORRECT_INDEX = 12002;
		public const int INCORRECT_PARAMETER_LIST = 81;
		public const int INCORRECT_POINTER = 12079;
		public const int INCORRECT_REFERENCE_NR = 12000;
		public const int INCORRECT_REFERENCE_NUMBER = 19209;
		public const int INCORRECT_REFERENCE_NUMBER_INTERNAL = 12099;
		public const int INTEGER_EXPECTED = 14;
		public const int INVALID_HANDLE = 29114;
		public const int LICENCE_DOES_NOT_MATCH = 10247;
		public const int LICENSE_CHECK_FAILED = 10239;
		public const int LICENSE_EXPIRED_BY_DATE = 10245;
		public const int LICENSE_EXPIRED_BY_RELEASE = 10246;
		public const int LICENSE_SERVER_NOT_RESPONDING = 10248;
		public const int LINE_NR_OUT_OF_RANGE = 19714;
		public const int LOADING_CONDITION_NOT_FOUND = 5101;
		public const int MACRO_NOT_FOUND = 15001;
		public const int NO_INSTALLATION_PARAMS_IN_SYSDB = 10097;
		public const int NO_NAPADB = 10237;
		public const int NO_PROJECT_ACTIVE = 10010;
		public const int NO_SYSTEM_DATABASE = 10090;
		public const int NO_TABLE_CURRENT = 19701;
		public const int OBJECT_IS_FAULTY = 14009;
		public const int OBJECT_NOT_FOUND = 1002;
		public const int REAL_EXPECTED = 15;
		public const int ST_SUBSYSTEM_NOT_ACTIVE = 24088;
		public const int SYNTAX_ERROR = 12;
		public const int TABLE_NOT_FOUND = 19703;
		public const int UNKNOWN_ERROR = -1;
		public const int USER_CHECK_FAILED = 10236;
		public const int VALUE_NOT_FOUND_IN_KEY_COLUMN = 19720;
		public const int WRONG_TYPE_OF_OBJECT = 1004;
		public const int OPERATION_FAILED = 29101;
	}
}
