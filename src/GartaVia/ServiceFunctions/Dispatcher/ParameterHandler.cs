/*
 * Reads the parameters of a service call from an NDescription holding three records, all indexed
 * by parameter position: type codes, string values and double values.
 */
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using System;
using System.Collections.Generic;

namespace GartaVia.ServiceFunctions.Dispatcher
{
	class ParameterHandler
    {
		internal const int PARAM_TYPE_NUMBER = 1;
		internal const int PARAM_TYPE_STRING = 2;

	    private readonly NDescription _parameterDescription;
	    private bool _returnValueHasBeenSet;


        public ParameterHandler( NDescription d )
	    {
            _parameterDescription = d;
        }


		/// <summary>
		/// Array containing all the parameters to this service call.
		/// Parameters may be of any type (a number, a string, etc.).
		/// </summary>
		/// <seealso cref="ReturnValue" />
		internal object[] Parameters
        {
            get
            {

                // The three records are cast by position, so a description with a different layout
                // throws InvalidCastException.
                IList<NRecord> records = _parameterDescription.GetRecords(0, 3);


                NIntegerRecord intParamTypeRecord = (NIntegerRecord)records[0];
					NStringRecord stringRecord = (NStringRecord)records[1];
					NDoubleRecord doubleRecord = (NDoubleRecord)records[2];

					long[] intParamTypes = intParamTypeRecord.GetValuesAsLong();
					// The number of parameters is taken from the type-code record alone.
					int len = intParamTypes.Length;
					object[] o = new object[len];

					// Example: type codes {1, 2, 1} give doubleRecord[0], stringRecord[1] and
					// doubleRecord[2]. Any other code is itself converted to a SoldemexPointer and
					// stored as that parameter.
					for (int i = 0; i < len; ++i)
						switch ((int)intParamTypes[i])
						{
							case PARAM_TYPE_NUMBER:
								o[i] = doubleRecord[i];
								break;

							case PARAM_TYPE_STRING:
								o[i] = stringRecord[i];
								break;

							default:
								o[i] = (SoldemexPointer)intParamTypes[i];
								break;
						}
                 return o;

            }
        }

		/// <summary>
		/// This is the service call return value. </summary>
		/// <seealso cref="Parameters" />
        internal Object ReturnValue
        {
            get
            {
                throw new System.NotImplementedException("TODO");
            }
            set
			{
				_returnValueHasBeenSet = true;
                throw new System.NotImplementedException("TODO");
            }
        }
    }
}
