/*
 * Holds a database item's attributes as named values in a per-instance sorted dictionary keyed by
 * record names. Static tables map record numbers to names: a fixed set of known numbers, plus
 * names created on demand for unknown numbers and negative numbers assigned to unknown names.
 * These tables are shared by every instance and grow as lookups occur. The typed properties read
 * and write through GetValue and SetValue with their record number, which GetItemName turns into
 * the key. The browsable properties of the type are collected once, sorted, for
 * DeclaredProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Soldemex
{
    public class DBItem
    {
        /// <summary>
        /// Maps a lowercased unknown name to the lowercased generated name that GetItemNumber gave
        /// it.
        /// </summary>
        private static readonly SortedDictionary<string, string> g_added_fields;
        private static readonly PropertyDescriptorCollection g_declared_properties;
        private static readonly SortedDictionary<int, string> g_known_fields;

        static DBItem()
        {
            g_added_fields = new SortedDictionary<string, string>();

            g_known_fields = new SortedDictionary<int, string>();

            // Key 0 is always present; GetItemNumber relies on it as the smallest key at first and
            // as the prefix of generated names.
            g_known_fields[0] = "UNKNWON_RECORD";
            g_known_fields[420] = "Date";
            g_known_fields[421] = "Time";
            g_known_fields[430] = "DateTime";
            g_known_fields[440] = "Count";
            g_known_fields[450] = "Type";
            g_known_fields[470] = "Size";
            g_known_fields[472] = "ExistingDate";
            g_known_fields[1610] = "Name";
            g_known_fields[1616] = "Text";
            g_known_fields[1690] = "Version";
            g_known_fields[1710] = "User";

            g_declared_properties = TypeDescriptor.GetProperties(typeof (DBItem),
                                                                 new Attribute[] {BrowsableAttribute.Yes});
            g_declared_properties = g_declared_properties.Sort();
        }

        internal static PropertyDescriptorCollection DeclaredProperties
        {
            get { return g_declared_properties; }
        }

        internal static string GetItemName(int recordNumber)
        {
            if (!g_known_fields.ContainsKey(recordNumber))
            {
                // An unknown number gets a generated, zero-padded name that is remembered: 1668
                // becomes RECORD_NAME_001668.
                g_known_fields[recordNumber] = string.Format("RECORD_NAME_{0}", recordNumber.ToString().PadLeft(6, '0'));
            }
            return g_known_fields[recordNumber];
        }

        internal static int GetItemNumber(string recordName)
        {
            // Matching is case-insensitive, and a name seen before is first followed through its
            // alias to its generated name.
            recordName = recordName.ToLowerInvariant();

            if (g_added_fields.ContainsKey(recordName))
            {
                recordName = g_added_fields[recordName];
            }

            foreach (int key in g_known_fields.Keys)
            {
                if (g_known_fields[key].ToLowerInvariant() == recordName)
                {
                    return key;
                }
            }

            // An unknown name gets a number one below the smallest key, so numbers count down from
            // -1. It is named after the entry at key 0 with _9 and five padded digits appended,
            // giving the suffix _900001 for -1. The alias is stored so the same name later returns
            // the same number.
            var number = int.MinValue;

            IEnumerator<int> e = g_known_fields.Keys.GetEnumerator();
            if (e != null && e.MoveNext())
            {
                number = e.Current - 1;

                g_known_fields[number] = string.Format("{0}_9{1}", g_known_fields[0], (-1*number).ToString().PadLeft(5, '0'));
                g_added_fields[recordName] = g_known_fields[number].ToLowerInvariant();
            }

            return number;
        }

        #region Fields

        private readonly SortedDictionary<string, object> _fields = new SortedDictionary<string, object>();

        #endregion

        #region Public attributes

        public DBItem()
        {
        }

        public DBItem(params object[] properties)
        {
            if (properties.Length > 0)
            {
                ReadProperties(properties);
            }
        }

        #endregion

        #region Method

        private void ReadProperties(IList properties)
        {
            _fields.Clear();

            if (properties.Count > 0)
            {
                // Arguments alternate key and value; an odd trailing element is ignored. Keys are
                // stored as given, so they must match record names such as Name for the properties
                // to see them.
                for (int i = 0; i < properties.Count/2; i++)
                {
                    object key = properties[2*i];
                    object value = properties[2*i + 1];

                    string recordName = Convert.ToString(key);

                    _fields[recordName] = value;
                }
            }
        }


        public override string ToString()
        {
            return Name;
        }

        public void RefreshProperties(IList properties)
        {
            if ((properties == null) || (properties.Count == 0))
            {
                return;
            }

            // Fixed positions 1, 2, 8 and 9 are read, so a non-empty list needs at least ten
            // entries; the other positions are not used.
            Text = Convert.ToString(properties[1]);
            User = Convert.ToString(properties[2]);
            Size = Convert.ToInt32(properties[8]);
            Count = Convert.ToInt32(properties[9]);
        }

        #endregion

        #region Properties

        [Browsable(true)]
        [PropertyView(PropertyView.Names | PropertyView.Details | PropertyView.Properties)]
        [DeclaredProperty(true)]
        [ReadOnly(true)]
        [DisplayName("@Name")]
        public string Name
        {
            // 1610 maps to Name in the static table, so this property reads and writes the field
            // keyed Name.
            get { return GetValue<string>(1610); }
            set { SetValue(1610, value); }
        }

        [Browsable(true)]
        [PropertyView(PropertyView.Details | PropertyView.Properties)]
        [DeclaredProperty(true)]
        [DisplayName("@Version")]
        [ReadOnly(true)]
        public string Version
        {
            get { return GetValue<string>(1690); }
            set { SetValue(1690, value); }
        }

        [ReadOnly(true)]
        [DeclaredProperty(true)]
        [Browsable(true)]
        [DisplayName("@Soldemex Date/Time")]
        public int DateTime
        {
            get { return GetValue<int>(430); }
            set { SetValue(430, value); }
        }

        [DisplayName("@Date")]
        [ReadOnly(true)]
        [Browsable(true)]
        [DeclaredProperty(true)]
        [PropertyView(PropertyView.Details | PropertyView.Properties)]
        public string Date
        {
            get { return GetValue<string>(420); }
            set { SetValue(420, value); }
        }

        [DeclaredProperty(true)]
        [ReadOnly(true)]
        [Browsable(true)]
        [DisplayName("@Time")]
        [PropertyView(PropertyView.Details | PropertyView.Properties)]
        public string Time
        {
            get { return GetValue<string>(421); }
            set { SetValue(421, value); }
        }

        [DisplayName("@Type")]
        [ReadOnly(true)]
        [Browsable(true)]
        [DeclaredProperty(true)]
        [PropertyView(PropertyView.Details | PropertyView.Properties)]
        public int Type
        {
            get { return GetValue<int>(450); }
            set { SetValue(450, value); }
        }

        [Browsable(true)]
        [DeclaredProperty(true)]
        [ReadOnly(true)]
        [DisplayName("@Size")]
        [PropertyView(PropertyView.Details | PropertyView.Properties)]
        public int Size
        {
            get { return GetValue<int>(470); }
            set { SetValue(470, value); }
        }

        [ReadOnly(true)]
        [DeclaredProperty(true)]
        [Browsable(true)]
        [DisplayName("@Records Count")]
        public int Count
        {
            get { return GetValue<int>(440); }
            set { SetValue(440, value); }
        }

        [Browsable(true)]
        [DisplayName("@User")]
        [ReadOnly(true)]
        [DeclaredProperty(true)]
        [PropertyView(PropertyView.Details | PropertyView.Properties)]
        public string User
        {
            get { return GetValue<string>(1710); }
            set { SetValue(1710, value); }
        }

        [ReadOnly(true)]
        [DisplayName("@Existing Soldemex Date/Time")]
        [DeclaredProperty(true)]
        [Browsable(true)]
        public int ExistingDate
        {
            get { return GetValue<int>(472); }
            set { SetValue(472, value); }
        }

        [ReadOnly(true)]
        [Browsable(true)]
        [DeclaredProperty(true)]
        [PropertyView(PropertyView.Details | PropertyView.Properties)]
        [DisplayName("@Description")]
        public string Text
        {
            get { return GetValue<string>(1616); }
            set { SetValue(1616, value); }
        }

        #endregion

        #region Method

        private T GetValue<T>(string fieldName)
        {
            // Lookup first tries the name as given, then the generated name registered for it; a
            // missing field yields default(T), for example 0 for Size.
            if (!_fields.ContainsKey(fieldName))
            {
                if (!g_added_fields.ContainsKey(fieldName.ToLowerInvariant()))
                {
                    return default(T);
                }

                fieldName = g_added_fields[fieldName.ToLowerInvariant()];

                if (!_fields.ContainsKey(fieldName))
                {
                    return default(T);
                }
            }

            // Stored values are converted to T, so the string 12 read through an int property
            // gives 12.
            return (T) Convert.ChangeType(_fields[fieldName], typeof (T));
        }

        private T GetValue<T>(int recordNumber)
        {
            return GetValue<T>(GetItemName(recordNumber));
        }

        private void SetValue(string fieldName, object value)
        {
            // A name not yet present is normalised through the static tables: a known name in any
            // case maps to its canonical spelling, and an unknown one to a newly generated name.
            if (!_fields.ContainsKey(fieldName))
            {
                fieldName = GetItemName(GetItemNumber(fieldName));
            }

            _fields[fieldName] = value;
        }

        private void SetValue(int recordNumber, object value)
        {
            SetValue(GetItemName(recordNumber), value);
        }

        #endregion
    }
}
