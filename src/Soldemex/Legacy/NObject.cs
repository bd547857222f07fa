using System;

namespace Soldemex.Legacy
{
    /// <summary>
    /// The class NObject wraps all kinds of SOLDEMEX data types.
    /// </summary>
    /// <remarks>
    /// All other classes representing Soldemex data types extend this class.
    /// </remarks>
    public abstract class NObject : IDisposable
    {
        /// <summary>
        /// the 'SOLDEMEX pointer' to the data structure in SOLDEMEX's core.
        /// </summary>
        /// <remarks>Object has private set access because Soldemex pointers are managed exclusively by the static methods of this class.</remarks>
        private SoldemexPointer _soldemexPointer = SoldemexPointer.None;

        /// <summary>
        /// constructs a new NObject from a Soldemex pointer given as long.
        /// </summary>
        protected NObject(long soldemexPointer)
        {
            // The pointer is stored as given; this constructor does not check it against the
            // native side.
            _soldemexPointer = (SoldemexPointer)soldemexPointer;
        }

        /// <summary>
        /// constructs a new NOBJECT from a Soldemex Pointer.
        /// </summary>
        protected NObject(SoldemexPointer soldemexPointer)
            : this((long)soldemexPointer)
        {
        }

        /// <summary>
        /// Gets the unique ID of this item. 
        /// </summary>
        public virtual SoldemexPointer SoldemexPointer
        {
            get { return _soldemexPointer; }
            set { _soldemexPointer = value; }
        }

        /// <summary>
        /// Gets the soldemex pointer as long value.
        /// </summary>
        public long Pointer
        {
            get { return (long)_soldemexPointer; }
        }

        /// <summary>
        /// Checks whether the native object still exists or not.
        /// </summary>
        public bool IsInMemory
        {
            get
            {
                // An object counts as present only if the native side knows the reference and its
                // type still matches this wrapper's class, which catches a slot reused for
                // something else.
                if (!Soldemex.Legacy.NativeAccess.DMWrapper.CheckReferenceNumber(_soldemexPointer))
                    return false;

                switch (ObjectType)
                {
                    case NObjectType.InvalidReferenceNumber: return false;
                    case NObjectType.Description: return (this is NDescription);
                    case NObjectType.IntegerRecord: return (this is NIntegerRecord);
                    case NObjectType.DoubleRecord: return (this is NDoubleRecord);
                    case NObjectType.StringRecord: return (this is NStringRecord);
                    // A type this class does not know throws rather than reporting false.
                    default: throw new ApplicationException(string.Format("Invalid type identifier '{0}'.", ObjectType));
                }
            }
        }

