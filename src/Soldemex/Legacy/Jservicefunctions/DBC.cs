/*
 * Bridges native callers to a table-transfer manager. A TransferManager with a soldemex resource
 * link and two XML initializers is built on first use and held in static fields; every entry point
 * except Close builds it first if needed. Transfer reads source and target parameter maps out of
 * native descriptions and hands them to the manager, while Addmapping and Addlink feed XML files
 * to the initializers. The query methods go the other way: they pack link names, mapping names or
 * option maps into new native descriptions and return pointers to them. Close disposes the manager
 * and clears the flag, so the next call rebuilds everything.
 */
using C5;
using Soldemex.Util;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using GartaVia.Tableprocessing.Transfer;
using GartaVia.Tableprocessing.Transfer.Bootstrap;
using GartaVia.Tableprocessing.Transfer.Link.Napanative;
using Soldemex.Legacy.NativeAccess;
using ILOG.J2CsMapping.Util;

namespace Soldemex.Legacy.Jservicefunctions
{
    /// <summary>
    /// Has only static members and a private constructor, so it is never instantiated and all state
    /// lives in the static fields.
    /// </summary>
    public sealed class DBC
    {
        public const int ID = 59;

        private static bool _initialized = false;

        /// <summary>
        /// ID_RECORD and NAME_RECORD share the number 1710, so a description written by
        /// CreateStringHolder also answers a lookup for ID_RECORD.
        /// </summary>
        private const int ID_RECORD = 1710;

        /// <summary>
        /// Records 1610 and 999 hold the parallel key and value strings of an option map.
        /// Map2description writes them and ExtractParams reads them, so both must keep the same
        /// numbers.
        /// </summary>
        private const int KEY_RECORD = 1610;

        private const int VALUE_RECORD = 999;

        private const int NAME_RECORD = 1710;

        private DBC()
        {
        }

        /// <summary>
        /// Runs once until Close clears the flag. The soldemex link is registered before the XML
        /// initializers are built on the same manager, so link and mapping files can refer to it by
        /// name.
        /// </summary>
        private static void Initialize()
        {
            if (_initialized) return;
            //set org.xml.sax.driver, if it is not set
            String key = "org.xml.sax.driver";
            String value = System.Environment.GetEnvironmentVariable(key);
            if (value == null)
            {
                var properties = new ILOG.J2CsMapping.Util.Properties();
                properties.SetProperty(key, "org.apache.xerces.parsers.SAXParser");
            }
            // Initialize a new transfer manager
            _manager = new TransferManager();
            // Register soldemex as a native link
            _manager.RegisterResourceLink("soldemex", new SoldemexLink(SoldemexFactory.DefaultInstance));
            // Initialize link and mapping xml intializers
            _linkInitializer = new ResourceLinkXMLInitializer(_manager);
            _mappingInitializer = new MappingXMLInitializer(_manager);
            // The flag is set only after the manager and both initializers exist, so an exception
            // while building them leaves it false and the next call tries again.
            _initialized = true;
        }
        /// <summary>
        /// Rebuilt on every Initialize run. Close does not clear these two, but every caller runs
        /// Initialize once the flag is false, which replaces them before use.
        /// </summary>
        private static ResourceLinkXMLInitializer _linkInitializer;
        private static MappingXMLInitializer _mappingInitializer;
        private static TransferManager _manager;

        /// <summary>
        /// Both descriptions are read before any transfer starts. A bad description, such as
        /// mismatched key and value record sizes, surfaces as SoldemexRuntimeException and nothing
        /// is transferred.
        /// </summary>
        internal static void Transfer(long  srcArgDescriptionPointer , long  trgtArgDescriptionPointer)
        {
            if(!_initialized)Initialize();
            IDictionary<string, object> sourceParams;
            IDictionary<string, object> targetParams;
            try
            {
                // Extract parameters from native description pointer
                sourceParams  = ExtractParams(srcArgDescriptionPointer);
                targetParams = ExtractParams(trgtArgDescriptionPointer);
            }
            catch (Exception e)
            {
                // The inner exception keeps the cause, such as the size mismatch from
                // ExtractParams, a failed cast when a record has another type, or a null record
                // when neither key record is present.
                throw new SoldemexRuntimeException("Problem reading the given parameters.",e);
            }
            // Transfer
            _manager.TransferRowSet(sourceParams, targetParams);
        }
       
