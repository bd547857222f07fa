using System;
using System.Runtime.InteropServices;
using System.Threading;
using Soldemex;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Xunit;

namespace GartaVia.Tests
{
    public class NativeTests
    {
        [DllImport("napaapi")]
        private static extern int napaapi_stub_UserId(byte[] buf, int size);

        [DllImport("napaapi")]
        private static extern int napaapi_stub_DotNetInBusiness();

        [DllImport("napaapi")]
        private static extern int MNWrapper_isSoldemexInitialized();

        [DllImport("napaapi")]
        private static extern void napaapi_stub_SetNextOpenError(int ecode);

        [Fact]
        public void OpensAndClosesTheEngineOnTheThreadThatOpenedIt()
        {
            Exception fromOtherThread = null;
            using (var engine = new Engine())
            {
                Assert.True(APIExt.IsSoldemexOpened);
                Assert.Equal(1, MNWrapper_isSoldemexInitialized());
                Assert.Equal(1, napaapi_stub_DotNetInBusiness());
                var user = new byte[64];
                Assert.Equal("tester", System.Text.Encoding.UTF8.GetString(user, 0, napaapi_stub_UserId(user, user.Length)));
                Assert.StartsWith("tester", engine.RunId);
                Assert.Equal(engine.RunId, APIExt.OpenSoldemex("other", "", "l", "s", "n", "i"));
                Assert.Equal(2015, JSoldemexExt.ReleaseYear);

                var other = new Thread(() =>
                {
                    try { var year = JSoldemexExt.ReleaseYear; }
                    catch (Exception e) { fromOtherThread = e; }
                });
                other.Start();
                other.Join();
            }
            Assert.IsType<InvalidOperationException>(fromOtherThread);
            Assert.Contains("same thread", fromOtherThread.Message);
            Assert.False(APIExt.IsSoldemexOpened);
            Assert.Equal(0, MNWrapper_isSoldemexInitialized());
            var closed = Assert.Throws<InvalidOperationException>(() => JSoldemexExt.ReleaseYear);
            Assert.Equal("Soldemex is not opened.", closed.Message);
        }
    
        [Fact]
        public void HostErrorsBecomeSoldemexNativeExceptionsWithTheirMessage()
        {
            napaapi_stub_SetNextOpenError(10236);
            var refused = Assert.Throws<SoldemexNativeException>(() => new Engine());
            Assert.Equal("10236 : user check failed", refused.Message);
            Assert.Equal(3, refused.SoldemexErrorCategory);
            Assert.Equal(41, refused.SoldemexSubsysID);
            Assert.False(APIExt.IsSoldemexOpened);

            using (new Engine())
            {
                var bad = Assert.Throws<SoldemexNativeException>(() => DMWrapper.GetRecordSize((SoldemexPointer)999L));
                Assert.Equal(12000, bad.SoldemexErrorCode);
                Assert.Equal(12, bad.SoldemexSubsysID);
                Assert.Equal(0, ER.ErrorState);

                ER.RaiseError(3, 12002, 12, "bad index");
                Assert.Equal(new[] { 3, 12002, 12 }, ER.GetErrorInfo(false));
                var raised = Assert.Throws<SoldemexNativeException>(() => JSoldemexExt.ReleaseYear);
                Assert.Equal("bad index : 12002 : incorrect index", raised.Message);

                ER.RaiseError(2, 500, 12, "only a warning");
                Assert.Equal(2015, JSoldemexExt.ReleaseYear);
                Assert.Equal(2, ER.ResetErrorState());
            }
        }
    
        [Fact]
        public void WritesAndReadsBackADescriptionWithIntRealAndStringRecords()
        {
            using (new Engine())
            {
                SoldemexPointer d = DMWrapper.CreateDescription("NATIVE_RECORDS", -2);
                Assert.Equal(d, DMWrapper.FindDescription("NATIVE_RECORDS"));
                Assert.Equal(d, DMWrapper.GetRecordOwner(d));

                SoldemexPointer ints = DMWrapper.CreateRecord(d, 5, SFConstants.TYPE_INT, 2, SoldemexPointer.None);
                DMWrapper.SetIntRecElement(ints, 1, 42);
                DMWrapper.SetSoldemexPointerInIntRec(ints, 2, d);
                SoldemexPointer reals = DMWrapper.CreateRecord(d, 7, SFConstants.TYPE_REAL, 3, (SoldemexPointer)(-1L));
                DMWrapper.SetRealRecElement(reals, 2, 1.5);
                DMWrapper.PutRealArray(reals, 3, 1, new[] { 0.1 });
                SoldemexPointer strings = DMWrapper.CreateRecord(d, 7, SFConstants.TYPE_STRING, 1, (SoldemexPointer)(-1L));
                DMWrapper.SetStringRecElement(strings, 1, "Kiel \u00e4");

                Assert.Equal(3, DMWrapper.RecordCount(d, 0));
                Assert.Equal(ints, DMWrapper.GetRecord(d, 5));
                Assert.Equal(strings, DMWrapper.GetRecordAt(d, 7, 2));
                Assert.Equal(42, DMWrapper.GetInteger(ints, 1));
                Assert.Equal(d, DMWrapper.GetSoldemexPointer(ints, 2));
                var values = new double[3];
                DMWrapper.GetReals(reals, 1, 3, values);
                Assert.Equal(new[] { 0, 1.5, (double)0.1f }, values);
                Assert.Equal(SFConstants.TYPE_REAL, DMWrapper.GetRecordType(reals));
                Assert.Equal("Kiel \u00e4", DMWrapper.GetStringRecElem(strings, 1));

                DMWrapper.DeleteDescription(d);
                Assert.False(DMWrapper.CheckReferenceNumber(d));
                Assert.Equal(SoldemexPointer.None, DMWrapper.FindDescription("NATIVE_RECORDS"));
            }
        }
    }
}
