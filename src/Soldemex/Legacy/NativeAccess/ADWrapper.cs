/*
 * Wraps native subsystem, frame, date and time, criterion and calculator routines behind static
 * methods that share one calling pattern. Each call first checks thread access and then invokes
 * the matching ADWrapperPINVOKE function. Calls that take strings then rethrow any pending SWIG
 * exception. Last, each call reads and resets the native error state and throws
 * SoldemexNativeException once the level reaches FatalErrorLevel. Output strings come back through
 * a StringTransporter or a byte buffer that the native side fills. Double arrays travel as float
 * copies, and the conversion layer adds overloads that return the out values or store them in
 * element 0 of a caller's array.
 */
using System;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess {
internal static class ADWrapper {
  /// <summary>
  /// Levels 0 to 2 are tolerated, and 3 or above throws SoldemexNativeException.
  /// </summary>
  private const int FatalErrorLevel = 3;

  /// <summary>
  /// Reads the name into a fixed 1024-byte buffer and decodes it as UTF-8 in finally, so ssname_out
  /// is assigned even when a check throws.
  /// </summary>
  internal static  void GetSubsysName(int ssnumber, out string ssname_out) {
    byte[] ssname = new byte[1024];
// CheckThreadAccess runs inside the try, so if it throws, finally still decodes the untouched
// buffer into ssname_out.
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.GetSubsysName(ssnumber, ssname);
    string ERROR;int EI;int NPT;int TNPT;
    // Reading the error state also resets it, so a tolerated level such as 2 is cleared here
    // rather than carried into the next wrapped call.
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ ssname_out = Soldemex.Util.StringUtil.NewStringUTF8(ssname); }
}
  /// <summary>
  /// The native side writes the explanation into the transporter through its address. Converting it
  /// in finally sets explanation_out on both the returning and the throwing path.
  /// </summary>
  internal static  void GetDescriptionPrefixExplanation(string prefix, out string explanation_out) {
unsafe {

    StringTransporter explanation;explanation = new StringTransporter();
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.GetDescriptionPrefixExplanation(prefix,(IntPtr)(&explanation));
    // A pending SWIG exception is rethrown first, ahead of the native error-level check.
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ explanation_out = explanation.ToString(); }
}
}
  internal static  int GetSubsysID(string ssname) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.GetSubsysID(ssname);
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  int GetNotesRecNr4DescNamePrefix(string prefix) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.GetNotesRecNr4DescNamePrefix(prefix);
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  double GetCoordinateOfFrame(double frp, int s) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    double rv = ADWrapperPINVOKE.GetCoordinateOfFrame(frp, s);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  bool FrameSystemDefined(int s) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int ret = ADWrapperPINVOKE.FrameSystemDefined(s);
// Any nonzero native result maps to true, so 1 and -1 both give true and only 0 gives false.
bool rv = ret == 0 ? false : true;
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  double GetFrameNumberFromCoord(double xp, int s) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    double rv = ADWrapperPINVOKE.GetFrameNumberFromCoord(xp, s);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  /// <summary>
  /// sp is copied into a float array, passed to native code and copied back in finally. Its values
  /// therefore return rounded to single precision even if native code leaves them untouched. fnr is
  /// passed directly as an int array, and nr receives the count from native code.
  /// </summary>
  internal static  void GetFrameSpacingChanges(int s, int[] fnr, double[] sp, out int nr, int nmax) {
unsafe {

// Each double is narrowed by a cast; for example, 0.1 becomes 0.100000001490116 once copied back
// into sp.
float[] __marshall_double_to_float_array_sp = new float[sp.Length];
for(int i = 0; i < sp.Length; ++i) __marshall_double_to_float_array_sp[i] = (float)sp[i];
// Pinning the float copy keeps its address fixed for the duration of the native call.
fixed( float* tmp_sp = __marshall_double_to_float_array_sp ) {
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.GetFrameSpacingChanges(s, fnr,(IntPtr)tmp_sp, out nr, nmax);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ for(int i = 0; i < sp.Length; ++i) sp[i] = __marshall_double_to_float_array_sp[i]; }
}
}}
  /// <summary>
  /// Same transporter pattern as GetDescriptionPrefixExplanation, with str assigned in finally.
  /// </summary>
  internal static  void GetFrameAsString(double xp, int s, out string str) {
unsafe {

    StringTransporter str_;str_ = new StringTransporter();
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.GetFrameAsString(xp, s,(IntPtr)(&str_));
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ str = str_.ToString(); }
}
}
  internal static  int GetCurrentSoldemexTime() {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.GetCurrentSoldemexTime();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  int SoldemexCurrentTimeCorrection() {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.SoldemexCurrentTimeCorrection();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  int SoldemexTimeToInternalForm(int date, int time) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.SoldemexTimeToInternalForm(date, time);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  int GetRecordNumberOfQuantity(string qsymb) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.GetRecordNumberOfQuantity(qsymb);
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  /// <summary>
  /// errnr is set by the native call through the out parameter. The error-level check runs
  /// afterwards, so a fatal level throws even though errnr was written.
  /// </summary>
  internal static  void CheckValueByCriterion(string critn, string value, out int errnr) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.CheckValueByCriterion(critn, value, out errnr);
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
}
  /// <summary>
  /// array is passed by value, and the native side receives the address of this method's own copy
  /// of the pointer; c receives a count from native code.
  /// </summary>
  internal static  void GetCriterionValues(string critn, SoldemexPointer array, out int c) {
unsafe {

    SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.GetCriterionValues(critn, (IntPtr)((IntPtr*)&array), out c);
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
}
}
  internal static  int CheckCriterion(string crit) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.CheckCriterion(crit);
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  /// <summary>
  /// Splits indate into separate date and time integers returned through the two out parameters.
  /// </summary>
  internal static  void DecodeSoldemexDate(int indate, out int date, out int time) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.DecodeSoldemexDate(indate, out date, out time);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
}
  /// <summary>
  /// The text comes back through the transporter and is assigned in finally, after the
  /// pending-exception and error-level checks.
  /// </summary>
  internal static  void SoldemexDynamicTextValue(string id, out string text) {
unsafe {

    StringTransporter text_;text_ = new StringTransporter();
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.SoldemexDynamicTextValue(id,(IntPtr)(&text_));
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ text = text_.ToString(); }
}
}
  /// <summary>
  /// x, y and u are converted to float copies and pinned as inputs. w gets a fresh zeroed float
  /// array of w.Length, so its incoming values are not passed. Only w is copied back in finally,
  /// while m and n are forwarded unchanged.
  /// </summary>
  internal static  void GetValuesAtArgument(double[] x, double[] y, int m, double[] u, double[] w, int n) {
unsafe {

float[] __marshall_double_to_float_array_x = new float[x.Length];
for(int i = 0; i < x.Length; ++i) __marshall_double_to_float_array_x[i] = (float)x[i];
fixed( float* tmp_x = __marshall_double_to_float_array_x ) {float[] __marshall_double_to_float_array_y = new float[y.Length];
for(int i = 0; i < y.Length; ++i) __marshall_double_to_float_array_y[i] = (float)y[i];
fixed( float* tmp_y = __marshall_double_to_float_array_y ) {float[] __marshall_double_to_float_array_u = new float[u.Length];
for(int i = 0; i < u.Length; ++i) __marshall_double_to_float_array_u[i] = (float)u[i];
fixed( float* tmp_u = __marshall_double_to_float_array_u ) {float[] __marshall_double_to_float_array_w = new float[w.Length];
// Each fixed block nests inside the previous one, so all four float arrays stay pinned for the
// whole native call.
fixed( float* tmp_w = __marshall_double_to_float_array_w ) {
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.GetValuesAtArgument((IntPtr)(tmp_x),(IntPtr)(tmp_y), m,(IntPtr)(tmp_u),(IntPtr)(tmp_w), n);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ for (int i = 0; i < w.Length; ++i) w[i] = __marshall_double_to_float_array_w[i]; }
}}}}
}}
  /// <summary>
  /// idate and rep are forwarded unchanged; the resulting text is read from the transporter in
  /// finally.
  /// </summary>
  internal static  void ConvertDateToString(int idate, out string date, int rep) {
unsafe {

    StringTransporter date_;date_ = new StringTransporter();
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.ConvertDateToString(idate,(IntPtr)(&date_), rep);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ date = date_.ToString(); }
}
}
  /// <summary>
  /// Mirrors ConvertDateToString for time values: itime and rep are forwarded, and the text is read
  /// from the transporter in finally.
  /// </summary>
  internal static  void ConvertTimeToString(int itime, out string time, int rep) {
unsafe {

    StringTransporter time_;time_ = new StringTransporter();
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    ADWrapperPINVOKE.ConvertTimeToString(itime,(IntPtr)(&time_), rep);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return;
 }finally{ time = time_.ToString(); }
}
}
  internal static  int ParseDate(string date, int rep) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.ParseDate(date, rep);
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  int GetSoldemexTimeUTC() {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.GetSoldemexTimeUTC();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  internal static  int SoldemexUTCTimeToInternalForm(int date, int time) {
    SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.SoldemexUTCTimeToInternalForm(date, time);
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);
    return rv;
}
  /// <summary>
  /// pardes is handed over as the address of its local copy, and rval is written directly. sval and
  /// ival come back through a transporter and a pointer initialised to 0. Both are assigned in
  /// finally, so they are set even when a check throws.
  /// </summary>
  internal static  int EvaluateSoldemexCalculatorExpression(string funct, int npar, SoldemexPointer pardes, out double rval, out string sval, out SoldemexPointer ival) {
unsafe {

    StringTransporter sval_;sval_ = new StringTransporter();

    SoldemexPointer ival_;ival_ = (SoldemexPointer)0L;
try{ SOLDEMEXApiUtils.CheckThreadAccess();

    int rv = ADWrapperPINVOKE.EvaluateSoldemexCalculatorExpression(funct, npar, (IntPtr)((IntPtr*)&pardes), out rval,(IntPtr)(&sval_),(IntPtr)(&ival_));
    if (ADWrapperPINVOKE.SWIGPendingException.Pending) throw ADWrapperPINVOKE.SWIGPendingException.Retrieve();
    string ERROR;int EI;int NPT;int TNPT;
    ERExt.GetErrorInfoAndResetErrorState(out ERROR,out EI,out NPT,out TNPT);
    if (!(EI<FatalErrorLevel)) throw new SoldemexNativeException(ERROR, EI, NPT, TNPT);

    return rv;
 }finally{ sval = sval_.ToString(); ival = ival_; }
}
}
 