        internal static void Transfer(string srcArgDescriptionName, string tgtArgDescriptionName)
        {
            // Each name is passed through TP.Dmr and the results go to the pointer overload, so
            // reading and error handling follow the same path.
            Transfer(TP.Dmr(srcArgDescriptionName), TP.Dmr(tgtArgDescriptionName));            
        }

        /// <summary>
        /// Parses the file with the current manager's mapping initializer. A missing file raises
        /// SoldemexRuntimeException before the initializer is touched.
        /// </summary>
        internal static void Addmapping(String xmlFileName) {
            if(!_initialized)Initialize();
            FileInfo xmlFile = new FileInfo(xmlFileName);
            if (!xmlFile.Exists || !xmlFile.Exists)
                throw new SoldemexRuntimeException("The given string does not represent a valid file");
            _mappingInitializer.Initialize(xmlFile);
        }
		
		/// <summary>
		/// Same check as Addmapping, but the file goes to the link initializer.
		/// </summary>
		internal static void Addlink(String xmlFileName) {
            if(!_initialized)Initialize();
            FileInfo xmlFile = new FileInfo(xmlFileName);
            if (!xmlFile.Exists || !xmlFile.Exists)
                throw new SoldemexRuntimeException("The given string does not represent a valid file");
		    _linkInitializer.Initialize(xmlFile);
		}
		
        /// <summary>
        /// Works even when nothing was initialized, because the manager is closed only if present.
        /// The next call builds a new manager that starts without the links and mappings added to
        /// the old one.
        /// </summary>
        internal static void Close()
        {
            if (_manager != null)
            {
                _manager.Close();
                _manager = null;
            }
            _initialized = false;
        }

        /// <summary>
        /// Returns the handle of a new native description whose NAME_RECORD lists the registered
        /// link names.
        /// </summary>
        internal static long Linknames()
        {
            if(!_initialized)Initialize();
            return (long)CreateStringHolder(_manager.RegisteredLinkNames).SoldemexPointer;
        }

        internal static long Mappingnames()
        {
            if (!_initialized) Initialize();
            return (long)CreateStringHolder(_manager.RegisteredMappingNames).SoldemexPointer;
        }

        /// <summary>
        /// Returns 0 when no mapping has the given name. Otherwise it returns a description of the
        /// mapping's source options in key/value record form.
        /// </summary>
        internal static long Sourceparamsinmapping(String mappingName)
        {
            if (!_initialized) Initialize();
            GartaVia.Tableprocessing.Transfer.Mapping.ITableMapping m = _manager.GetTableMapping(mappingName);
            if (m == null)
            {
                return 0;
            }
            IDictionary<String, Object> options = m.SourceOptions;
            return (long)Map2description(options).SoldemexPointer;
        }

        /// <summary>
        /// Mirror of Sourceparamsinmapping using the mapping's target options.
        /// </summary>
        internal static long Targetparamsinmapping(String mappingName)
        {
            if (!_initialized) Initialize();
            GartaVia.Tableprocessing.Transfer.Mapping.ITableMapping m = _manager.GetTableMapping(mappingName);
            if (m == null)
            {
                return 0;
            }
            IDictionary<String, Object> options = m.TargetOptions;
            return (long)Map2description(options).SoldemexPointer;
        }

