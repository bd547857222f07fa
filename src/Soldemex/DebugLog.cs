/*
 * Writes an indented, XML-shaped debug log to log.xml in a SoldemexDebugLog folder under TEMP, for
 * native callers as well as managed ones. A detail level of 0 means logging is off, and each call
 * is dropped when its own level is above the current setting. Sections are kept on a stack. An
 * opening tag is held back until something follows it, so attributes can still be added to it, and
 * a section that ends with nothing inside it is written as a self-closing tag. Turning logging off
 * closes any open sections and copies the file to a time-stamped backup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Soldemex.Legacy.NativeAccess.NativeAPI;

namespace Soldemex
{
	public static class DebugLog
	{
		public static bool LogTimes { set { _logTimes = value; } }

		//keep track of how deep are nested our sections are.
		static Stack<string> _sections = new Stack<string>();
		public static int DetailLevelSetting { get { return _detailLevelSetting; } }

		[NativeAccessible(SetFortranError = false)]
		public static void LogSetDetailLevel(int level)
		{
			// Only a change between zero and non-zero does anything; moving from level 2 to level
			// 3, for example, leaves the setting at 2. Turning logging on overwrites any earlier
			// log.xml and opens a root DebugLog section.
			if (_detailLevelSetting == 0 && level > 0)
			{
				_writer = new StreamWriter(DebugFileName, false);
				_detailLevelSetting = level;
				LogStartSection("DebugLog", 1);
			}
			else if (_detailLevelSetting > 0 && level == 0)
			{
                // All sections are closed while the level is still non-zero, so their end tags are
                // written before the writer is closed.
                int leaveOpenCount = 0;
                CloseSections(leaveOpenCount);
                _writer.Close();
				_writer = null;
				_detailLevelSetting = 0;
				if (File.Exists(DebugFileName))
				{
					File.Copy(DebugFileName, BakFileName);
				}
			}
		}

        private static void CloseSections(int leaveOpenCount)
        {
            while (_sections.Count > leaveOpenCount)
            {
                // Level 0 always passes the filter, and the name matches the top of the stack, so
                // each pass pops one section.
                LogEndSection(_sections.Peek(), 0);
            }
        }

        [NativeAccessible(SetFortranError = false)]
		public static void LogPrint(string s, int detailLevel)
		{
			LogPrintTitled("Item", s, "", detailLevel);
		}

		[NativeAccessible(SetFortranError = false)]
		public static void LogPrintTitled(string title, string content, string attrs, int detailLevel)
		{
			// Empty content gives a self-closing element, such as <Item /> when no attributes are
			// given.
			if (content == "")
			{
				LogPrintXmlElement(string.Format("<{0} {1}/>", title, XmlFriendlyAttrs(attrs)), detailLevel);
			}
			else
			{
				LogPrintXmlElement(string.Format("<{0} {2}>{1}</{0}>", title, XmlFriendly(content), XmlFriendlyAttrs(attrs)), detailLevel);
			}
		}

		[NativeAccessible(SetFortranError = false)]
		public static void LogPrintXmlElement(string s, int detailLevel)
		{
			if (_detailLevelSetting < detailLevel)
			{
				return;
			}
			FlushPendingSection();
			WriteLine(Indent() + s);
		}

		private static string DefaultAttributes { get { return _logTimes ? " " + TimeAttr : ""; } }

		private static string Indent()
		{
			return Indent(_sections.Count);
		}
		
		private static string Indent(int level)
		{
			//indent by four spaces per section depth. 
			return new string(' ', level * 4);
		}

		[NativeAccessible(SetFortranError = false)]
		public static void LogStartSection(string name, int detailLevel)
		{
			if (_detailLevelSetting < detailLevel)
			{
				return;
			}
			FlushPendingSection();
			// The indent is taken before the push, so the opening tag lines up with its parent's
			// children.
			_pendingSectionOpen = string.Format(Indent() + "<{0}", name);
			_sections.Push(name);
		}

		[NativeAccessible(SetFortranError = false)]
		public static void LogWriteAttribute(string name, string value, int detailLevel)
		{
			if (_detailLevelSetting < detailLevel)
			{
				return;
			}
			// Attributes can only be added while the opening tag is still pending, that is, right
			// after LogStartSection and before any content.
			if (_pendingSectionOpen != null)
			{
				_pendingSectionOpen += " " + string.Format("{0}=\"{1}\"", name, XmlFriendly(value, true));
			}
			else
			{
				LogPrintTitled("LoggingError", string.Format("No open element when trying to write attribute: {0}", name), "", detailLevel);
			}
		}

		private static void FlushPendingSection()
		{
			if (_pendingSectionOpen != null)
			{
				// close off pending open element here...
				WriteLine(_pendingSectionOpen + ">");
				_pendingSectionOpen = null;
			}
		}

		[NativeAccessible(SetFortranError = false)]
		public static void LogEndSection(string name, int detailLevel)
		{
			if (_detailLevelSetting < detailLevel)
			{
				return;
			}
			if (_sections.Count == 0)
			{
				return; //Ignore called to close a section when all sections are already closed
			}

			// On a mismatch, everything except the outermost section is closed, so the root
			// DebugLog element stays open.
			if (name != _sections.Peek())
			{
				FlushPendingSection();
				LogPrintTitled("LoggingError", string.Format("Request closing section {0}, but last opened section {1}. Resetting Log Hierarchy.", name, _sections.Peek()), "", 1);
				const int leaveOpenCount = 1;
				CloseSections(leaveOpenCount);
			}
			else
			{
				WriteEndSection(_sections.Pop());
			}
		}

		private static void WriteEndSection(string name)
		{
			// A section with nothing written inside it ends as <name/>.
			if (_pendingSectionOpen != null)
			{
				// were able to close off, do so now...
				WriteLine(_pendingSectionOpen + "/>");
				_pendingSectionOpen = null;
			}
			else
			{
				// This runs after the Pop, so the closing tag has the same indent as its opening
				// tag.
				WriteLine(string.Format(Indent() + "</{0}>", name));
			}
		}


		private static string TimeAttr
		{
			get { 
				// Characters 11 to 21 of the local ISO form are the time of day, as HH:mm:ss.ff.
				return string.Format("time=\"{0}\"", XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local).Substring(11, 11));
			}
		}

		private static string _pendingSectionOpen = null;
		
		public static string DebugFileName
		{
			get 
			{
				return Path.Combine(LogDir, "log.xml");
			}
		}
		
		private static string BakFileName
		{
			get
			{
				return Path.Combine(LogDir, string.Format("{0}-log.xml", FriendlyTime));
			}
		}
		
		private static string FriendlyTime
		{
			get
			{
				DateTime dt = DateTime.Now;
				// Hyphens are used in place of colons so that the value can go in a file name, and
				// milliseconds keep backups apart.
				return string.Format("{0:0000}-{1:00}-{2:00}T{3:00}-{4:00}-{5:00}-{6:000}",
				                     dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
			}
		}
		
		public static string LogDir
		{
			get
			{
				// The folder is created on first use, so callers can write into it straight away.
				if (!Directory.Exists(LogDirRaw))
					Directory.CreateDirectory(LogDirRaw);
				return LogDirRaw;
			}
		}

		private static string LogDirRaw
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "SoldemexDebugLog"); }
		}

		private static string XmlFriendly(string s, bool replaceHyphens = false)
		{
			// Soldemex logging interface apparently already expects strings with escaped entities. :-(
			// Yet, there are places where plain strings are passed as well? problematic...
			// We replace single quotes with either apostrophe &apos; or,
			// to make things more bulletproof convert them to double quotes when option for forced
			// escaping is set (used when converting strings to attributes in LogWriteAttribute)
			if (replaceHyphens) s = s.Replace('\'', '\"');
			return XmlUtils.Escape(s);
		}

		private static string XmlFriendlyAttrs(string s)
		{
			var strBuf = new StringBuilder();
			if (!string.IsNullOrWhiteSpace(s))
			{
				foreach (string attr in RegexUtils.ParseSeparatedValues(s, " ", "\""))
				{
					// Each item is split at its first '=', and quotes around the value are
					// stripped before escaping; for example, a='x' b becomes a="x" b, and an item
					// with no '=' is kept as it is.
					var args = attr.Split(new [] {'='}, 2);
					if (args.Length == 2)
						strBuf.AppendFormat("{0}=\"{1}\" ", args[0], XmlFriendly(args[1].Trim('"', '\'')));
					else
						strBuf.AppendFormat("{0} ", attr);
				}
			}
			return strBuf.ToString().Trim();
		}
		
		private static TextWriter _writer = null;
		private static int _detailLevelSetting = 0;

		private static bool _logTimes = false;

        private static void WriteLine(string s)
		{
			// A null writer means logging is off, so output is dropped. Each line is flushed at
			// once so the file stays current.
			if (_writer != null)
			{
				_writer.WriteLine(s);
				_writer.Flush();
			}
		}

    }
}
