/*
 * Static shortcuts for project and version queries through service functions of subsystem ID. Most
 * calls go by name through ServiceFunctionUtil and cast the result. Numeric results come back
 * boxed as double and are converted to int. Prflag and Closeproject call MNWrapper directly
 * instead.
 */
using System;
using System.Collections;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess {
    /// <summary>
    /// MN-class is main interface for project and version manipulation.
    /// </summary>
    public class MN {
        /// <summary>
        /// Subsystem number passed as the first argument to every ServiceFunctionUtil call in this
        /// class.
        /// </summary>
        public const int ID = 10;

        public const string PROJECT_FILE = "FILE";

        public const string PROJECT_DEFAULT_VERSION = "VER";

        public const string PROJECT_ID = "ID";

        public const string PROJECT_PATH = "PATH";

        public const string VERSION_ID = "ID";

        /// <summary>
        /// Mode values for MNWrapper.CloseCurrentProject; only CLOSE_WHOLE_PROJECT is used here.
        /// </summary>
        public const int CLOSE_VERSION_ONLY = 0;

        public const int CLOSE_WHOLE_PROJECT = 1;

        public static void Genevent(int id, params object[] parameters) {
            object[] param = new object[parameters.Length + 1];
            param[0] = id;
            // The event id is put in front of the parameters; Genevent(5, "a", 2.0) sends [5, "a",
            // 2.0].
            Array.Copy(parameters, 0, param, 1, parameters.Length);
            // This overload uses Invoke, while the int? overload uses InvokePlain. An int argument
            // binds here under C# overload rules, and only a nullable or null id picks the other
            // overload.
            ServiceFunctionUtil.Invoke(ID, "GENEVENT", param);
        }

        public static int Prflag() {
            return MNWrapper.GetPRFlag();
        }

        public static string Project() {
            return (string)ServiceFunctionUtil.InvokePlain(ID, "PROJECT");
        }

        /// <param name="paspect">
        /// </param>
        public static object Project(string paspect) {
            return ServiceFunctionUtil.InvokePlain(ID, "PROJECT", paspect);
        }

        /// <param name="id">
        /// </param>
        /// <param name="paras">
        /// </param>
        public static void Genevent(int? id, params object[] paras) {
            object[] param = new object[paras.Length + 1];
            // A null id is sent as a null first element.
            param[0] = id;
            Array.Copy(paras, 0, param, 1, paras.Length);
            ServiceFunctionUtil.InvokePlain(ID, "GENEVENT", param);
        }

        /// <param name="paspect">
        /// </param>
        /// <param name="project">
        /// </param>
        public static object Project(string paspect, string project) {
            return ServiceFunctionUtil.InvokePlain(ID, "PROJECT", paspect, project);
        }

        public static string Version() {
            return (string)ServiceFunctionUtil.InvokePlain(ID, "VERSION");
        }

        public static string DefaultVersion() {
            return (string)ServiceFunctionUtil.InvokePlain(ID, "DEFAULTVERSION");
        }

        /// <param name="vaspect">
        /// </param>
        public static object Version(string vaspect) {
            return ServiceFunctionUtil.InvokePlain(ID, "VERSION", vaspect);
        }

        /// <param name="vaspect">
        /// </param>
        /// <param name="version">
        /// </param>
        public static object Version(string vaspect, string version) {
            return ServiceFunctionUtil.InvokePlain(ID, "VERSION", vaspect, version);
        }

        /// <param name="sel">
        /// </param>
        /// <param name="project">
        /// </param>
        /// <param name="strrec">
        /// </param>
        public static int Versions(string sel, string project, long strrec) {
            // The boxed result is unboxed as double before truncating to int. A direct (int) cast
            // of a boxed double would throw InvalidCastException.
            return (int)(double)ServiceFunctionUtil.InvokePlain(ID, "VERSIONS", sel, project, strrec);
        }

        //' Closing the whole project
        public static void Closeproject() {
            // Closes through MNWrapper with the whole-project mode rather than through a service
            // function.
            MNWrapper.CloseCurrentProject(CLOSE_WHOLE_PROJECT);
        }

        /// <param name="project">
        /// </param>
        public static bool Projectexists(string project) {
            int res = (int)(double)ServiceFunctionUtil.InvokePlain(ID, "PROJECTEXISTS", project);
            // Only a result that truncates to 1 counts as existing; 1.0 gives true and 2.0 gives
            // false.
            return res == 1;
        }

        /// <summary>
        ///  Check whether a version of a given project exists in the database.
        /// </summary>
        /// <param name="project">
        ///     project.
        /// </param>
        /// <param name="version">
        /// </param>
        public static bool Projectexists(string project, string version) {
            int res = (int)(double)ServiceFunctionUtil.InvokePlain(ID, "PROJECTEXISTS", project, version);
            return res == 1;
        }
    }
}
