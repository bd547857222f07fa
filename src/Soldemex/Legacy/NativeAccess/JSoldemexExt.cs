/*
 * Static entry points for opening and closing the engine and opening a project version. It also
 * prints to the engine console in bounded pieces and reads the release, build and install paths.
 * Most members forward directly to APIExt or SoldemexDotNetWrapper.
 */
using System;
using Soldemex.Util;
using EnvironmentExt = Soldemex.Util.EnvironmentExt;

namespace Soldemex.Legacy.NativeAccess {
    /// The class wraps the license access and performs open/close Soldemex calls
    ///
    public sealed class JSoldemexExt
    {

        /// <summary>
        /// Longest piece handed to a single wrapper console call by ConsolePrintln.
        /// </summary>
        private const int MAX_CHARS_TO_PRINT_TO_CONSOLE = 255;

        // Open Soldemex
        public static string OpenSoldemex(string userid, string napadir, string licensefile, string sysdb, string napadb, string iof)
        {
            // Returns whatever APIExt.OpenSoldemex returns, unchanged.
            return APIExt.OpenSoldemex(userid, napadir, licensefile, sysdb, napadb, iof);
        }

        // Close Soldemex
        public static void CloseSoldemex()
        {
            APIExt.CloseSoldemex();
        }

        // Open selected project and version
        public static void OpenProjectVersion(string projectName, string versionName, string options)
        {
        
            int[] errcode = new int[1];
            // The native call reports failure through the one-element errcode array rather than by
            // throwing.
            APIWrapper.OpenProject(projectName, versionName, options, errcode);
            int code = errcode[0];
            // The engine error state is cleared whether or not the open failed. A failed open
            // therefore leaves no pending engine error and surfaces as SoldemexNativeException
            // with category kError and subsystem 0.
            ERWrapper.ResetErrorState();
            if (code != 0)
                throw new SoldemexNativeException(NOSErrorCategory.kError,code,0);
        }

        public static void PrintStackTrace(Exception t) {
            // Goes straight to the wrapper, so the text is not split by the line and length rules
            // of ConsolePrintln below.
            SoldemexDotNetWrapper.ConsolePrintln(t.ToString());
        }

        public static void ConsolePrintln(String message) {
            if (message == null) throw new ArgumentException("message may not be null");
            // Each newline-separated line is handled on its own; empty lines between newlines are
            // kept and printed.
            String[] parts = message.Split('\n');
            foreach (String originalPart in parts) {
                // Each line is passed to StringUtils.Cut with the 255 limit, and every resulting
                // piece is printed on its own console line.
                String[] unconstrainedParts = StringUtils.Cut(originalPart, MAX_CHARS_TO_PRINT_TO_CONSOLE);
                foreach (String part in unconstrainedParts) {
                    SoldemexDotNetWrapper.ConsolePrintln(part);
                }
            }
        }

        public static int ReleaseYear {
            get {
                int relno = SoldemexDotNetWrapper.GetSOLDEMEXRelease();
                // The release number is split by decimal digits; 12345 gives ReleaseYear 123.
                return relno / 100;
            }
        }

        public static int ReleaseNr {
            get {
                // Keeps the last two digits and drops the final one; 12345 gives 45 and then
                // ReleaseNr 4.
                int relno = SoldemexDotNetWrapper.GetSOLDEMEXRelease() % 100;
                return relno / 10;
            }
        }

        public static int BuildNr {
            get {
                return SoldemexDotNetWrapper.GetSOLDEMEXBuildNR();
            }
        }

        public static string ResourceDir {
            get {
                // Always throws NotSupportedException.
                throw new NotSupportedException();
            }
        }

        public static string PathToSoldemexExecutable {
            get {
                return EnvironmentExt.AppDir;
            }
        }

        public static string SoldemexExecutableHome {
            get {
                // FileInfo.Directory yields the folder holding the last segment of AppDir.
                return new System.IO.FileInfo(PathToSoldemexExecutable).Directory.FullName;
            }
        }
    }
}
