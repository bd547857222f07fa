/*
 * Exercises the host calling into .NET: script-style calls SS.SF sent through the host's entry
 * points, which return text plus an error code, and the ServiceFunctionDispatcher used directly on
 * a registered helper type. Each script test first opens either an Engine or a SoldemexSession;
 * the grain and FEM tests open a SoldemexSession and a project version, because the services read
 * the current project from the default instance. Temporary files are written before the session
 * opens and deleted after it closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using GartaVia.ServiceFunctions.Dispatcher;
using Soldemex;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Test;
using Xunit;

namespace GartaVia.Tests
{
    /// <summary>
    /// The host's calls into .NET: the script's service-function calls through the stand-in host
    /// (JSFInvoker, registered at the start), and the service-function dispatcher.
    /// </summary>
    public class ServiceFunctionTests
    {
        /// <summary>
        /// ScriptCall writes the result, or the error message, into text up to size characters and
        /// returns the error code. ScriptCallDotNet receives the handles of three records that hold
        /// the arguments.
        /// </summary>
        [DllImport("napaapi")]
        private static extern int napaapi_stub_ScriptCall(string ss, string sf, int argc, string[] argv, StringBuilder text, int size);

        [DllImport("napaapi")]
        private static extern int napaapi_stub_ScriptCallDotNet(string ss, string sf, int types, int nums, int strs);

        // the script line SS.SF(args...): the result (or the error message) as text, and the error code
        private static string Call(out int code, string ss, string sf, params string[] args)
        {
            // The 4096-character capacity is passed as the size limit, which caps the text a call
            // can return.
            var text = new StringBuilder(4096);
            code = napaapi_stub_ScriptCall(ss, sf, args.Length, args, text, text.Capacity);
            return text.ToString();
        }

        /// <summary>
        /// Use this overload when the call has to succeed; on a non-zero code the assert message
        /// shows the call, the code and the returned text.
        /// </summary>
        private static string Call(string ss, string sf, params string[] args)
        {
            int code;
            string result = Call(out code, ss, sf, args);
            Assert.True(code == 0, ss + "." + sf + ": " + code + " " + result);
            return result;
        }

        // SS.SF with records passed by handle, as the script passes its arrays
        private static void CallWithRecords(string ss, string sf, params NRecord[] records)
        {
            // Builds the three argument records numbered 1, 2 and 3; for each passed record there
            // is an entry at the same 1-based position in each of them.
            NDescription args = NDescription.Create();
            NIntegerRecord types = args.CreateInt32Record(1);
            NDoubleRecord nums = args.CreateDoubleRecord(2);
            NStringRecord strs = args.CreateStringRecord(3);
            for (int i = 0; i < records.Length; i++)
            {
                // The record's pointer goes into the integer record, while the number and string
                // entries are left as 0 and "".
                types.Set(i + 1, (int)(long)records[i].SoldemexPointer);
                nums.Set(i + 1, 0.0);
                strs.Set(i + 1, "");
            }
            Assert.Equal(0, napaapi_stub_ScriptCallDotNet(ss, sf, (int)(long)types.SoldemexPointer,
                (int)(long)nums.SoldemexPointer, (int)(long)strs.SoldemexPointer));
        }

        [Fact]
        public void ScriptCallsJN()
        {
            using (new Engine())
            {
                // JN.INVOKE calls the named static .NET method with the text arguments and returns
                // the result as text, so Sqrt of 16 gives "4".
                Assert.Equal("4", Call("JN", "INVOKE", "System.Math", "Sqrt", "16"));
                Assert.Equal("", Call("JN", "ISALIVE"));

                int code;
                // When the invoked method throws, the call returns code 29101, and
                // GETLASTEXCEPTION then writes the function, its arguments and the exception type
                // into info and one line into trace.
                Call(out code, "JN", "INVOKE", "System.Convert", "ToInt32", "x");
                Assert.Equal(29101, code);
                NDescription d = NDescription.Create();
                NStringRecord info = d.CreateStringRecord(10);
                NStringRecord trace = d.CreateStringRecord(11);
                CallWithRecords("JN", "GETLASTEXCEPTION", info, trace);
                Assert.Equal(new[] { "JN.Invoke", "[System.Convert, ToInt32, [x]]", "System.FormatException" },
                    new[] { info[0], info[1], info[2] });
                Assert.Equal(1, trace.Size);
            }
        }

        [Fact]
        public void ScriptCallsDBCToAddALinkAndListTheLinks()
        {
            string xml = Path.Combine(Path.GetTempPath(), "gv-dbc-" + Guid.NewGuid() + ".xml");
            // The link description names RdbmsLink by its full type name as the implementation
            // class.
            File.WriteAllText(xml, "<link name='db' implementation-class='"
                + typeof(GartaVia.Tableprocessing.Transfer.Link.Rdbms.RdbmsLink).FullName + "'/>");
            using (new Engine())
            {
                Assert.Equal("", Call("DBC", "ADDLINK", xml));
                // LINKNAMES returns a description handle as text, and record 1710 of that
                // description lists the link names. Besides the added "db", the list also contains
                // "soldemex"; the names are sorted because their order is not fixed.
                var names = (NDescription)NObject.GetSoldemexObject(long.Parse(Call("DBC", "LINKNAMES")));
                Assert.Equal(new[] { "db", "soldemex" }, ((NStringRecord)names.GetRecordByNumber(1710)).Values.OrderBy(n => n));
                Call("DBC", "CLOSE");
            }
            File.Delete(xml);
        }

        [DllImport("napaapi")]
        private static extern void napaapi_stub_AddProject(string name, string path, string versions);

        [Fact]
        public void ScriptCallsGCSOnAGrainCargoSpace()
        {
            string projectFile = Path.GetTempFileName();
            // SoldemexSession is used here because the grain manager is reached through
            // session.Soldemex.CurrentProjectVersion.
            using (var session = new SoldemexSession())
            {
                napaapi_stub_AddProject("SFGRAIN", projectFile, "A");
                APIExt.OpenProjectVersion("SFGRAIN", "A", "");
                // room R1, the box x 0..30, y -10..10, z 0..15, as the host holds it
                NDescription room = NDescription.Create("R1", (NDescriptionType)4, NDescriptionCreateOptions.Overwrite);
                room.CreateInt32Record(1000, 1, NRecordPosition.Last).Set(1, 2);
                room.CreateDoubleRecord(1001, 2, NRecordPosition.Last).Values = new[] { 0.0, 30 };
                room.CreateDoubleRecord(1002, 2, NRecordPosition.Last).Values = new[] { -10.0, 10 };
                room.CreateDoubleRecord(1003, 2, NRecordPosition.Last).Values = new[] { 0.0, 15 };

                // CREATEHOLD returns something other than "0" on success. Setting deck 1 to 12
                // gives two decks, and deck 1 reads back as 12.
                Assert.NotEqual("0", Call("GCS", "CREATEHOLD", "SFHOLD", "R1", "1"));
                Call("GCS", "SETDECK", "SFHOLD", "1", "12");
                Assert.Equal("2", Call("GCS", "GETNUMBEROFDECKS", "SFHOLD"));
                Assert.Equal("12", Call("GCS", "GETDECKHEIGHT", "SFHOLD", "1"));
                Assert.Equal("1", Call("GCS", "ISHATCHINCLUDED", "SFHOLD"));
                // The hatch is added to deck 0 through the .NET object, x 10..20, y -5..5 and
                // height 1.5; the later calls address it as deck 0, hatch 0.
                session.Soldemex.CurrentProjectVersion.GrainManager.GetGrainCargoSpace("SFHOLD").Decks[0]
                    .AddHatch(new GartaVia.Geometry.Limits(10, 20), new GartaVia.Geometry.Limits(-5, 5), 1.5);
                Call("GCS", "SETFEEDINGHOLES", "SFHOLD", "0", "0", "3", "FH-AFT");
                Assert.Equal("FH-AFT", Call("GCS", "GETGRAINFEEDINGHOLES", "SFHOLD", "0", "0", "0"));
                // Of the five girder heights, the fourth, 2.5, is the one read back as the right
                // height.
                Call("GCS", "SETHATCHGIRDERHEIGHTS", "SFHOLD", "0", "0", "0.5", "1", "1.5", "2.5", "0");
                Assert.Equal("2.5", Call("GCS", "GETHATCHGIRDERRIGHTHEIGHT", "SFHOLD", "0", "0"));
                Call("GCS", "REMOVECARGOSPACE", "SFHOLD");
            }
            File.Delete(projectFile);
        }

        [Fact]
        public void ScriptCallsFEMSOnTheFemModel()
        {
            string projectFile = Path.GetTempFileName();
            using (new SoldemexSession())
            {
                napaapi_stub_AddProject("SFFEM", projectFile, "A");
                APIExt.OpenProjectVersion("SFFEM", "A", "");
                // FEM model SFM (the unit square's corners) with object SFP: a quad and a triangle
                NDescription model = NDescription.Create("FEMMODEL*SFM", NDescriptionCreateOptions.Overwrite);
                // Record 600 holds the node coordinates as x, y, z triples, so node 1 is (0,0,0)
                // and node 3 is (1,1,0).
                model.CreateDoubleRecord(600).Values = new[] { 0.0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0 };
                model.CreateStringRecord(201).Values = new[] { "SFP" };
                // In record 400 the node lists are separated by -1, which gives element 1 as the
                // quad 1-2-3-4 and element 2 as the triangle 1-2-3.
                NDescription.Create("FEMOBJ*SFP", NDescriptionCreateOptions.Overwrite).CreateInt32Record(400).Values
                    = new[] { -1, 1, 2, 3, 4, -1, 1, 2, 3, -1 };
                // GetModel reads the descriptions just written so that the service calls can find
                // model SFM.
                FEM.GetModel("SFM");

                // Element 2, the triangle (0,0), (1,0), (1,1), has area 0.5.
                Assert.Equal("0.5", Call("FEMS", "MEASUREELEMENTBYENR", "2", "AREA"));
                Assert.Equal("1", Call("FEMS", "MEASUREELEMENTBYENR", "1", "5"));
            }
            File.Delete(projectFile);
        }

        [Fact]
        public void ScriptCallOfAMissingSubsystemOrFunctionIsAnError()
        {
            using (new Engine())
            {
                int code;
                Assert.Equal("Subsystem XYZ not found", Call(out code, "XYZ", "ANY"));
                Assert.Equal(19150, code);
                // An unknown subsystem or function both give code 19150, and the message writes
                // the function name with only its first letter upper-case.
                Assert.Equal("Function FEMS.Getmetric does not exist", Call(out code, "FEMS", "GETMETRIC", "1"));
                Assert.Equal(19150, code);
            }
        }

        /// <summary>
        /// The helper type's simple name serves as the subsystem name in every Dispatch call.
        /// </summary>
        private static readonly string HELPER = typeof(ServiceFunctionDispatcherTestHelper).Name;

        private static ServiceFunctionDispatcher Dispatcher()
        {
            var dispatcher = new ServiceFunctionDispatcher();
            dispatcher.Register(typeof(ServiceFunctionDispatcherTestHelper));
            return dispatcher;
        }

        [Fact]
        public void DispatcherCallsMethodsAndProperties()
        {
            var dispatcher = Dispatcher();
            // The argument 2.9 is given to an int parameter, and the call returns 2.
            Assert.Equal(2, dispatcher.Dispatch(HELPER, "MethodWithSingleIntParam", 2.9));
            // Names are matched without regard to case, and Sum accepts either one argument or
            // three.
            Assert.Equal(15.0, dispatcher.Dispatch(HELPER, "SUM", 5.0));
            Assert.Equal(6.0, dispatcher.Dispatch(HELPER, "Sum", 1.0, 2.0, 3.0));
            // Passing a value to a property sets it and returns that value as a double, and
            // calling the property with no argument then reads back 7 as an int.
            Assert.Equal(7.0, dispatcher.Dispatch(HELPER, "StaticProperty", 7.0));
            Assert.Equal(7, dispatcher.Dispatch(HELPER, "StaticProperty"));
        }

        [Fact]
        public void DispatcherRefusesNoServiceMembersAndReportsUnknownNames()
        {
            var dispatcher = Dispatcher();
            // A member that is not a service function is refused with NoSuchServiceFunction, an
            // unknown subsystem is reported by name, and a text argument to Sum gives
            // UnfitParameters.
            var refused = Assert.Throws<ServiceFunctionDispatchException>(() => dispatcher.Dispatch(HELPER, "NonServiceFunction"));
            Assert.Equal(ServiceFunctionDispatchException.ServiceFunctionDispatchErrorCode.NoSuchServiceFunction, refused.ErrorCode);
            var unknown = Assert.Throws<ServiceFunctionDispatchException>(() => dispatcher.Dispatch("Nothing", "Sum"));
            Assert.Equal("Could not find Nothing", unknown.Message);
            var unfit = Assert.Throws<ServiceFunctionDispatchException>(() => dispatcher.Dispatch(HELPER, "Sum", "x"));
            Assert.Equal(ServiceFunctionDispatchException.ServiceFunctionDispatchErrorCode.UnfitParameters, unfit.ErrorCode);
        }
    }
}
