/*
 * Runs xUnit checks over the Soldemex core: descriptions and their typed records, record
 * numbering, script lists and their element-wise arithmetic, tables and their change events,
 * variables backed by a vardef table, quantities, description types, leak reporting, console
 * output and database item lists. Most tests open an Engine in a using block, create what they
 * need by name, and remove or dispose it before the block ends. Each test traces concrete values
 * through a sequence of calls, so the order of the calls inside a test matters to its asserts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Soldemex;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util.Measure;
using Soldemex.Variables;
using Soldemex.Variables.Sources;
using Xunit;

namespace GartaVia.Tests
{
    /// <summary>The Soldemex core jobs: descriptions, records, tables, variables, quantities.</summary>
    public class CoreTests
    {
        [Fact]
        public void DescriptionsHoldTypedRecords()
        {
            using (new Engine())
            {
                NDescription d = NDescription.Create("DATA*T1");
                // A record of size 5: setting three values leaves slots 3 and 4 at zero, and r[4]
                // = 9 fills the last slot, giving 1, 2, 3, 0, 9.
                NDoubleRecord r = d.CreateDoubleRecord(5);
                r.Values = new[] { 1.0, 2, 3 };
                r[4] = 9;
                Assert.Equal(new[] { 1.0, 2, 3, 0, 9 }, r.Values);
                Assert.False(r.HasDuplicates);
                // Inserting 7 at index 1 gives 1, 7, 2, 3, 0, 9; RemoveElements(4, 1) then drops
                // the zero at index 4, leaving five values again.
                r.Insert(1, 7.0);
                r.RemoveElements(4, 1);
                Assert.Equal(new[] { 1.0, 7, 2, 3, 9 }, r.Values);
                // Adding a scalar works per element: 1+1, 7+1, 2+1, 3+1, 9+1.
                Assert.Equal(new[] { 2.0, 8, 3, 4, 10 }, (r + 1.0).ToArray());

                // Lookup by number gives back the typed record, not only the base NRecord.
                NRecord again = d.GetRecordByNumber(5);
                Assert.IsType<NDoubleRecord>(again);
                Assert.Equal(5, again.Number);
                // A string record of size 2 placed last; its unset first slot reads as an empty
                // string, Next() from record 5 reaches it, and the description then holds two
                // records.
                NStringRecord s = d.CreateStringRecord(6, 2, NRecordPosition.Last);
                s.Set(2, "b");
                Assert.Equal(new[] { "", "b" }, s.Values);
                Assert.Equal(s, again.Next());
                Assert.Equal(2, d.Size);

                // Creating a name that already exists fails with a native exception; after Delete,
                // Find returns null.
                var dup = Assert.Throws<SoldemexNativeException>(() => NDescription.Create("DATA*T1"));
                Assert.Contains("already exists", dup.Message);
                NDescription.Delete("DATA*T1");
                Assert.Null(NDescription.Find("DATA*T1"));
            }
        }

        [Fact]
        public void RecordNumbersAreKeptSubsequent()
        {
            using (new Engine())
            {
                // Records 10, 11 and 12 hold values equal to their numbers, so later moves can be
                // checked by value.
                NDescription d = NDescription.Create();
                d.CreateInt32Record(10).Value = 10;
                d.CreateInt32Record(11).Value = 11;
                d.CreateInt32Record(12).Value = 12;
                // The first free number in 10..20 is 13, just past the run.
                Assert.Equal(13, NDescriptionUtils.GetNextFreeRecordNumber(d, 10, 20));

                // Afterwards the run from 10 holds two records with values 11 and 12, so the later
                // records moved down one number.
                NDescriptionUtils.RemoveAndDecreaseSubsequentRecordNumbers(d, 10, 12);
                var records = NDescriptionUtils.GetRecordsWithSubsequentNumbers(d, 10, 99);
                Assert.Equal(2, records.Count);
                Assert.Equal(11, ((NIntegerRecord)records[0]).Value);
                Assert.Equal(12, ((NIntegerRecord)records[1]).Value);
                // With 10 and 11 both taken, no number is free in 10..11 and the search throws.
                Assert.Throws<SystemException>(() => NDescriptionUtils.GetNextFreeRecordNumber(d, 10, 11));
                d.Remove();
            }
        }

        [Fact]
        public void ScriptListsSortLocateAndCompute()
        {
            // DmSort orders the key list and applies the same reordering to the other list.
            var key = new NIntegerList { 3, 1, 2 };
            var other = new NStringList { "c", "a", "b" };
            key.DmSort(other);
            Assert.Equal(new[] { 1, 2, 3 }, key);
            Assert.Equal(new[] { "a", "b", "c" }, other);
            // The keys differ by only 1e-6, yet b (key 1.0) ends up first, so they are ordered and
            // not treated as equal.
            var nearKey = new NDoubleList { 1.000001, 1.0 };
            var nearOther = new NStringList { "a", "b" };
            nearKey.DmSort(nearOther);
            Assert.Equal(new[] { "b", "a" }, nearOther);
            var part = new NDoubleList();
            // The expected 5, 10 and 15 are the values at positions 0.5, 1.0 and 1.5 of 0, 10, 20,
            // interpolated linearly.
            new NDoubleList { 0, 10, 20 }.DmRpart(part, 0.5, 1.5);
            Assert.Equal(new[] { 5.0, 10, 15 }, part);
            // 2.5 lies a quarter of the way from 0 to 10, so the located position is 0.25.
            Assert.Equal(0.25, new NDoubleList { 0, 10 }.DmLocate(2.5, 0, DMLocateStrOption.Contains));
            // Neighbours are 8e-6 apart, but the first and last are 1.6e-5 apart; only the middle
            // value is dropped, so the last is measured against the kept 1.0 rather than its
            // removed neighbour.
            var chain = new NDoubleList { 1.0, 1.000008, 1.000016 };
            chain.DmRemoveDupl();
            Assert.Equal(new[] { 1.0, 1.000016 }, chain);
            // The lists first differ at index 2 (3 against 4).
            Assert.Equal(2, new NIntegerList { 1, 2, 3 }.DmDiff(new NIntegerList { 1, 2, 4 }));
            var names = new NStringList { "P1", "P4", "Q" };
            // With P1 and P4 taken the expected free number is 5, not the gap at 2 or 3.
            Assert.Equal(5, names.DmLocate("P", 0, DMLocateStrOption.FirstFreeIndex));
            Assert.Equal(1, names.DmLocate("P?", 0, DMLocateStrOption.Wildcards));
            // Moving index 0 to index 2 shifts the other two left.
            names.DmMove(0, 2);
            Assert.Equal(new[] { "P4", "Q", "P1" }, names);
            var ints = new NIntegerList { 1, 2, 3, 4, 5 };
            // Shrinking then growing loses the dropped values; the new slots are zero.
            ints.Resize(2);
            ints.Resize(4);
            Assert.Equal(new[] { 1, 2, 0, 0 }, ints);
            // Writing past the end of an empty NList pads the gap with default values.
            var padded = new NList<int>();
            padded[3] = 7;
            Assert.Equal(new[] { 0, 0, 0, 7 }, padded);
        }

        [Fact]
        public void ScriptListArithmeticIsElementWise()
        {
            // Two lists combine element by element and a scalar applies to each element; integer
            // division truncates toward zero, so -7 / 2 is -3.
            Assert.Equal(new[] { 4.0, 6.0 }, new NDoubleList { 1, 2 } + new NDoubleList { 3, 4 });
            Assert.Equal(new[] { 3, -3 }, new NIntegerList { 7, -7 } / 2);
            Assert.Equal(new[] { "ax", "bx" }, new NStringList { "a", "b" } + "x");
            // Unequal lengths, division by zero, multiplying strings and arithmetic on a plain
            // NList<int> each throw, each with its own exception type.
            Assert.Throws<NotSupportedException>(() => new NDoubleList { 1 } - new NDoubleList { 1, 2 });
            Assert.Throws<ArgumentException>(() => new NDoubleList { 1 } / 0.0);
            Assert.Throws<NotSupportedException>(() => new NStringList { "a" } * "b");
            Assert.Throws<NotImplementedException>(() => new NList<int> { 1 } + 1);
        }

        [Fact]
        public void TablesKeepColumnsAndRowsAndTellTheirChanges()
        {
            using (new Engine())
            {
                NTable t = NTable.Create("DEMO");
                var changes = new List<string>();
                // Each event is recorded as its mode plus the change type and its line or column,
                // built by Describe.
                t.TableChanged += (o, e) => changes.Add(e.ChangeMode + ":" + Describe(e));
                t.Columns.Add("ID", NColumnType.String);
                t.Columns.KeyName = "ID";
                t.Columns.Add("X", NColumnType.Double);
                t.Columns.Add("N", NColumnType.Integer);
                // A column added without a type reads as double at runtime.
                NColumn vt = t.Columns.Add("VT");
                Assert.Equal("TAB*DEMO", t.Name);
                Assert.Equal(new[] { "ID", "X", "N", "VT" }, t.Columns.Select(c => c.Name).ToArray());
                Assert.Equal(typeof(double), vt.RuntimeType);
                Assert.Equal(NColumnStatus.Key, t.Columns[0].Status);

                changes.Clear();
                t.Rows.Add("B", 2.5, 7);
                // the host announces the new line, each value written, then the C# side the filled line
                Assert.Equal(new[] { "Contents:AddLine 0", "Contents:Change 0", "Contents:Change 0", "Contents:Change 0",
                    "Contents:AddLine 0" }, changes.ToArray());
                t.Rows.Add("A", 1.5, 8);
                // Cells can be read by key and column name.
                Assert.Equal(1.5, t["A", "X"]);

                // Text written to a double cell is converted; an object with no conversion throws
                // TableAssignValueException.
                t[0, 1] = "2";
                Assert.Equal(2.0, t[0, 1]);
                Assert.Throws<TableAssignValueException>(() => t[0, 1] = new object());
                // UpdateByKey returns the number of rows changed, here one, and leaves row B as it
                // was.
                var update = new C5.HashDictionary<object, object>();
                update.Add("X", 3.0);
                Assert.Equal(1, t.Rows.UpdateByKey("A", update));
                Assert.Equal(3.0, t["A", "X"]);
                Assert.Equal(2.0, t["B", "X"]);

                // Sorting by ID ascending puts A before B, so row 0 is now A with N = 8.
                t.ApplySort(t.GetPropertyDescriptor("ID"), ListSortDirection.Ascending);
                Assert.Equal(new[] { "A", "B" }, t.Columns.Key.GetValues().ToArray());
                Assert.Equal(8, t[0, "N"]);

                changes.Clear();
                t.Rows.RemoveByKey("A");
                Assert.Contains("Contents:DelLine 0", changes);
                Assert.Equal(1, t.RowCount);
                t.Columns.Remove("N");
                Assert.Equal(new[] { "ID", "X", "VT" }, t.Columns.Select(c => c.Name).ToArray());
                Assert.Contains("Structure:DelColumn 2", changes);

                t.Rows.Add("C", 3.0);
                t.Rows.Add("D", 4.0);
                // Read opens the saved copy under the TAB* prefix, with rows in the sorted order
                // B, C, D.
                t.Save("DEMO2");
                NTable copy = NTable.Read("DEMO2");
                Assert.Equal("TAB*DEMO2", copy.Name);
                Assert.Equal("B", copy[0, "ID"]);
                // rows cached next to one not yet read follow an insert and a removal
                Assert.Equal("B D", copy.Rows[0].Key + " " + copy.Rows[2].Key);
                // Inserting A at 0 shifts B, C, D down one, so index 2 becomes C.
                copy.Rows.Insert(0, new object[] { "A" });
                Assert.Equal("C", copy.Rows[2].Key);
                copy.Dispose();
                // A fresh copy from DEMO3; removing row 0 moves D from index 2 to index 1.
                t.Save("DEMO3");
                copy = NTable.Read("DEMO3");
                Assert.Equal("B C", copy.Rows[0].Key + " " + copy.Rows[1].Key);
                copy.Rows.RemoveAt(0);
                Assert.Equal("D", copy.Rows[1].Key);
                copy.Dispose();
                t.Dispose();
            }
        }

        /// <summary>
        /// Content changes give their type and line, structure changes their type and column, any
        /// other event an empty string.
        /// </summary>
        private static string Describe(TableChangedEventArgs e)
        {
            var contents = e as TableContentsChangedEventArgs;
            if (contents != null)
                return contents.ChangeType + " " + contents.Line;
            var structure = e as TableStructureChangedEventArgs;
            return structure != null ? structure.ChangeType + " " + structure.Column : "";
        }

        [Fact]
        public void VariablesFollowTheirVardefTable()
        {
            using (new Engine())
            {
                // The table keyed by ID with TYPE and VALUE columns backs the collection; VALUE is
                // stored as text and type N reads it as the number 12.5.
                NTable t = NTable.Create("VARDEF*SHIP");
                t.Columns.Add("ID", NColumnType.String);
                t.Columns.KeyName = "ID";
                t.Columns.Add("TYPE", NColumnType.String);
                t.Columns.Add("VALUE", NColumnType.String);
                t.Rows.Add("L", "N", "12.5");
                var vc = new VariableCollection(new VardefTableVariableSource(t));
                var actions = new List<VariableCollectionChangeActions>();
                vc.Changed += a => actions.Add(a.Action);
                Assert.Equal(12.5, vc["L"].Value);
                Assert.Equal("N", vc["L", "TYPE"]);

                // A write through the collection lands in the table as text and reads back from
                // the collection as the number 13.
                vc.SetPropertyValue("L", "VALUE", "13");
                Assert.Equal("13", t["L", "VALUE"]);
                Assert.Equal(13, vc["L"].Value);

                vc.AddVariable("B");
                vc["B", "TYPE"] = "S";
                vc["B"].Value = "John Smith";
                Assert.Equal("John Smith", t["B", "VALUE"]);
                Assert.Equal(new[] { "L", "B" }, vc.Names);
                vc.DeleteVariable("B");
                Assert.Equal(new[] { "L" }, vc.Names);
                Assert.Equal(1, t.RowCount);
                // One ModifyVariable from the VALUE write, AddVariable, two ModifyVariable from
                // the TYPE and value writes, then RemoveVariable.
                Assert.Equal(new[] { VariableCollectionChangeActions.ModifyVariable, VariableCollectionChangeActions.AddVariable,
                    VariableCollectionChangeActions.ModifyVariable, VariableCollectionChangeActions.ModifyVariable,
                    VariableCollectionChangeActions.RemoveVariable }, actions.ToArray());

                // deleting or inserting before other rows moves them without renaming them
                t.Rows.Add("B", "N", "22.5");
                // Type S NAME still reads its value as the plain string.
                t.Rows.Add("OWNER", "S NAME", "Ann Lee");
                vc.DeleteVariable("L");
                Assert.Equal(new[] { "B", "OWNER" }, vc.Names);
                // Inserting at 0 puts Z first both in the collection and in the table rows.
                vc.InsertVariable(0, "Z");
                Assert.Equal(new[] { "Z", "B", "OWNER" }, vc.Names);
                Assert.Equal("Z", vc[0].Name);
                Assert.Equal(22.5, vc["B"].Value);
                Assert.Equal("Ann Lee", vc["OWNER"].Value);
                Assert.Equal("Z", t.Rows[0].Key);
                t.Dispose();
            }
        }

        [Fact]
        public void QuantitiesComeFromTheFormatTable()
        {
            using (new Engine())
            {
                // The symbol is trimmed and upper-cased, so " vt " equals NQuantity("VT").
                var vt = new NQuantity(" vt ");
                Assert.Equal("VT", vt.Symbol);
                Assert.Equal(Unit.METRE, vt.Unit);
                Assert.Equal(typeof(double), vt.Type);
                Assert.Equal(3, vt.Decimals);
                Assert.Equal(Unit.NONE, new NQuantity("ID").Unit);
                Assert.Equal(typeof(string), new NQuantity("ID").Type);
                Assert.Equal(vt, new NQuantity("VT"));
                // An unknown symbol throws from the constructor while GetQuantity returns null; an
                // empty symbol throws ArgumentException.
                var missing = Assert.Throws<SoldemexRuntimeException>(() => new NQuantity("NOSUCH"));
                Assert.Equal("Missing quantity: NOSUCH", missing.Message);
                Assert.Throws<ArgumentException>(() => new NQuantity(""));
                Assert.Equal(vt, ADExt.GetQuantity("VT"));
                Assert.Null(ADExt.GetQuantity("NOSUCH"));
                // Interpolating y = 10x at 2.5 and 5 gives 25 and 50.
                Assert.Equal(new[] { 25.0, 50.0 }, ADExt.FunctionValuesAtNewArgument(new[] { 0.0, 10 }, new[] { 0.0, 100 }, new[] { 2.5, 5 }));
            }
        }

        [Fact]
        public void DescriptionTypesHaveCodesAndPrefixes()
        {
            // Enum.GetTypeCode() hides the extension in the instance form
            Assert.Equal(1970, NDescriptionTypeExtension.GetTypeCode(NDescriptionType.Table));
            // SurfaceObject has code -2; Curve has an empty prefix list while Last has none at
            // all.
            Assert.Equal(-2, NDescriptionTypeExtension.GetTypeCode(NDescriptionType.SurfaceObject));
            Assert.Equal(new[] { "DATA*" }, NDescriptionType.Data.GetKnownPrefixes().ToArray());
            Assert.Empty(NDescriptionType.Curve.GetKnownPrefixes());
            Assert.Contains("LIST*", NDescriptionType.List.GetKnownPrefixes());
            Assert.Null(NDescriptionType.Last.GetKnownPrefixes());
            using (new Engine())
            {
                NDescription d = NDescription.Create("DATA*TYPED", NDescriptionType.Data);
                Assert.Equal(NDescriptionType.Data, d.Type);
                Assert.Equal("DATA*", d.NamePrefix);
                d.Remove();
            }
        }

        [Fact]
        public void LeakedDescriptionsAreReported()
        {
            using (new Engine())
            {
                // The monitor reports names created after it was made; DATA*LEAK is listed until
                // deleted, IN*WORK never.
                var monitor = new MemoryMonitor();
                NDescription.Create("DATA*LEAK");
                NDescription.Create("IN*WORK");
                Assert.Equal(new[] { "DATA*LEAK" }, monitor.Check().ToArray());
                NDescription.Delete("DATA*LEAK");
                Assert.Empty(monitor.Check());
            }
            string dir = Path.Combine(Path.GetTempPath(), "leaks" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The logger writes garbage.txt into the folder named by IO_TMPDIR, here a fresh
            // folder for this run.
            Environment.SetEnvironmentVariable("IO_TMPDIR", dir);
            DescriptionLogger logger = DescriptionLogger.Instance;
            logger.Enable();
            try
            {
                // Id 7 is logged as created and not removed, so ListGarbage has an entry to write;
                // the finally block logs its removal, disables the logger and deletes the folder
                // even when the assertion fails.
                logger.LogCreation(7L);
                logger.ListGarbage();
                Assert.True(File.Exists(Path.Combine(dir, "garbage.txt")));
            }
            finally
            {
                logger.LogRemoval(7L);
                logger.Disable();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ConsoleMessagesLoseTheirControlCharacters()
        {
            // Console output is captured in a StringWriter and restored in the finally block.
            TextWriter console = Console.Out;
            var text = new StringWriter();
            Console.SetOut(text);
            try
            {
                // Each control character becomes a space and a line end is appended.
                using (new SoldemexSession())
                    JN.WriteJConsole("a\u0001b\u0002c");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal("a b c" + Environment.NewLine, text.ToString());
        }

        [Fact]
        public void DBItemsListTheRecordsOfADescription()
        {
            using (new Engine())
            {
                NDescription d = NDescription.Create();
                // Record 1610 holds the names and record 470 the sizes, giving one item per name.
                d.CreateStringRecord(1610).Values = new[] { "HULL", "DECK" };
                d.CreateInt32Record(470).Values = new[] { 10, 20 };
                var items = new DBItemCollection(d);
                Assert.Equal(new[] { "HULL", "DECK" }, items.Select(i => i.ToString()).ToArray());
                Assert.Equal(20, items[1].Size);

                // The properties come as Size then Name; Name keeps the display name @Name, Size
                // takes the one set for record 470, and only Name carries the Names view
                // attribute.
                items.SetPropertyDisplayName(470, "Bytes");
                PropertyDescriptorCollection props = ((ITypedList)items).GetItemProperties(null);
                Assert.Equal(new[] { "Size", "Name" }, props.Cast<PropertyDescriptor>().Select(p => p.Name).ToArray());
                Assert.Equal("@Name", props["Name"].DisplayName);
                Assert.Equal("Bytes", props["Size"].DisplayName);
                Assert.True(props["Name"].Attributes[typeof(PropertyViewAttribute)].Match(PropertyViewAttribute.Names));
                Assert.False(props["Size"].Attributes[typeof(PropertyViewAttribute)].Match(PropertyViewAttribute.Names));
                Assert.Equal("DECK", props["Name"].GetValue(items[1]));
                d.Remove();
            }
        }
    }
}