        /// <summary>
        /// Returns 0 for an unknown link name, otherwise the link's transfer options in key/value
        /// form.
        /// </summary>
        internal static long Paramsinlink(String linkName)
        {
            if (!_initialized) Initialize();
            GartaVia.Tableprocessing.Transfer.Link.IResourceLink m = _manager.GetResourceLink(linkName);
            if (m == null)
            {
                return 0;
            }
            IDictionary<String, Object> options = m.TransferOptions;
            return (long)Map2description(options).SoldemexPointer;
        }

        /// <summary>
        /// Exposes the manager's default source options in key/value form, and needs no registered
        /// mapping.
        /// </summary>
        internal static long Sourceparamdefaults()
        {
            if (!_initialized) Initialize();
            IDictionary<String, Object> options = TransferManager.DEFAULT_SOURCE_OPTIONS;
            return (long)Map2description(options).SoldemexPointer;
        }

        internal static long Targetparamdefaults()
        {
            if (!_initialized) Initialize();
            IDictionary<String, Object> options = TransferManager.DEFAULT_TARGET_OPTIONS;
            return (long)Map2description(options).SoldemexPointer;
        }

        /// <summary>
        /// Writes each string at positions 1 to Count in enumeration order. For three names the
        /// record is sized 3 and filled at 1, 2 and 3.
        /// </summary>
        private static NDescription CreateStringHolder(ICollection<string> c)
        {
            NDescription desc = NDescription.Create();
            NStringRecord rec = desc.CreateStringRecord(NAME_RECORD);
            rec.Size = (c.Count);
            int index = 1;
            foreach (string s in c)
            {
                rec.Set(index++, s);
            }
            return desc;
        }
   
        /// <summary>
        /// Keys and values go into two records of equal size at matching 1-based positions. Null
        /// values are written as empty strings and others through ToString. For {mode: 2, file:
        /// null}, both records get size 2, the keys hold mode and file, and the values hold "2" and
        /// "", in the map's enumeration order.
        /// </summary>
        private static NDescription Map2description(IDictionary<String ,Object> m)
        {
            NDescription desc = NDescription.Create();
            NStringRecord keys = desc.CreateStringRecord(KEY_RECORD);
            NStringRecord values = desc.CreateStringRecord(VALUE_RECORD);
            keys.Size=(m.Count);
            values.Size=(m.Count);
            int i = 1;
            foreach (KeyValuePair<string, Object> e in m.EntrySet)
            {
                keys.Set(i, e.Key);
                values.Set(i++, e.Value == null ? "" : e.Value.ToString());
            }
            return desc;
        }

        /// <summary>
        /// Reads a native description back into a map. Keys come from KEY_RECORD, or from
        /// NAME_RECORD when that record is absent, and values come from VALUE_RECORD at the same
        /// positions. Keys are lower-cased and each value string goes through Converter.Convert, so
        /// keys that differ only in case collide.
        /// </summary>
        private static IDictionary<String, Object> ExtractParams(long paramDescPtr)
        {
            NDescription desc = new NDescription(paramDescPtr);
            NStringRecord keys = (NStringRecord)desc.GetRecordByNumber(KEY_RECORD);
            if (keys == null)keys = (NStringRecord)desc.GetRecordByNumber(NAME_RECORD);
            NStringRecord values = (NStringRecord)desc.GetRecordByNumber(VALUE_RECORD);
            // Values are paired with keys by position, so both records must have the same size.
            if (!(keys.Size == values.Size))throw new Exception("Record sizes do not match");
            IList<String> tempList = CollectionConvertor.ToC5<String>(keys.GetValues());
            IList<String> vList = CollectionConvertor.ToC5<String>(values.GetValues());
            // Check for parameters
            IDictionary<String, Object> retval = new HashDictionary<String,Object>();
            // The converted lists are indexed from 0, even though Map2description and
            // CreateStringHolder set record entries starting at 1.
            for (int i = 0; i < tempList.Count; ++i)
            {
                retval.Add(tempList[i].ToLower(), Soldemex.Util.Converter.Convert(vList[i]));
            }
            return retval;
        }
    }
}
