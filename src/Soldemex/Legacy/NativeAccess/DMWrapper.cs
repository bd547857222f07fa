/*
 * Gives managed code synchronous access to a native store of descriptions and records, each
 * addressed by a SoldemexPointer handle, with typed element reads and writes, searching, resizing
 * and deletion. Every native call follows the same sequence: SOLDEMEXApiUtils.CheckThreadAccess
 * runs first, then the DMWrapperPINVOKE entry point, then ERExt.GetErrorInfoAndResetErrorState
 * collects the error info for that call, and a SoldemexNativeException is thrown when the reported
 * level is 3 or higher. Methods that take a string argument also rethrow any exception queued in
 * DMWrapperPINVOKE.SWIGPendingException before the error info is read. String results come back
 * through a StringTransporter whose address the native call receives, and real arrays are narrowed
 * to or widened from float buffers on the stack. The overloads at the end wrap the out-parameter
 * methods so callers can get results as return values, object arrays or the first slot of a passed
 * array.
 */
namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Holds no fields, so nothing is shared between calls on the managed side; the only state that
    /// links one call to the next is the native error info that each method reads right after its
    /// own native call.
    /// </summary>
    internal static class DMWrapper
    {
        /// <summary>
        /// Reads one element of intrec as a 64-bit value. This method and the next few that take no
        /// address pass the handle to the native side by value, while the unsafe methods further
        /// down pass the address of their local handle copy instead.
        /// </summary>
        internal static long GetLong(SoldemexPointer intrec, int index)
        {
            // Runs before any native work, so if the check throws, the native call is never made
            // and no error info is read.
            SOLDEMEXApiUtils.CheckThreadAccess();

            long ret = DMWrapperPINVOKE.GetLong(intrec, index);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            // Collects the message, the level and the native source position reported for the call
            // just made; these four values are exactly the arguments given to the exception below.
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            // Levels below 3, for example 0, 1 or 2, pass silently and the native result is
            // returned as is; a level of 3 or more aborts with the native message and position,
            // and the value in ret is discarded.
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Returns the handle that the native side hands back for index in intrec;
        /// SetSoldemexPointerInIntRec takes the same intrec and index pair plus a value to write.
        /// </summary>
        internal static SoldemexPointer GetSoldemexPointer(SoldemexPointer intrec, int index)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.GetSoldemexPointer(intrec, index);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Passes intrec, index and value straight through. There is no return value, so a failed
        /// write shows up only through the error level checked after the call.
        /// </summary>
        internal static void SetSoldemexPointerInIntRec(SoldemexPointer intrec, int index, SoldemexPointer value)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.SetSoldemexPointerInIntRec(intrec, index, value);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// targetBuffer is handed to the native call as is, together with the start index and
        /// count; nothing here compares its length with count or checks it for null, so sizing it
        /// is left to the caller.
        /// </summary>
        internal static void GetIntRecContentsAsLongs(SoldemexPointer intrec, int startIindexOneBased, int count, long[] targetBuffer)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.GetIntRecContentsAsLongs(intrec, startIindexOneBased, count, targetBuffer);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Takes the description handle by value and returns the native count without any
        /// adjustment.
        /// </summary>
        internal static int getDescriptionRecordCount(SoldemexPointer descPtr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.getDescriptionRecordCount(descPtr);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Creates a native description from a name and an int type code and returns the handle the
        /// native side produces.
        /// </summary>
        internal static SoldemexPointer CreateDescription(string name, int type)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.CreateDescription(name, type);
            // Because a string is marshalled for this call, the binding layer may have queued a
            // managed exception; it is rethrown before the error info is read. Only the methods
            // that take string arguments carry this check.
            if (DMWrapperPINVOKE.SWIGPendingException.Pending) throw DMWrapperPINVOKE.SWIGPendingException.Retrieve();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Asks the native side for a name derived from pref and delivers it through dname.
        /// </summary>
        unsafe internal static void GetUniqueName(string pref, out string dname)
        {
            // Created outside the try so that the finally block can always convert it, whichever
            // step fails.
            StringTransporter stringbuf = new StringTransporter();
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();

                // &stringbuf is a raw pointer to this stack local, valid only while the method
                // runs; the native call fills the transporter through it, which is why the method
                // is marked unsafe.
                DMWrapperPINVOKE.GetUniqueName(pref, (System.IntPtr)(&stringbuf));
                if (DMWrapperPINVOKE.SWIGPendingException.Pending) throw DMWrapperPINVOKE.SWIGPendingException.Retrieve();
                string msg;
                int procReturnValue, lineNumberInC, fileIndex;
                ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                if (procReturnValue >= 3)
                    throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            }
            finally
            {
                // Runs on every exit path, including after the thread check, the pending exception
                // or the error check has thrown, so the caller's out variable is assigned whatever
                // the transporter holds at that moment.
                dname = stringbuf.ToString();
            }
        }

        /// <summary>
        /// Passes the address of the parameter's local copy, not of the caller's variable, so the
        /// caller's own SoldemexPointer value is left as it was, whatever the native side does
        /// through that address.
        /// </summary>
        unsafe internal static void DeleteDescription(SoldemexPointer descr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.DeleteDescription((System.IntPtr)(&descr));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Same address-of-copy convention as DeleteDescription. Nothing is returned, so success is
        /// known only from the absence of an exception.
        /// </summary>
        unsafe internal static void ProtectDescription(SoldemexPointer descr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.ProtectDescription((System.IntPtr)(&descr));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Same shape as ProtectDescription: the handle goes in by address, and only the error
        /// level reports the outcome.
        /// </summary>
        unsafe internal static void EmptyDescription(SoldemexPointer descr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.EmptyDescription((System.IntPtr)(&descr));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Passes the description by address and recnr by value, and returns the native count
        /// unchanged.
        /// </summary>
        unsafe internal static int RecordCount(SoldemexPointer descr, int recnr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.RecordCount((System.IntPtr)(&descr), recnr);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Same transporter pattern as GetUniqueName but without the pending-exception check,
        /// because no string is passed into the native call.
        /// </summary>
        unsafe internal static void GetDescriptionName(SoldemexPointer descr, out string name)
        {
            StringTransporter stringbuf = new StringTransporter();
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();

                DMWrapperPINVOKE.GetDescriptionName((System.IntPtr)(&descr), (System.IntPtr)(&stringbuf));
                string msg;
                int procReturnValue, lineNumberInC, fileIndex;
                ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                if (procReturnValue >= 3)
                    throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            }
            finally
            {
                // Assigned in finally so that the out variable is set even when an exception
                // leaves the method.
                name = stringbuf.ToString();
            }
        }

        /// <summary>
        /// Returns the native int as it comes back, with no conversion to a managed date type.
        /// </summary>
        unsafe internal static int GetDescriptionDate(SoldemexPointer descr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.GetDescriptionDate((System.IntPtr)(&descr));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Returns the native type code as a plain int.
        /// </summary>
        unsafe internal static int GetDescriptionType(SoldemexPointer descr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.GetDescriptionType((System.IntPtr)(&descr));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Looks up a description by name. No not-found handling is added here: whatever handle the
        /// native side returns is passed on unless the error level reaches 3.
        /// </summary>
        internal static SoldemexPointer FindDescription(string name)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.FindDescription(name);
            // The name is marshalled as a string, so a queued binding exception is checked before
            // the error info.
            if (DMWrapperPINVOKE.SWIGPendingException.Pending) throw DMWrapperPINVOKE.SWIGPendingException.Retrieve();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// descr and loc both go to the native side as addresses of local copies, while recnr,
        /// rtype and rsize go by value; the new record's handle is the return value.
        /// </summary>
        unsafe internal static SoldemexPointer CreateRecord(SoldemexPointer descr, int recnr, int rtype, int rsize, SoldemexPointer loc)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.CreateRecord((System.IntPtr)(&descr), recnr, rtype, rsize, (System.IntPtr)(&loc));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// As with DeleteDescription, the caller's handle variable is not changed by this call.
        /// </summary>
        unsafe internal static void DeleteRecord(SoldemexPointer rec)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.DeleteRecord((System.IntPtr)(&rec));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Passes owner and rec by address and the count c by value, all unchecked.
        /// </summary>
        unsafe internal static void DeleteRecords(SoldemexPointer owner, SoldemexPointer rec, int c)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.DeleteRecords((System.IntPtr)(&owner), (System.IntPtr)(&rec), c);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// The new size is passed through without a range check; an invalid size shows up only
        /// through the error level.
        /// </summary>
        unsafe internal static void SetRecordSize(SoldemexPointer rec, int sizep)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.SetRecordSize((System.IntPtr)(&rec), sizep);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// index and n are passed through without checks, so any range problem surfaces only
        /// through the error level and the resulting exception.
        /// </summary>
        unsafe internal static void InsertOrRemoveElements(SoldemexPointer rec, int index, int n)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.InsertOrRemoveElements((System.IntPtr)(&rec), index, n);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Returns a record handle and writes a record number through recnr. Since recnr is a
        /// by-reference out parameter filled by the native call, the caller's variable already
        /// holds the native value even if the error check then throws.
        /// </summary>
        unsafe internal static SoldemexPointer GetFirstLastRecord(SoldemexPointer descr, out int recnr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.GetFirstLastRecord((System.IntPtr)(&descr), out recnr);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Passes descr by address and recnr by value and returns the handle the native side
        /// selects.
        /// </summary>
        unsafe internal static SoldemexPointer GetRecord(SoldemexPointer descr, int recnr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.GetRecord((System.IntPtr)(&descr), recnr);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Returns a handle and an extra int in res; the object-array and int-array overloads at
        /// the end repackage that pair.
        /// </summary>
        unsafe internal static SoldemexPointer NextRecord(SoldemexPointer rec, int recnr, out int res)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.NextRecord((System.IntPtr)(&rec), recnr, out res);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Takes rec, recnr and n and returns the handle the native side selects; no bounds are
        /// checked here.
        /// </summary>
        unsafe internal static SoldemexPointer GetRecordAt(SoldemexPointer rec, int recnr, int n)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.GetRecordAt((System.IntPtr)(&rec), recnr, n);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Like the getters and setters that follow, this passes the address of the local handle
        /// copy and reads or writes one int or handle, then applies the shared error check.
        /// </summary>
        unsafe internal static int GetRecordSize(SoldemexPointer rec)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.GetRecordSize((System.IntPtr)(&rec));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Returns the native record number unchanged; SetRecordNumber below writes the same kind
        /// of value.
        /// </summary>
        unsafe internal static int GetRecordNumber(SoldemexPointer rec)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.GetRecordNumber((System.IntPtr)(&rec));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// No return value, so a rejected recnr is visible only through the exception.
        /// </summary>
        unsafe internal static void SetRecordNumber(SoldemexPointer rec, int recnr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.SetRecordNumber((System.IntPtr)(&rec), recnr);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Returns the native record type code as a plain int.
        /// </summary>
        unsafe internal static int GetRecordType(SoldemexPointer rec)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.GetRecordType((System.IntPtr)(&rec));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Returns the owner handle that the native side reports for rec.
        /// </summary>
        unsafe internal static SoldemexPointer GetRecordOwner(SoldemexPointer rec)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = DMWrapperPINVOKE.GetRecordOwner((System.IntPtr)(&rec));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// rec1 and rec2 are passed in this order, each as the address of a local copy.
        /// </summary>
        unsafe internal static void CopyRecord(SoldemexPointer rec1, SoldemexPointer rec2)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.CopyRecord((System.IntPtr)(&rec1), (System.IntPtr)(&rec2));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// All three handles are passed by address in the order given, with no checks on them here.
        /// </summary>
        unsafe internal static void MoveRecords(SoldemexPointer rec1, SoldemexPointer rec2, SoldemexPointer rec)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.MoveRecords((System.IntPtr)(&rec1), (System.IntPtr)(&rec2), (System.IntPtr)(&rec));
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Writes one 32-bit int at index. Compare GetLong, which reads 64-bit values and takes its
        /// handle by value.
        /// </summary>
        unsafe internal static void SetIntRecElement(SoldemexPointer rec, int index, int value)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.SetIntRecElement((System.IntPtr)(&rec), index, value);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// The managed int array goes to the native call directly with i and n, with no
        /// intermediate copy, unlike PutRealArray.
        /// </summary>
        unsafe internal static void PutIntArray(SoldemexPointer rec, int i, int n, int[] array)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.PutIntArray((System.IntPtr)(&rec), i, n, array);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// The value is passed as a double; only the array paths PutRealArray and GetReals go
        /// through float.
        /// </summary>
        unsafe internal static void SetRealRecElement(SoldemexPointer rec, int index, double value)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.SetRealRecElement((System.IntPtr)(&rec), index, value);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Writes a string element; the string argument is why a queued binding exception is
        /// checked next.
        /// </summary>
        unsafe internal static void SetStringRecElement(SoldemexPointer rec, int index, string s)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.SetStringRecElement((System.IntPtr)(&rec), index, s);
            if (DMWrapperPINVOKE.SWIGPendingException.Pending) throw DMWrapperPINVOKE.SWIGPendingException.Retrieve();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Narrows the doubles into a float buffer on the stack and passes that buffer's address.
        /// The buffer is sized by array.Length, not by n, and every element is converted even when
        /// n is smaller.
        /// </summary>
        unsafe internal static void PutRealArray(SoldemexPointer rec, int i, int n, double[] array)
        {
            // Reading array.Length here means a null array throws NullReferenceException before
            // the thread check runs. The buffer takes 4 bytes per element and is freed when the
            // method returns.
            float* bufferfloat = stackalloc float[array.Length];
            // make a copy of the array into bufferfloat, convert from double to float
            for (int ii = 0; ii < array.Length; ii++) bufferfloat[ii] = (float)array[ii];

            SOLDEMEXApiUtils.CheckThreadAccess();

            // The native side sees only the rounded floats: for example 0.1 arrives as
            // 0.100000001490116, and a value beyond float range such as 1e40 arrives as infinity.
            DMWrapperPINVOKE.PutRealArray((System.IntPtr)(&rec), i, n, (System.IntPtr)bufferfloat);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Returns one int element directly, with no buffer involved.
        /// </summary>
        unsafe internal static int GetInteger(SoldemexPointer rec, int index)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.GetInteger((System.IntPtr)(&rec), index);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// The managed int array is passed as is, with no copy, no null check and no check of its
        /// length against n.
        /// </summary>
        unsafe internal static void GetIntegers(SoldemexPointer rec, int i, int n, int[] array)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.GetIntegers((System.IntPtr)(&rec), i, n, array);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Returns a double directly; only GetReals goes through a float buffer.
        /// </summary>
        unsafe internal static double GetReal(SoldemexPointer rec, int index)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            double ret = DMWrapperPINVOKE.GetReal((System.IntPtr)(&rec), index);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Reads through a float buffer sized by array.Length and then widens every element into
        /// array, so array.Length, not n, decides how many values are copied back.
        /// </summary>
        unsafe internal static void GetReals(SoldemexPointer rec, int i, int n, double[] array)
        {
            // array.Length is read before the try, so a null array fails here before any native
            // work and before the finally block exists.
            float* floatbuffer = stackalloc float[array.Length];
            // The copy-back sits in finally, so array is overwritten even when the thread check or
            // the native call throws. Widening keeps each float's exact value, so a stored 0.1f
            // comes back as 0.100000001490116.
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();

                // The native side receives only the buffer address, i and n; it never sees array
                // itself.
                DMWrapperPINVOKE.GetReals((System.IntPtr)(&rec), i, n, (System.IntPtr)floatbuffer);
                string msg;
                int procReturnValue, lineNumberInC, fileIndex;
                ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                if (procReturnValue >= 3)
                    throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            }
            finally
            {
                // make a copy of the float buffer into the DOUBLE buffer
                for (int ii = 0; ii < array.Length; ii++) array[ii] = floatbuffer[ii];
            }
        }

        /// <summary>
        /// Reads the string at index through a transporter, the same pattern as GetDescriptionName,
        /// and assigns s in finally so that it is set on every exit.
        /// </summary>
        unsafe internal static void GetStringRecElem(SoldemexPointer rec, int index, out string s)
        {
            StringTransporter stringbuf = new StringTransporter();
            try
            {
                SOLDEMEXApiUtils.CheckThreadAccess();

                DMWrapperPINVOKE.GetStringRecElem((System.IntPtr)(&rec), index, (System.IntPtr)(&stringbuf));
                string msg;
                int procReturnValue, lineNumberInC, fileIndex;
                ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                if (procReturnValue >= 3)
                    throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            }
            finally
            {
                s = stringbuf.ToString();
            }
        }

        /// <summary>
        /// Returns the native search result as an int; the value returned when nothing is found is
        /// decided natively and passed through untouched.
        /// </summary>
        unsafe internal static int FindStringInRecord(SoldemexPointer rec, string s)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.FindStringInRecord((System.IntPtr)(&rec), s);
            if (DMWrapperPINVOKE.SWIGPendingException.Pending) throw DMWrapperPINVOKE.SWIGPendingException.Retrieve();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Same search, with the start index i0 passed through unchecked.
        /// </summary>
        unsafe internal static int FindStringInRecordStartAtIndex(SoldemexPointer rec, string s, int i0)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.FindStringInRecordStartAtIndex((System.IntPtr)(&rec), s, i0);
            if (DMWrapperPINVOKE.SWIGPendingException.Pending) throw DMWrapperPINVOKE.SWIGPendingException.Retrieve();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Integer counterpart of FindStringInRecord; no string is marshalled, so there is no
        /// pending-exception check.
        /// </summary>
        unsafe internal static int FindIntegerInRecord(SoldemexPointer rec, int i)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.FindIntegerInRecord((System.IntPtr)(&rec), i);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Same integer search, starting from index.
        /// </summary>
        unsafe internal static int FindIntegerInRecordStartAtIndex(SoldemexPointer rec, int i, int index)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.FindIntegerInRecordStartAtIndex((System.IntPtr)(&rec), i, index);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Passes r and tol as doubles with no narrowing, although the array methods above exchange
        /// floats with the native side.
        /// </summary>
        unsafe internal static int FindRealInRecord(SoldemexPointer rec, double r, double tol)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.FindRealInRecord((System.IntPtr)(&rec), r, tol);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Tolerance search that starts from i; all arguments are passed through as given.
        /// </summary>
        unsafe internal static int FindRealInRecordStartAtIndex(SoldemexPointer rec, double r, double tol, int i)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = DMWrapperPINVOKE.FindRealInRecordStartAtIndex((System.IntPtr)(&rec), r, tol, i);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Takes no handle, so no address is needed and the method is not marked unsafe; lc is
        /// passed through and nothing is returned.
        /// </summary>
        internal static void PrintFreeStorageStatistics(int lc)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            DMWrapperPINVOKE.PrintFreeStorageStatistics(lc);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Turns the native int into a bool: 0 gives false, and any other value, for example 1 or
        /// -1, gives true.
        /// </summary>
        unsafe internal static bool CheckReferenceNumber(SoldemexPointer refnr)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int returnIntValue = DMWrapperPINVOKE.CheckReferenceNumber((System.IntPtr)(&refnr));
            bool ret = (returnIntValue != 0);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Same int-to-bool rule as CheckReferenceNumber, with type passed through for the native
        /// check.
        /// </summary>
        unsafe internal static bool CheckReferenceNumberType(SoldemexPointer refnr, int type)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int returnIntValue = DMWrapperPINVOKE.CheckReferenceNumberType((System.IntPtr)(&refnr), type);
            bool ret = (returnIntValue != 0);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /*  Overloaded method GetUniqueName */

        internal static string GetUniqueName(string pref)
        {
            // Returning form of GetUniqueName: it calls the out-parameter version and hands back
            // its string.
            string ret;
            GetUniqueName(pref, out ret);
            return ret;
        }

        /// <summary>
        /// Array-slot form. Only dname[0] is written, and only after the native call has succeeded;
        /// a null or empty dname throws only after the native work is already done.
        /// </summary>
        internal static void GetUniqueName(string pref, string[] dname)
        {
            string outdname;
            GetUniqueName(pref, out outdname);
            dname[0] = outdname;
        }

        /*  Overloaded method GetDescriptionName */

        internal static string GetDescriptionName(SoldemexPointer descr)
        {
            // Returning form of GetDescriptionName over the out-parameter version.
            string ret;
            GetDescriptionName(descr, out ret);
            return ret;
        }

        /// <summary>
        /// Writes the name into name[0]; a null or empty array fails only after the native read has
        /// happened.
        /// </summary>
        internal static void GetDescriptionName(SoldemexPointer descr, string[] name)
        {
            string outname;
            GetDescriptionName(descr, out outname);
            name[0] = outname;
        }

        /*  Overloaded method GetFirstLastRecord */

        internal static object[] GetFirstLastRecord(SoldemexPointer descr)
        {
            // Packs the result into a two-element object array, with the handle at index 0 and the
            // boxed record number at index 1, so callers must cast both back.
            int recnr;
            SoldemexPointer ret = GetFirstLastRecord(descr, out recnr);
            return new object[]{ ret, recnr };
        }

        /// <summary>
        /// Writes the record number into recnr[0] and returns the handle; the array must have at
        /// least one slot.
        /// </summary>
        internal static SoldemexPointer GetFirstLastRecord(SoldemexPointer descr, int[] recnr)
        {
            int outrecnr;
            SoldemexPointer ret = GetFirstLastRecord(descr, out outrecnr);
            recnr[0] = outrecnr;
            return ret;
        }

        /*  Overloaded method NextRecord */

        internal static object[] NextRecord(SoldemexPointer rec, int recnr)
        {
            // Returns the pair as a two-element object array: the handle at index 0 and the boxed
            // res at index 1.
            int res;
            SoldemexPointer ret = NextRecord(rec, recnr, out res);
            return new object[]{ ret, res };
        }

        /// <summary>
        /// Writes res into res[0] and returns the handle; a null or empty array throws after the
        /// native step has run.
        /// </summary>
        internal static SoldemexPointer NextRecord(SoldemexPointer rec, int recnr, int[] res)
        {
            int outres;
            SoldemexPointer ret = NextRecord(rec, recnr, out outres);
            res[0] = outres;
            return ret;
        }

        /*  Overloaded method GetStringRecElem */
        
        internal static string GetStringRecElem(SoldemexPointer rec, int index)
        {
            // Returning form of GetStringRecElem over the out-parameter version.
            string s;
            GetStringRecElem(rec, index, out s);
            return s;
        }

        /// <summary>
        /// Writes the element into s[0] only; any further slots of s are left untouched.
        /// </summary>
        internal static void GetStringRecElem(SoldemexPointer rec, int index, string[] s)
        {
            string outs;
            GetStringRecElem(rec, index, out outs);
            s[0] = outs;
        }
    }
}