        /// <summary>
        /// checks the soldemexPointer values for equality
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || !(obj is NObject)) return false;
            // Two wrappers are equal when they share a pointer, whatever their class; this keeps
            // Equals in line with GetHashCode.
            return (_soldemexPointer == ((NObject)obj)._soldemexPointer);
        }

        /// <summary>
        /// simply returns the hashCode of the internal soldemexPointer
        /// </summary>
        public override int GetHashCode()
        {
            return _soldemexPointer.GetHashCode();
        }

        /// <summary>
        /// returns a string containing the class type, the reference number and the datatype
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}] RefNr: {1}, Object Type: {2}", GetType().Name, _soldemexPointer, ObjectType);
        }

        #region NObject Abstract Members

        public abstract NObject Owner { get; }
        public abstract NObjectType ObjectType { get; }
        public abstract int Size { get; set; }
        public abstract DateTime DateTime { get; }
        public abstract String Name { get; }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Determines whether the object has not been disposed yet or not.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                // Once the native object is gone, the pointer is set to None, so a disposed state
                // is never undone.
                if (_soldemexPointer != SoldemexPointer.None && !IsInMemory)
                    _soldemexPointer = SoldemexPointer.None;

                return (_soldemexPointer == SoldemexPointer.None);
            }
        }

        /// <summary>
        /// Frees the memory in Napas core for the referenced object.
        /// </summary>
        /// <remarks>
        /// Do not try to just set this instance to null to free the 
        /// referenced memory, because than you will generate a memory leak,
        /// because there is no corresponding NObject instance to free the 
        /// native Soldemex object.
        /// <example>
	    /// <code>
        /// NStringRecord record = Project.AddStringRecord(datedescrIndex);
        /// resultRecord.Dispose(); // correct method to free memory of native soldemex object
        /// resultRecord = null; // the record item local property is null, but the Soldemex object (in Soldemex's core memory) still exists
        /// </code>
        /// </example>
        /// </remarks>
        public virtual void Dispose()
        {
            // Only the stored pointer is cleared; this base method frees nothing on the native
            // side.
            _soldemexPointer = SoldemexPointer.None;
        }

        #endregion // IDisposable Members

        #region Operators

        /// <summary>
        /// converts from NOBJECT to SoldemexPointer.
        /// </summary>
        /// <remarks>
        /// Getting the SOLDEMEX object on the left side and try to assign it to a SoldemexPointer
        /// is meaningless, because as a result you just get the SOLDEMEX pointer.
        /// </remarks>
        public static implicit operator SoldemexPointer(NObject obj)
        {
            // This compares with the overloaded ==, which handles null through Object.Equals
            // without recursing.
            if (obj == null)
                return SoldemexPointer.None;

            return obj.SoldemexPointer;
        }

        /// <summary>
        /// converts from NOBJECT to long.
        /// </summary>
        /// <remarks>
        /// Getting the SOLDEMEX object on the left side and try to assign it to a long
        /// is meaningless, because as a result you just get the SOLDEMEX pointer.
        /// </remarks>
        public static implicit operator long(NObject obj)
        {
            if (obj == null)
                return (long)SoldemexPointer.None;

            return (long)obj.SoldemexPointer;
        }

        /// <summary>
        /// converts from long to NObject.
        /// </summary>
        public static implicit operator NObject(long soldemexPointer)
        {
            // A long goes through the SoldemexPointer conversion, so 0 or any other value equal to
            // None gives null and any other value a new typed wrapper.
            return (NObject)(SoldemexPointer)soldemexPointer;
        }

        /// <summary>
        /// converts from SoldemexPointer to NObject.
        /// </summary>
        public static implicit operator NObject(SoldemexPointer soldemexPointer)
        {
            if (soldemexPointer == SoldemexPointer.None)
                return null;

            // Each conversion builds a new wrapper; wrappers share equality by pointer, not
            // identity.
            return NObject.GetSoldemexObject((long)soldemexPointer);
        }

        /// <summary>
        /// checks two SoldemexObjects for equality.
        /// </summary>
        public static bool operator ==(NObject obj1, NObject obj2)
        {
            // Object.Equals handles nulls on either side before calling the virtual Equals.
            return Object.Equals(obj1, obj2);
        }

        /// <summary>
        /// checkst two SoldemexObjects for inequality.
        /// </summary>
        public static bool operator !=(NObject obj1, NObject obj2)
        {
            return !(obj1 == obj2);
        }

        #endregion // Operators

        #region static Methods

        /// <summary>
        /// Gets the type of a soldemex object and if this object is a NRecord the description type is returned in the out parameter
        /// </summary>
        /// <param name="soldemexPointer">the soldemex pointer to check</param>
        /// <returns>the type of the soldemex object referenced by the nap apointer or if the soldemex pointer is not valid InvalidReferenceNumber</returns>
        public static NObjectType GetSoldemexObjectType(long soldemexPointer, out NDescriptionType descriptionType, out long recordOwner)
        {
            descriptionType = NDescriptionType.None;
            recordOwner = (long)SoldemexPointer.None;

            if (!NativeAccess.DMWrapper.CheckReferenceNumber((SoldemexPointer)soldemexPointer))
                return NObjectType.InvalidReferenceNumber;

            // A record's owner differs from itself; a description owns itself, so equal pointers
            // mean a description.
            if (NativeAccess.DMWrapper.GetRecordOwner((SoldemexPointer)soldemexPointer) != (SoldemexPointer)soldemexPointer)
            {
                recordOwner = (long)NativeAccess.DMWrapper.GetRecordOwner((SoldemexPointer)soldemexPointer);
                // For a record, the description type is read from its owning description, not from
                // the record.
                descriptionType = (NDescriptionType)NativeAccess.DMWrapper.GetDescriptionType((SoldemexPointer)recordOwner);
                return (NObjectType)NativeAccess.DMWrapper.GetRecordType((SoldemexPointer)soldemexPointer);
            }
            else
            {
                descriptionType = (NDescriptionType)NativeAccess.DMWrapper.GetDescriptionType((SoldemexPointer)soldemexPointer);
                return NObjectType.Description;
            }
        }

        /// <summary>
        /// Creates the fitting soldemex object for the given soldemex pointer and retrieves all needed information automatically <see cref="GetSoldemexObjectType"/>
        /// </summary>
        /// <param name="soldemexPointer">The soldemex pointer who's referenced soldemex object will be retrieved</param>
        /// <returns>An object of type NDescription or NRecord (if the referenced object is a record)</returns>
        /// <exception cref="ApplicationException">Thrown, when the soldemex pointer does not point to a valid soldemex object</exception>
        public static NObject GetSoldemexObject(long soldemexPointer)
        {
            NDescriptionType descriptionType;
            long recordOwner;

            NObjectType type = NObject.GetSoldemexObjectType(soldemexPointer, out descriptionType, out recordOwner);

            switch (type)
            {
                case NObjectType.InvalidReferenceNumber:
                    // An unknown reference throws here, whereas GetSoldemexObjectType reports it as
                    // a value.
                    throw new ApplicationException("invalid reference number " + soldemexPointer);

                case NObjectType.Description:
                    return new NDescription(soldemexPointer);

                case NObjectType.IntegerRecord:
                    return new NIntegerRecord(soldemexPointer);

                case NObjectType.DoubleRecord:
                    return new NDoubleRecord(soldemexPointer);

                case NObjectType.StringRecord:
                    return new NStringRecord(soldemexPointer);

                default:
                    throw new ApplicationException(string.Format("Invalid type identifier '{0}'.", type));
            }
        }

        #endregion // static Methods
    }

}