// TYPE CONVERSION LAYER

  internal static  string GetSubsysName(int ssnumber) {
// The value-returning overloads call the out-parameter version and hand back what it produced. Any
// SoldemexNativeException passes through unchanged.
unsafe {	
 string ssname_out;
GetSubsysName(ssnumber, out ssname_out);
return ssname_out;}}
  /// <summary>
  /// The array overloads store the single result in element 0, so the caller must pass an array
  /// with at least one element. An empty array throws IndexOutOfRangeException only after the
  /// native call has already run.
  /// </summary>
  internal static  void GetSubsysName(int ssnumber, string[] ssname_out) {
 string ssname_out_unwrapped;
GetSubsysName(ssnumber, out ssname_out_unwrapped);
ssname_out[0] = ssname_out_unwrapped;}
  internal static  string GetDescriptionPrefixExplanation(string prefix) {
unsafe {	
 string explanation_out;
GetDescriptionPrefixExplanation(prefix, out explanation_out);return explanation_out;}}
  internal static  void GetDescriptionPrefixExplanation(string prefix, string[] explanation_out) {
 string explanation_out_unwrapped;
GetDescriptionPrefixExplanation(prefix, out explanation_out_unwrapped);
explanation_out[0] = explanation_out_unwrapped;}
  /// <summary>
  /// Returns nr, the count reported by native code, while fnr and sp are handed on to the
  /// out-parameter version.
  /// </summary>
  internal static  int GetFrameSpacingChanges(int s, int[] fnr, double[] sp, int nmax) {
unsafe {	
 int nr;
GetFrameSpacingChanges(s, fnr, sp, out nr, nmax);return nr;}}
  internal static  void GetFrameSpacingChanges(int s, int[] fnr, double[] sp, int[] nr, int nmax) {
 int nr_unwrapped;
GetFrameSpacingChanges(s, fnr, sp, out nr_unwrapped, nmax);
nr[0] = nr_unwrapped;}
  internal static  string GetFrameAsString(double xp, int s) {
unsafe {	
 string str;
GetFrameAsString(xp, s, out str);return str;}}
  internal static  void GetFrameAsString(double xp, int s, string[] str) {
 string str_unwrapped;
GetFrameAsString(xp, s, out str_unwrapped);
str[0] = str_unwrapped;}
  /// <summary>
  /// Returns errnr from the native check; a fatal error level still surfaces as
  /// SoldemexNativeException rather than through errnr.
  /// </summary>
  internal static  int CheckValueByCriterion(string critn, string value) {
unsafe {	
 int errnr;
CheckValueByCriterion(critn, value, out errnr);return errnr;}}
  internal static  void CheckValueByCriterion(string critn, string value, int[] errnr) {
 int errnr_unwrapped;
CheckValueByCriterion(critn, value, out errnr_unwrapped);
errnr[0] = errnr_unwrapped;}
  internal static  int GetCriterionValues(string critn, SoldemexPointer array) {
unsafe {	
 int c;
GetCriterionValues(critn, array, out c);return c;}}
  internal static  void GetCriterionValues(string critn, SoldemexPointer array, int[] c) {
 int c_unwrapped;
GetCriterionValues(critn, array, out c_unwrapped);
c[0] = c_unwrapped;}
  /// <summary>
  /// Packs the two outputs into a new two-element array, with date at index 0 and time at index 1.
  /// </summary>
  internal static  int[] DecodeSoldemexDate(int indate) {
unsafe {	
 int date;
 int time;
DecodeSoldemexDate(indate, out date, out time);return new int[]{date, time};}}
  /// <summary>
  /// Writes date and time into element 0 of two separate arrays, so both arrays need at least one
  /// element.
  /// </summary>
  internal static  void DecodeSoldemexDate(int indate, int[] date, int[] time) {
 int date_unwrapped;
 int time_unwrapped;
DecodeSoldemexDate(indate, out date_unwrapped, out time_unwrapped);
date[0] = date_unwrapped;
time[0] = time_unwrapped;}
  internal static  string SoldemexDynamicTextValue(string id) {
unsafe {	
 string text;
SoldemexDynamicTextValue(id, out text);return text;}}
  internal static  void SoldemexDynamicTextValue(string id, string[] text) {
 string text_unwrapped;
SoldemexDynamicTextValue(id, out text_unwrapped);
text[0] = text_unwrapped;}
  internal static  string ConvertDateToString(int idate, int rep) {
unsafe {	
 string date;
ConvertDateToString(idate, out date, rep);return date;}}
  internal static  void ConvertDateToString(int idate, string[] date, int rep) {
 string date_unwrapped;
ConvertDateToString(idate, out date_unwrapped, rep);
date[0] = date_unwrapped;}
  internal static  string ConvertTimeToString(int itime, int rep) {
unsafe {	
 string time;
ConvertTimeToString(itime, out time, rep);return time;}}
  internal static  void ConvertTimeToString(int itime, string[] time, int rep) {
 string time_unwrapped;
ConvertTimeToString(itime, out time_unwrapped, rep);
time[0] = time_unwrapped;}
  internal static  object[] EvaluateSoldemexCalculatorExpression(string funct, int npar, SoldemexPointer pardes) {
unsafe {	
 double rval;
 string sval;
 SoldemexPointer ival;
 // Result layout: 0 is the int return code, 1 is rval (double), 2 is sval (string), 3 is ival
 // (SoldemexPointer).
 int __rv = EvaluateSoldemexCalculatorExpression(funct, npar, pardes, out rval, out sval, out ival);return new object[]{__rv, rval, sval, ival};}}
  /// <summary>
  /// Returns the native code directly and places the three outputs in element 0 of their arrays, in
  /// the same order as the object array overload above.
  /// </summary>
  internal static  int EvaluateSoldemexCalculatorExpression(string funct, int npar, SoldemexPointer pardes, double[] rval, string[] sval, SoldemexPointer[] ival) {
 double rval_unwrapped;
 string sval_unwrapped;
 SoldemexPointer ival_unwrapped;
 int __rv = EvaluateSoldemexCalculatorExpression(funct, npar, pardes, out rval_unwrapped, out sval_unwrapped, out ival_unwrapped);
  rval[0] = rval_unwrapped;
  sval[0] = sval_unwrapped;
  ival[0] = ival_unwrapped;
 return __rv;}
}
}
