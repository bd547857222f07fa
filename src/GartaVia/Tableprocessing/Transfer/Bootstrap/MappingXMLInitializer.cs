/*
 * Reads one table-mapping definition from XML and registers it with the manager. The root's name
 * attribute names the mapping, and the source and target parameter sections become dictionaries of
 * converted values. Each column element adds its key flag and data type to a
 * PreconfiguredTableMapping, and can also mark the column as ignored. The stream is closed after
 * loading whether or not parsing succeeds. Registration happens only after every column has been
 * read, so a failure midway registers nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using C5;

using System.Security.Permissions;
using System.Xml;
using System.Xml.Linq;

using GartaVia.Tableprocessing.Transfer.Mapping;
using Soldemex.Util;


namespace GartaVia.Tableprocessing.Transfer.Bootstrap {
	public class MappingXMLInitializer : XMLInitializerBase{

		private const String MAPPING_NAME = "name";
		
		private const String SOURCE_PARAMS = "source-parameters";
		private const String TARGET_PARAMS = "target-parameters";
		private const String COL_MAPPINGS = "column-mappings";
		private const String COLUMN = "column";
		private const String INCLUDE_ALL = "include-all-from-source";
		
		private const String COL_NAME = "name";
		private const String COL_KEY = "key";
		private const String COL_DATATYPE = "data-type";
		private const String COL_IGNORE = "ignore";
		private const String COL_TRANSFORMATION = "transformation";
		
		
		public MappingXMLInitializer(TransferManager manager) : base(manager) {
			
		}
		
		/**
		 * Initializes TransferManagers mapping registry with the mapping pointed to by the stream.
		 * @param stream stream that describes the transformation in xml format. After use stream is closed in this method. 
		 * @exception if something stupid happens during reading the xml document an exception is thrown
		 */
		public override void Initialize(Stream stream ){
			XDocument doc;
			XmlTextReader reader;
			try{
				reader = new XmlTextReader(stream);
				// With no resolver, external entities and DTD references in the document are not
				// fetched.
				reader.XmlResolver = null;
				doc = XDocument.Load(reader);
			}catch(Exception e){
				// Any read or parse failure is wrapped, with the original exception kept as the
				// inner one.
				throw new SystemException("Could not read the xml document",e);
			}finally{
				stream.Close();
			}
			XElement rootElement = doc.Root; 
			Console.WriteLine("Root name: " + rootElement.Name);
			String mappingName = rootElement.Attribute (MAPPING_NAME).Value;
			Console.WriteLine("mappingName name: " + rootElement.Name);
			// The name is trimmed in place; a blank name stops the load before anything is
			// registered.
			if(mappingName == null || ("").Equals(mappingName=mappingName.Trim()))
				throw new SystemException("Can not create a mapping w/out a name");
				
			IDictionary<string, Object> sourceParams = new HashDictionary<string, Object>();
			IDictionary<string, Object> targetParams = new HashDictionary<string, Object>();
			AddParamsToMap(sourceParams, rootElement.Element(SOURCE_PARAMS));
			AddParamsToMap(targetParams, rootElement.Element(TARGET_PARAMS));
			
			
			PreconfiguredTableMapping mapping = new PreconfiguredTableMapping(sourceParams, targetParams);
			XElement columnMappings = rootElement.Element(COL_MAPPINGS);
			// Column mappings are optional; without them the mapping carries only the parameters.
			if(columnMappings!=null){
				foreach (XElement xelem in columnMappings.Descendants(COLUMN)){
					String sourceColumn = xelem.Attribute (COL_NAME).Value;
					// Columns without a usable name are skipped silently.
					if(sourceColumn == null || ("").Equals(sourceColumn=sourceColumn.Trim()))
						continue;
					// Only an attribute that converts to true marks the column ignored; it is
					// still added below with its key and type.
					Object ignore = Soldemex.Util.Converter.Convert(xelem.Attribute(COL_IGNORE)==null?null:xelem.Attribute(COL_IGNORE).Value);
					if(ignore is Nullable<bool> && ((Nullable<bool>)ignore).Value==true){
						mapping.AddIgnoredColumn(sourceColumn);
			        }

			        // The data type is matched by prefix in String2class; an absent or unknown
			        // type gives null.
			        Type dataType = String2class(xelem.Attribute (COL_DATATYPE)==null?null:xelem.Attribute (COL_DATATYPE).Value);
			        Object keyO = Soldemex.Util.Converter.Convert(xelem.Attribute (COL_KEY)==null?null:xelem.Attribute (COL_KEY).Value);
			        // The key must convert to a bool or be absent; absent means false.
			        if(keyO!=null && !(keyO is Nullable<bool>)){
			        	throw new SystemException("key attribute must be either true or false (or not defined at all)");
			        }
			        if(keyO==null)
			        	keyO = false;
					mapping.AddColumnInfo(sourceColumn, ((Nullable<bool>)keyO).Value, dataType);
					XElement funcXml =  xelem.Element(COL_TRANSFORMATION);
					
					if(funcXml!=null){
						String funcbody = funcXml.Value.Trim();

					}	

				}
			}

			TargetManager.RegisterMapping(mappingName, mapping);	
		}
		
		/// <summary>
		/// Skips null values and null or blank keys. Strings are trimmed, skipped when blank and
		/// converted only when convert is true; other values are stored unchanged under the trimmed
		/// key.
		/// </summary>
		private void AddNonEmptyValueToMap(IDictionary<string,object> target, string key, object value_ren, bool convert){
			if(!(value_ren!=null && key!=null && !(("").Equals(key=key.Trim()))))
				return;
			if(value_ren is String){
				if(("").Equals(value_ren=((String)value_ren).Trim()))
					return;
				if(convert)
					value_ren = Soldemex.Util.Converter.Convert( (String) value_ren);
			}
			// A later parameter with the same name replaces the earlier one.
			target.Add(key, value_ren);	
		}
		private void AddNonEmptyValueToMap(IDictionary<string,object> target, string key, object value_ren){
			AddNonEmptyValueToMap(target, key, value_ren, false);
		}

		/// <summary>
		/// Takes each parameter's value from its value attribute. When that is missing or blank,
		/// the trimmed text of the last descendant element is used: a parameter with no value
		/// attribute and children holding "1" and "2" ends up with "2".
		/// </summary>
		private void AddParamsToMap(IDictionary<string,object> target, XElement container){
			if(container!=null){
				foreach(XElement xelem in container.Descendants(PARAM_TAG_NAME)){
					String key = xelem.Attribute("name").Value;
					String strvalue = xelem.Attribute(PARAM_VALUE)==null?null:xelem.Attribute(PARAM_VALUE).Value;
					if(strvalue == null || ("").Equals(strvalue=strvalue.Trim())){
						System.Collections.Generic.IEnumerable<XElement> embedded = xelem.Descendants();
						foreach(XElement value in embedded){
							strvalue = value.Value.Trim();
						}
					}	
					AddNonEmptyValueToMap(target, key, strvalue,true);
				}
			}
		}
		/// <summary>
		/// Matches when the given text is a prefix of "string", "real" or "integer",
		/// case-sensitively: "str" gives string, "r" gives double and "int" gives int, while
		/// "String" gives null.
		/// </summary>
		private Type String2class (string name){
			if(name==null)
				return null;
			if("string".StartsWith(name))
				return typeof(string);
			if("real".StartsWith(name))
				return typeof(double);
			if("integer".StartsWith(name))
				return typeof(int);
			return null;
		}
	}
}
