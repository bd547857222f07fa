/*
 * Tracks native description pointers from creation to removal, so that the ones never removed can
 * be listed. Each LogCreation stores an entry keyed by the pointer, and each LogRemoval drops it.
 * ListGarbage then writes the entries still left to garbage.txt in the directory named by
 * IO_TMPDIR. While tracing is off, every logging method returns true without touching the
 * dictionary. Instance hands out one shared logger, created on first use.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using C5;

namespace Soldemex.Legacy
{
    /// <summary>Simple class for tracing legacy Descriptions to check for memory leaks.</summary>
    [SuppressMessage("Microsoft.Design", "CA1039:ListsAreStronglyTyped", MessageId="Soldemex.Legacy.DescriptionLogger._anonymousDescriptions")]
    public class DescriptionLogger
    {
        private const string TRACE_DESCRIPTIONS = "TRACE_DESCRIPTIONS";
        private static DescriptionLogger _instance;
        private IDictionary<long?, string> _anonymousDescriptions;
        private bool _traceDescriptions;
        public DescriptionLogger()
        {
            // Tracing starts on only when TRACE_DESCRIPTIONS parses as a boolean true, such as
            // "true" or "True". An unset or unparsable value makes TryParse write false.
            string tracesString = Environment.GetEnvironmentVariable(TRACE_DESCRIPTIONS);
            bool.TryParse(tracesString, out _traceDescriptions);
            _anonymousDescriptions = new HashDictionary<long?, string>();
        }

        /// <summary>
        /// Only descriptions logged while tracing is on get an entry. Removing one created before
        /// Enable finds no entry.
        /// </summary>
        public void Enable() { _traceDescriptions = true; }

        public void Disable() { _traceDescriptions = false; }

        public bool LogCreation(NDescription desc)
        {
            if (! _traceDescriptions) return true;
            Exception e = new Exception();
            // The key is the description's native pointer, so the matching LogRemoval must pass
            // that same pointer for the entry to clear.
            _anonymousDescriptions.Add(desc.SoldemexPointer, e.StackTrace);
            return true;
        }

        public bool LogCreation(long pointer)
        {
			if (!_traceDescriptions) return true;
            Exception e = new Exception();
            _anonymousDescriptions.Add(pointer, e.StackTrace);
            return true;
        }

        public static DescriptionLogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DescriptionLogger();
                }
                return _instance;
            }
        }
  
        public bool LogRemoval(NDescription desc)
        {
            if (!_traceDescriptions) return true;
            _anonymousDescriptions.Remove(desc.SoldemexPointer);
            return true;
        }

        public bool LogRemoval(long pointer)
        {
			if (!_traceDescriptions) return true;
            _anonymousDescriptions.Remove(pointer);
            return true;
        }

        public void ListGarbage()
        {
            if (!_traceDescriptions)
            {
                Console.WriteLine("Description tracing is not enabled");
            }
            else
            {
                // Keys still here belong to descriptions logged as created but never logged as
                // removed.
                ICollectionValue<long?> entries = _anonymousDescriptions.Keys;

                if (entries.Count == 0)
                {
                    Console.WriteLine("Perfect! No garbage descriptions left hanging around.");
                }
                else
                {
					StreamWriter writer1 = null;

					try
					{
						string tmpdir = Environment.GetEnvironmentVariable("IO_TMPDIR");
						DirectoryInfo tmp = new DirectoryInfo(tmpdir);
						// With tracing on, IO_TMPDIR must name a directory, or building the path
						// fails before anything is written.
						FileInfo fileInfo = new FileInfo(
							Path.Combine(tmp.FullName, "garbage.txt"));
						// Create overwrites any earlier file, so no old text is left at the
						// end of the file.
						writer1 = new StreamWriter(fileInfo.Create());
						foreach (long? key in entries)
						{
							writer1.Write(_anonymousDescriptions.Get(key));
							// A row of asterisks and a blank line separate one entry's text from
							// the next.
							writer1.Write("********************************************* \n\n");
						}
						writer1.Close();
						Console.WriteLine("wrote file " + fileInfo);
					}
					catch (IOException e)
					{
						// Only IOException is wrapped here; other exceptions pass up unchanged.
						throw new SystemException(
							"Failed to write garbage description stacktraces to file", e);
					}
                }
            }
        }
    }//End Class
}//End Namespace
