/*
 * Exercises the managed wrappers against a native host library loaded as "napaapi", whose extra
 * stub entry points let each test inject an open error, fire host events, count registrations,
 * drive the debug log and watcher, and reset state. Most tests open an Engine in a using block, so
 * the host is open for every wrapper call inside and closed again before the final assertions. The
 * factory test instead opens and closes the shared NativeSoldemex singleton itself. Host state
 * such as the error state and the event registrations carries across calls, so several checks
 * compare against values read earlier.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Soldemex;
using Soldemex.Legacy;
using Soldemex.Debugging.DM;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;
using Xunit;

namespace GartaVia.Tests
{
    public class NativeTests
    {
        /// <summary>
        /// Returns the number of bytes written into buf, and the caller uses that count as the
        /// length when decoding the user id.
        /// </summary>
        [DllImport("napaapi")]
        private static extern int napaapi_stub_UserId(byte[] buf, int size);

        [DllImport("napaapi")]
        private static extern int napaapi_stub_DotNetInBusiness();

        [DllImport("napaapi")]
        private static extern int MNWrapper_isSoldemexInitialized();

        /// <summary>
        /// Arms the stub so that the next open fails with the given error code.
        /// </summary>
        [DllImport("napaapi")]
        private static extern void napaapi_stub_SetNextOpenError(int ecode);

        [DllImport("napaapi")]
        private static extern int napaapi_stub_RegisteredCallbackCount();

        [DllImport("napaapi")]
        private static extern int napaapi_stub_Reset();

        /// <summary>
        /// Returns how many listeners are registered with the host for the given event number.
        /// </summary>
        [DllImport("napaapi")]
        private static extern int napaapi_stub_EventRefCount(int ev);

        /// <summary>
        /// Sends the event to the host with pardes as its parameter description and returns the
        /// stub's result, which is 1 in the event test.
        /// </summary>
        [DllImport("napaapi")]
        private static extern int napaapi_stub_FireEvent(int ev, SoldemexPointer pardes);

        [DllImport("napaapi")]
        private static extern int napaapi_stub_WriteToConsole(string text, int listclass);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_DebugLogSetDetailLevel(int level);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_DebugLogStartSection(string name, int level);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_DebugLogWriteAttribute(string name, string value, int level);

        [DllImport("napaapi")]
        private static extern void napaapi_stub_DebugLogEndSection(string name, int level);

        /// <summary>
        /// The op string selects the watcher operation, and reference and access are passed to it.
        /// </summary>
        [DllImport("napaapi")]
        private static extern int napaapi_stub_DMWatcher(string op, int reference, int access);

        [Fact]
        public void OpensAndClosesTheEngineOnTheThreadThatOpenedIt()
        {
            // Stays null if the worker thread's call does not throw, and the type assertion after
            // the using block then fails.
            Exception fromOtherThread = null;
            using (var engine = new Engine())
            {
                Assert.True(APIExt.IsSoldemexOpened);
                Assert.Equal(1, MNWrapper_isSoldemexInitialized());
                Assert.Equal(1, napaapi_stub_DotNetInBusiness());
                // The user id must fit in these 64 bytes.
                var user = new byte[64];
                Assert.Equal("tester", System.Text.Encoding.UTF8.GetString(user, 0, napaapi_stub_UserId(user, user.Length)));
                Assert.StartsWith("tester", engine.RunId);
                // A second open while the engine is open does not start a new run and returns the
                // current run id.
                Assert.Equal(engine.RunId, APIExt.OpenSoldemex("other", "", "l", "s", "n", "i"));
                Assert.Equal(2015, JSoldemexExt.ReleaseYear);

                // The exception is caught and stored rather than asserted in the thread, so the
                // test checks it on its own thread.
                var other = new Thread(() =>
                {
                    try { var year = JSoldemexExt.ReleaseYear; }
                    catch (Exception e) { fromOtherThread = e; }
                });
                other.Start();
                // Join makes sure fromOtherThread is set before it is read.
                other.Join();
            }
            // These checks run after the engine is disposed, and a closed host gives a different
            // message from the wrong-thread error.
            Assert.IsType<InvalidOperationException>(fromOtherThread);
            Assert.Contains("same thread", fromOtherThread.Message);
            Assert.False(APIExt.IsSoldemexOpened);
            Assert.Equal(0, MNWrapper_isSoldemexInitialized());
            var closed = Assert.Throws<InvalidOperationException>(() => JSoldemexExt.ReleaseYear);
            Assert.Equal("Soldemex is not opened.", closed.Message);
        }
    
        [Fact]
        public void OpensAndClosesThroughTheSoldemexFactory()
        {
            // DefaultInstance returns the same object on each read, so the open state is shared
            // with any other user of the factory.
            var soldemex = (NativeSoldemex)SoldemexFactory.DefaultInstance;
            Assert.Same(soldemex, SoldemexFactory.DefaultInstance);
            Assert.False(soldemex.IsOpen());
            // Only four of the parameters are given here, and without USERID the open throws
            // MissingParameterException.
            var paras = new C5.HashDictionary<object, object>();
            paras.Add(NativeSoldemex.LICENSE_FILE, "licence");
            paras.Add(NativeSoldemex.SYSDB, "sysdb");
            paras.Add(NativeSoldemex.NAPADB, "napadb");
            paras.Add(NativeSoldemex.IOF, "iof");
            Assert.Throws<MissingParameterException>(() => soldemex.Open(paras));

            paras.Add(NativeSoldemex.USERID, "tester");
            soldemex.Open(paras);
            try
            {
                Assert.True(soldemex.IsOpen());
                // The run id starts with the upper-case form of the user id that was passed in.
                Assert.StartsWith("TESTER", soldemex.RunID);
                // Opening registers one listener for MN_OPENPROJECT, and closing removes it again.
                Assert.Equal(1, napaapi_stub_EventRefCount(SoldemexNativeEventArgs.MN_OPENPROJECT));
                Assert.Throws<InvalidOperationException>(() => soldemex.Open(paras));
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the shared instance
                // open for later tests.
                soldemex.Close();
            }
            Assert.False(soldemex.IsOpen());
            Assert.False(APIExt.IsSoldemexOpened);
            Assert.Equal(0, napaapi_stub_EventRefCount(SoldemexNativeEventArgs.MN_OPENPROJECT));
        }

        [Fact]
        public void HostErrorsBecomeSoldemexNativeExceptionsWithTheirMessage()
        {
            napaapi_stub_SetNextOpenError(10236);
            var refused = Assert.Throws<SoldemexNativeException>(() => new Engine());
            // The message has the form "code : host text", and the category and subsystem come
            // from the same host error.
            Assert.Equal("10236 : user check failed", refused.Message);
            Assert.Equal(3, refused.SoldemexErrorCategory);
            Assert.Equal(41, refused.SoldemexSubsysID);
            Assert.False(APIExt.IsSoldemexOpened);

            // The injected error applies to one open only, so this open succeeds.
            using (new Engine())
            {
                // 999 is not a valid reference, so the host reports code 12000 in subsystem 12,
                // and the error state is 0 again after the exception.
                var bad = Assert.Throws<SoldemexNativeException>(() => DMWrapper.GetRecordSize((SoldemexPointer)999L));
                Assert.Equal(12000, bad.SoldemexErrorCode);
                Assert.Equal(12, bad.SoldemexSubsysID);
                Assert.Equal(0, ER.ErrorState);

                // A category 3 error raised on the host makes the next wrapper call throw with the
                // message "text : code : host text".
                ER.RaiseError(3, 12002, 12, "bad index");
                Assert.Equal(new[] { 3, 12002, 12 }, ER.GetErrorInfo(false));
                var raised = Assert.Throws<SoldemexNativeException>(() => JSoldemexExt.ReleaseYear);
                Assert.Equal("bad index : 12002 : incorrect index", raised.Message);

                // A category 2 warning does not make the call throw, and ResetErrorState returns
                // that category.
                ER.RaiseError(2, 500, 12, "only a warning");
                Assert.Equal(2015, JSoldemexExt.ReleaseYear);
                Assert.Equal(2, ER.ResetErrorState());
            }
        }
    
        [Fact]
        public void WritesAndReadsBackADescriptionWithIntRealAndStringRecordsThroughDMWrapperAndDMExt()
        {
            using (new Engine())
            {
                // A new description is its own record owner.
                SoldemexPointer d = DMWrapper.CreateDescription("NATIVE_RECORDS", -2);
                Assert.Equal(d, DMWrapper.FindDescription("NATIVE_RECORDS"));
                Assert.Equal(d, DMWrapper.GetRecordOwner(d));

                // Creates record number 5 with two int elements. Element indexes start at 1.
                SoldemexPointer ints = DMWrapper.CreateRecord(d, 5, SFConstants.TYPE_INT, 2, SoldemexPointer.None);
                DMWrapper.SetIntRecElement(ints, 1, 42);
                DMWrapper.SetSoldemexPointerInIntRec(ints, 2, d);
                SoldemexPointer reals = DMWrapper.CreateRecord(d, 7, SFConstants.TYPE_REAL, 3, (SoldemexPointer)(-1L));
                DMWrapper.SetRealRecElement(reals, 2, 1.5);
                // Writes one value at index 3. The read-back equals (double)0.1f, so the value is
                // stored in single precision, and index 1, which is never written, reads back as
                // 0.
                DMWrapper.PutRealArray(reals, 3, 1, new[] { 0.1 });
                SoldemexPointer strings = DMWrapper.CreateRecord(d, 7, SFConstants.TYPE_STRING, 1, (SoldemexPointer)(-1L));
                DMWrapper.SetStringRecElement(strings, 1, "Kiel \u00e4");

                // Counts all three records of the description.
                Assert.Equal(3, DMWrapper.RecordCount(d, 0));
                Assert.Equal(ints, DMWrapper.GetRecord(d, 5));
                // Two records share number 7, and index 2 selects the second of them, the string
                // record.
                Assert.Equal(strings, DMWrapper.GetRecordAt(d, 7, 2));
                Assert.Equal(42, DMWrapper.GetInteger(ints, 1));
                Assert.Equal(d, DMWrapper.GetSoldemexPointer(ints, 2));
                var values = new double[3];
                DMWrapper.GetReals(reals, 1, 3, values);
                Assert.Equal(new[] { 0, 1.5, (double)0.1f }, values);
                Assert.Equal(SFConstants.TYPE_REAL, DMWrapper.GetRecordType(reals));
                Assert.Equal("Kiel \u00e4", DMWrapper.GetStringRecElem(strings, 1));

                Assert.Equal(42, DMExt.GetIntRecordElement(ints, 1));
                // Elements 2 to 3 are read inclusively, which gives two values.
                Assert.Equal(new[] { 1.5, (double)0.1f }, DMExt.GetDoubles(reals, 2, 3));
                Assert.Equal("Kiel \u00e4", DMExt.GetString(strings, 1));
                Assert.Equal((int)NObjectType.DoubleRecord, DMExt.TypeInfo(reals));

                // Deleting the description also invalidates its records, as the check on reals
                // shows.
                DMWrapper.DeleteDescription(d);
                Assert.False(DMWrapper.CheckReferenceNumber(d));
                Assert.Equal(NObjectType.InvalidReferenceNumber, DM.GetInfo(reals, DM.INFO_TYPE));
                Assert.Equal(SoldemexPointer.None, DMWrapper.FindDescription("NATIVE_RECORDS"));
            }
        }
    
        [Fact]
        public void TheStartRegistersEveryProxyOfTheAssemblyWithTheHost()
        {
            // Runs the dispatcher's static constructor before the engine opens, so the count below
            // does not depend on whether another test has already used the type.
            RuntimeHelpers.RunClassConstructor(typeof(NativeEventDispatcher).TypeHandle);
            using (new Engine())
            {
                // 26 proxy callbacks of GartaViaSoldemexAssemblyInitializer and the 3 of the event dispatcher
                Assert.Equal(29, napaapi_stub_RegisteredCallbackCount());
            }
        }

        [Fact]
        public void AServiceFunctionAnswersThroughServiceFunctionUtil()
        {
            using (new Engine())
            {
                // Exists answers 0 or 1 rather than a bool.
                Assert.Equal(0, DB.Exists("NATIVE_SF"));
                SoldemexPointer d = DMWrapper.CreateDescription("NATIVE_SF", -2);
                Assert.Equal(1, DB.Exists("NATIVE_SF"));
                DMWrapper.DeleteDescription(d);

                // An unknown function name raises OPERATION_FAILED, which wraps the host's own
                // exception with code 19150.
                var failed = Assert.Throws<SoldemexNativeException>(() => ServiceFunctionUtil.InvokePlain(12, "NOSUCH", 1));
                Assert.Equal(SoldemexNativeException.OPERATION_FAILED, failed.SoldemexErrorCode);
                Assert.Equal(19150, ((SoldemexNativeException)failed.InnerException).SoldemexErrorCode);
            }
        }

        [Fact]
        public void AHostEventReachesItsListener()
        {
            using (new Engine())
            {
                SoldemexNativeEventArgs got = null;
                EventHandler<SoldemexNativeEventArgs> handler = (sender, e) => got = e;
                // The count is read first because other listeners may already be registered, so
                // the check is relative to this baseline.
                int registered = napaapi_stub_EventRefCount(10002);
                NativeEventDispatcher.RegisterHandler(10002, handler);
                Assert.Equal(registered + 1, napaapi_stub_EventRefCount(10002));

                // The type record {1, 2, 0} selects one parameter per index. Index 1 (type 1)
                // reads the real 2.5, index 2 (type 2) reads the string "x", and index 3 (type 0)
                // yields nothing, which gives {2.5, "x"}.
                SoldemexPointer pardes = DMWrapper.CreateDescription("NATIVE_EVENT", 0);
                SoldemexPointer types = DMWrapper.CreateRecord(pardes, 75002, SFConstants.TYPE_INT, 3, (SoldemexPointer)(-1L));
                DMWrapper.PutIntArray(types, 1, 3, new[] { 1, 2, 0 });
                SoldemexPointer numbers = DMWrapper.CreateRecord(pardes, 75003, SFConstants.TYPE_REAL, 3, (SoldemexPointer)(-1L));
                DMWrapper.SetRealRecElement(numbers, 1, 2.5);
                SoldemexPointer strings = DMWrapper.CreateRecord(pardes, 75004, SFConstants.TYPE_STRING, 3, (SoldemexPointer)(-1L));
                DMWrapper.SetStringRecElement(strings, 2, "x");
                Assert.Equal(1, napaapi_stub_FireEvent(10002, pardes));
                // The description is deleted before the checks, and the parameters the handler
                // received are still readable.
                DMWrapper.DeleteDescription(pardes);

                Assert.Equal(10002, got.EventNumber);
                Assert.Equal(new object[] { 2.5, "x" }, got.EventParameters);

                // Removing the handler brings the count back to the baseline.
                NativeEventDispatcher.RemoveHandler(10002, handler);
                Assert.Equal(registered, napaapi_stub_EventRefCount(10002));

                NativeConsoleWriteEventArgs line = null;
                // The handler is detached before the assertion, so only the single "hello" write
                // is captured.
                NativeEventDispatcher.ConsoleTextHandler writer = e => line = e;
                NativeEventDispatcher.TextWrittenToConsole += writer;
                napaapi_stub_WriteToConsole("hello", 1);
                NativeEventDispatcher.TextWrittenToConsole -= writer;
                Assert.Equal("hello", line.Text);
            }
        }

        [Fact]
        public void DebugLogWritesItsLogForTheHost()
        {
            // Makes sure TEMP is defined before the engine opens, filling it from the platform
            // temp path when it is absent.
            if (Environment.GetEnvironmentVariable("TEMP") == null)
                Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
            using (new Engine())
            {
                // With detail level 1, the level 2 section "Hidden" is left out of the file. Calc,
                // with its attribute, is written as a self-closing element indented by four
                // spaces.
                napaapi_stub_DebugLogSetDetailLevel(1);
                napaapi_stub_DebugLogStartSection("Calc", 1);
                napaapi_stub_DebugLogWriteAttribute("a", "1", 1);
                napaapi_stub_DebugLogStartSection("Hidden", 2);
                napaapi_stub_DebugLogEndSection("Calc", 1);
                napaapi_stub_DebugLogSetDetailLevel(0);
            }
            // The file is read after the engine is disposed.
            Assert.Equal(new[] { "<DebugLog>", "    <Calc a=\"1\"/>", "</DebugLog>" }, File.ReadAllLines(DebugLog.DebugFileName));
        }

        [Fact]
        public void TheDMWatcherRecordsAnAccessForTheHost()
        {
            using (new Engine())
            {
                // Add returns 0 on success. CheckAccessRight answers 1 for READ|WRITE because it
                // includes the watched READ, and 0 for WRITE alone.
                Assert.Equal(0, napaapi_stub_DMWatcher("Add", 4711, (int)AccessType.READ));
                Assert.Equal(1, napaapi_stub_DMWatcher("IsWatched", 4711, 0));
                Assert.Equal(1, napaapi_stub_DMWatcher("CheckAccessRight", 4711, (int)(AccessType.READ | AccessType.WRITE)));
                Assert.Equal(0, napaapi_stub_DMWatcher("CheckAccessRight", 4711, (int)AccessType.WRITE));

                // Adding the same reference twice leaves a category 3 OPERATION_FAILED error in
                // the host error state instead of throwing. The state is reset so that later calls
                // do not see it.
                napaapi_stub_DMWatcher("Add", 4711, (int)AccessType.READ);
                Assert.Equal(new[] { 3, SoldemexNativeException.OPERATION_FAILED, 0 }, ER.GetErrorInfo(false));
                ER.ResetErrorState();

                // Reset clears the watcher, so the reference is no longer watched.
                Assert.Equal(1, napaapi_stub_Reset());
                Assert.Equal(0, napaapi_stub_DMWatcher("IsWatched", 4711, 0));
            }
        }
    }
}
