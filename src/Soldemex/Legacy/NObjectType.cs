namespace Soldemex.Legacy
{
	/// <summary>
	/// An enumeration type which describes different instances of NObject.
	/// </summary>
    public enum NObjectType
    {
        /// <summary>InvalidReferenceNumber</summary>
        InvalidReferenceNumber = 0,

        /// <summary>IntegerRecord NRecord</summary>
        IntegerRecord = 1,

        /// <summary>doubleRecord NRecord</summary>
        DoubleRecord = 2,

        /// <summary>StringRecord NRecord</summary>
        StringRecord = 3,

        /// <summary>Description NDescription</summary>
        Description = 10
	}
}
