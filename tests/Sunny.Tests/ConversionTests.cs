/*
 * Tests the library's conversion, comparison, reflection, attribute, text parsing, regex and
 * polling helpers against small sample classes. Person, Order and their view types cover the cases
 * those helpers branch on: a renamed column, an excluded property, nullable and enum values,
 * nested objects, and interface-typed lists and dictionaries that must become concrete types.
 * TextTests sets static ParseTextFileHelper fields before parsing, and its later calls rely on
 * that setup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using Sunny.Lib;
using Sunny.Lib.CustomeAttribute;
using Xunit;

namespace Sunny.Tests
{
    /// <summary>
    /// Name maps to the person_name column when read from a DataRow; Note carries Exclude, which
    /// GetDiff skips but ValueEqual still compares; Home and Tags supply a nested object and an
    /// interface-typed list.
    /// </summary>
    public class Person
    {
        [ColumnName("person_name")]
        public string Name { get; set; }
        public int Age { get; set; }
        public int? Score { get; set; }
        [Exclude]
        public string Note { get; set; }
        public Address Home { get; set; }
        public IList<string> Tags { get; set; }
    }

    public class Address
    {
        public string City { get; set; }
    }

    /// <summary>
    /// Same property names as Person but with concrete List and AddressView types, so ConvertTo
    /// must match members by name and build new nested objects; Score and Note have no counterpart
    /// here.
    /// </summary>
    public class PersonView
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public AddressView Home { get; set; }
        public List<string> Tags { get; set; }
    }

    public class AddressView
    {
        public string City { get; set; }
    }

    /// <summary>
    /// Order gives ValueEqual and GetDiff decimal, enum, Guid, nullable, list, dictionary and array
    /// members; OrderView receives Counts and Numbers as Dictionary and List.
    /// </summary>
    public class Order
    {
        public decimal Price { get; set; }
        public DayOfWeek Day { get; set; }
        public Guid Key { get; set; }
        public int? First { get; set; }
        public int? Second { get; set; }
        public List<string> Lines { get; set; }
        public IDictionary<string, int> Counts { get; set; }
        public int[] Numbers { get; set; }
    }

    public class OrderView
    {
        public Dictionary<string, int> Counts { get; set; }
        public List<int> Numbers { get; set; }
    }

    public class ConversionTests
    {
        [Fact]
        public void DataRowBecomesAnEntityThroughColumnNames()
        {
            var table = new DataTable();
            foreach (string column in new[] { "person_name", "Age", "Score", "Note", "Home", "Tags" })
            {
                // Age is a long column, so the helper has to narrow 30L into the int property; the
                // other columns are object-typed and hold DBNull or null.
                table.Columns.Add(column, column == "Age" ? typeof(long) : typeof(object));
            }
            table.Rows.Add("Ann", 30L, DBNull.Value, null, null, null);

            // The person_name column fills Name through ColumnName, DBNull in Score becomes null,
            // and a null row gives a null entity.
            Person person = ConvertHelper.GetEntityFromSPResult<Person>(table.Rows[0]);
            Assert.Equal("Ann", person.Name);
            Assert.Equal(30, person.Age);
            Assert.Null(person.Score);
            Assert.Null(ConvertHelper.GetEntityFromSPResult<Person>(null));
        }

        [Fact]
        public void ConvertToCopiesPropertiesByNameDeeply()
        {
            var person = new Person { Name = "Ann", Age = 3, Home = new Address { City = "X" }, Tags = new List<string> { "a" } };
            PersonView view = ConvertHelper.ConvertTo<Person, PersonView>(person);

            Assert.Equal("Ann", view.Name);
            Assert.Equal("X", view.Home.City);
            Assert.Equal(new[] { "a" }, view.Tags);
            Assert.Null(ConvertHelper.ConvertTo<Person, PersonView>(null));

            // An IDictionary source lands in a Dictionary target and an int[] in a List<int>.
            OrderView order = ConvertHelper.ConvertTo<Order, OrderView>(new Order { Counts = new Dictionary<string, int> { { "a", 1 } }, Numbers = new[] { 1, 2 } });
            Assert.Equal(1, order.Counts["a"]);
            Assert.Equal(new[] { 1, 2 }, order.Numbers);
        }

        [Fact]
        public void ValueEqualNamesEachDifferingProperty()
        {
            var a = new Person { Name = "Ann", Age = 3, Home = new Address { City = "X" } };
            var b = new Person { Name = "Ann", Age = 4, Home = new Address { City = "Y" } };

            string diff = ConvertHelper.ValueEqual(a, b);
            // Each difference is a path from [Root] followed by 'left!=right', with nested members
            // as [Root].Home.City; equal members such as Name are not listed.
            Assert.Contains("[Root].Age: '3!=4'", diff);
            Assert.Contains("[Root].Home.City: 'X!=Y'", diff);
            Assert.DoesNotContain("Name", diff);
            Assert.Contains("[Root].Note: 'Ann!=Bob'", ConvertHelper.ValueEqual(new Person { Name = "Ann", Note = "Ann" }, new Person { Name = "Ann", Note = "Bob" }));
            // Two separate instances holding equal values give an empty string.
            Assert.Equal("", ConvertHelper.ValueEqual(a, new Person { Name = "Ann", Age = 3, Home = new Address { City = "X" } }));
            Assert.Contains("One or both of object is null.", ConvertHelper.ValueEqual(a, null));
            // When lists differ in length, the extra index is compared with nothing and reported
            // as a null pair, here [Root].Tags[1].
            Assert.Contains("[Root].Tags[1]: One or both of object is null.", ConvertHelper.ValueEqual(new Person { Tags = new[] { "a", "b" } }, new Person { Tags = new[] { "a" } }));

            string orders = ConvertHelper.ValueEqual(
                new Order { Price = 1m, Day = DayOfWeek.Monday, Key = Guid.Empty, First = 5, Second = 5, Lines = new List<string> { "a" } },
                new Order { Price = 2m, Day = DayOfWeek.Friday, Key = Guid.NewGuid(), First = 5, Second = 6, Lines = new List<string> { "a", "b" } });
            Assert.Contains("[Root].Price: '1!=2'", orders);
            Assert.Contains("[Root].Day: 'Monday!=Friday'", orders);
            // Guid.Empty prints as all zeros; the other side is random, so only this prefix is
            // asserted.
            Assert.Contains("[Root].Key: '00000000-0000-0000-0000-000000000000!=", orders);
            Assert.Contains("[Root].Second: '5!=6'", orders);
            Assert.Contains("[Root].Lines[1]: One or both of object is null.", orders);
            // First is 5 on both sides, so matching nullable members are left out.
            Assert.DoesNotContain("First", orders);
        }

        [Fact]
        public void GetDiffSkipsExcludedAndAppliesOnRequest()
        {
            var oldOne = new Person { Name = "Ann", Age = 3, Note = "a", Score = 1 };
            var newOne = new Person { Name = null, Age = 4, Note = "b", Score = 1 };

            string message = ConvertHelper.GetDiff(oldOne, newOne, out bool changed);
            Assert.True(changed);
            // Each entry reads Name值由[old]改成[new], entries are joined by ';', and null prints as
            // [null]; Note is excluded and Score is equal, so neither appears, and without the
            // fourth argument oldOne is left untouched.
            Assert.Equal("Name值由[Ann]改成[null];Age值由[3]改成[4]", message);
            Assert.Equal(3, oldOne.Age);

            // Passing true copies the changed values into oldOne, but the excluded Note keeps "a".
            ConvertHelper.GetDiff(oldOne, newOne, out changed, true);
            Assert.Equal(4, oldOne.Age);
            Assert.Equal("a", oldOne.Note);
            Assert.Equal("", ConvertHelper.GetDiff(oldOne, oldOne, out changed));
            Assert.False(changed);
            // A new Order has Day Sunday, the enum's zero value, so setting Friday on the newer
            // one reports Sunday to Friday.
            Assert.Equal("Price值由[1]改成[2];Day值由[Sunday]改成[Friday]", ConvertHelper.GetDiff(new Order { Price = 1m }, new Order { Price = 2m, Day = DayOfWeek.Friday }, out changed));
        }

        [Fact]
        public void ChangeTypeHandlesNullsEnumsNullablesGuidsAndEmptyStrings()
        {
            // DBNull becomes null, enums come from a name or an int, a nullable target takes its
            // underlying type, Guid and Version are built from their strings, and an empty string
            // gives null even for int.
            Assert.Null(ConvertHelper.ChangeType(typeof(string), DBNull.Value));
            Assert.Equal(DayOfWeek.Friday, ConvertHelper.ChangeType(typeof(DayOfWeek), "Friday"));
            Assert.Equal(DayOfWeek.Monday, ConvertHelper.ChangeType(typeof(DayOfWeek), 1));
            Assert.Equal((int?)5, ConvertHelper.ChangeType(typeof(int?), "5"));
            Assert.Equal(Guid.Empty, ConvertHelper.ChangeType(typeof(Guid), Guid.Empty.ToString()));
            Assert.Equal(new Version(1, 2), ConvertHelper.ChangeType(typeof(Version), "1.2"));
            Assert.Null(ConvertHelper.ChangeType(typeof(int), ""));
            Assert.Equal(12L, ConvertHelper.ChangeType(typeof(long), "12"));
        }

        [Fact]
        public void EncodingByNameKnowsUtf8UnicodeAndGbkElseAscii()
        {
            // utf8, Unicode and GBK map to their encodings, GBK being code page 936, while an
            // unknown name such as latin1 falls back to ASCII.
            Assert.Equal(Encoding.UTF8, ConvertHelper.GetEncodingByName("utf8"));
            Assert.Equal(Encoding.Unicode, ConvertHelper.GetEncodingByName("Unicode"));
            Assert.Equal(936, ConvertHelper.GetEncodingByName("GBK").CodePage);
            Assert.Equal(Encoding.ASCII, ConvertHelper.GetEncodingByName("latin1"));
        }
    }

    public class ReflectionAndAttributeTests
    {
        [Fact]
        public void ReflectionLoadsFindsGetsAndSetsByName()
        {
            // GetAssably loads an assembly from a file path; GetType resolves the all-lowercase
            // "sunny.tests.person" to Person, so the type lookup ignores case.
            Assembly assembly = ReflectionHelper.GetAssably(typeof(ConvertHelper).Assembly.Location);
            Assert.Equal(typeof(ConvertHelper).Assembly.FullName, assembly.FullName);
            Assert.Equal(typeof(Person), ReflectionHelper.GetType("sunny.tests.person, Sunny.Tests"));

            var person = new Person();
            // The string "42" is converted to the int property type; GetPropertyValue hands values
            // back as text, and both a missing property and a null value give "".
            ReflectionHelper.SetPropertyValue(person, "Age", "42");
            Assert.Equal("42", ReflectionHelper.GetPropertyValue(person, "Age"));
            Assert.Equal("", ReflectionHelper.GetPropertyValue(person, "Missing"));
            Assert.Equal("", ReflectionHelper.GetPropertyValue(person, "Name"));

            Dictionary<string, object> pairs = ReflectionHelper.GetPropertiesKeyValuePairs(person, BindingFlags.Public | BindingFlags.Instance);
            // The dictionary keeps typed values, so Age is the boxed int 42 and not its text.
            Assert.Equal(42, pairs["Age"]);
            // CreateModel picks List and Dictionary for the list and dictionary interfaces and
            // calls the constructor for a class.
            Assert.IsType<List<string>>(ReflectionHelper.CreateModel(typeof(IList<string>)));
            Assert.IsType<Dictionary<string, int>>(ReflectionHelper.CreateModel(typeof(IDictionary<string, int>)));
            Assert.IsType<Person>(ReflectionHelper.CreateModel(typeof(Person)));
        }

        [Fact]
        public void AttributeHelperAnswersOneAtLeastOneAndAll()
        {
            PropertyInfo name = typeof(Person).GetProperty("Name");
            Assert.True(CustomeAttributeHelper.IsDefine(name, typeof(ColumnNameAttribute)));
            // A null attribute type gives false rather than throwing; IsDefineAtLeastOne needs one
            // of the listed attributes, IsDefineAll needs every one.
            Assert.False(CustomeAttributeHelper.IsDefine(name, null));
            Assert.True(CustomeAttributeHelper.IsDefineAtLeastOne(name, new List<Type> { typeof(ExcludeAttribute), typeof(ColumnNameAttribute) }));
            Assert.False(CustomeAttributeHelper.IsDefineAll(name, new List<Type> { typeof(ExcludeAttribute), typeof(ColumnNameAttribute) }));
            Assert.True(CustomeAttributeHelper.IsDefineAll(name, new List<Type> { typeof(ColumnNameAttribute) }));
        }
    }

    public class TextTests
    {
        public class Row
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        [Fact]
        public void RowLinesParseToTheNeededColumns()
        {
            // These are static fields, so they stay in force for every later call until changed;
            // header names match the needed ones without regard to case, and results follow header
            // order rather than the order of NeedHeaderColumnList.
            ParseTextFileHelper.HeaderColumnList = new[] { "name", "city", "age" };
            ParseTextFileHelper.NeedHeaderColumnList = new[] { "Age", "Name" };
            ParseTextFileHelper.SplitChars = new[] { ',' };
            string result = null;

            // Quotes around "Ann" are stripped, the unneeded city column [X] is dropped, and 30
            // stays text.
            Assert.Equal(new[] { "Ann", "30" }, ParseTextFileHelper.ParseRowLine("\"Ann\",[X],30", ref result));
            // An empty line and a line with fewer columns than the header both give null, with the
            // reason written to the ref argument.
            Assert.Null(ParseTextFileHelper.ParseRowLine("", ref result));
            Assert.Equal("Space line", result);
            Assert.Null(ParseTextFileHelper.ParseRowLine("Ann,30", ref result));
            Assert.Equal("Row line columns != Header line columns", result);

            // The generic instance form uses the same static settings and fills Row by name,
            // converting "30" to the int Age.
            Row row = new ParseTextFileHelper().ParseRowLIne<Row>("Ann,X,30");
            Assert.Equal("Ann", row.Name);
            Assert.Equal(30, row.Age);
            Assert.Null(new ParseTextFileHelper().ParseRowLIne<Row>("Ann,30"));
        }

        [Fact]
        public void RegexCallsReturnGroupsAndNullForEmptyInput()
        {
            const string pattern = @"(\w)=(\d)";
            // GetMatches_All lists each match followed by its groups, the JustWantedOne forms
            // return group 1 only, and the First forms stop at the first match; no match gives an
            // empty result, empty or null input gives null.
            Assert.Equal(new[] { "a=1", "a", "1", "b=2", "b", "2" }, RegexHelper.GetMatches_All(pattern, "a=1 b=2"));
            Assert.Equal(new[] { "a", "b" }, RegexHelper.GetMatches_All_JustWantedOne(pattern, "a=1 b=2"));
            Assert.Equal("a", RegexHelper.GetMatches_First_JustWantedOne(pattern, "a=1 b=2"));
            Assert.Equal(new[] { "a=1", "a", "1" }, RegexHelper.GetMatches_First(pattern, "a=1 b=2"));
            Assert.Empty(RegexHelper.GetMatches_All(pattern, "none"));
            Assert.Null(RegexHelper.GetMatches_All(pattern, ""));
            Assert.Null(RegexHelper.GetMatches_First_JustWantedOne(pattern, null));
        }

        [Fact]
        public void PollWaitIsTrueWhenTheConditionComesTrueElseFalseAfterTheTimeout()
        {
            int calls = 0;
            // The condition is polled every 10 ms; exactly three calls show that polling stops at
            // the first true result.
            Assert.True(PollWaitUtility.PollWait(() => ++calls == 3, TimeSpan.FromMilliseconds(10), TimeSpan.FromSeconds(5)));
            Assert.Equal(3, calls);
            // A condition that never holds gives false once the 100 ms timeout has passed.
            Assert.False(PollWaitUtility.PollWait(() => false, TimeSpan.FromMilliseconds(10), TimeSpan.FromMilliseconds(100)));
        }
    }
}
