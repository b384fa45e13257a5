/*
 * Tests written with xUnit check the LINQ-based converter. It must list table names from a DataSet
 * schema, export one table to CSV and record that table's header columns. A further test checks
 * that StreamElements picks the named elements out of an XML reader.
 */
namespace Moor.XmlConversionLibrary.Tests
{
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Xunit;
    using XmlToCsvHelpers;
    using XmlToCsvStrategy;

    public class XmlToCsvTests
    {
        /// <summary>
        /// Writes the tables inside a DataSet named Shop, with its inline schema, to a temporary
        /// file and returns the path; the Empty table has no rows yet must still be listed.
        /// </summary>
        private static string WriteDataSet(params DataTable[] tables)
        {
            var dataSet = new DataSet("Shop");
            dataSet.Tables.AddRange(tables);
            var path = Path.GetTempFileName();
            dataSet.WriteXml(path, XmlWriteMode.WriteSchema);
            return path;
        }

        [Fact]
        public void TableNameCollection_ListsEachTableOfTheSchema()
        {
            var customer = new DataTable("Customer");
            customer.Columns.Add("Id");
            customer.Rows.Add("1");
            var path = WriteDataSet(customer, new DataTable("Empty"));

            Assert.Equal(new[] { "Customer", "Empty" }, new XmlToCsvUsingLinq(path).TableNameCollection);
        }

        [Fact]
        public void ExportToCsv_WritesAlignedQuotedRowsInTheEncodingOnEachExport()
        {
            var customer = new DataTable("Customer");
            customer.Columns.Add("Id");
            customer.Columns.Add("Name");
            customer.Columns.Add("City");
            customer.Rows.Add("1", "Smith, Ann", "Oslo");
            // Later rows cover null, an embedded quote, an empty string and a CRLF inside a value.
            customer.Rows.Add("2", null, "Rome");
            customer.Rows.Add("3", "Bob \"B\"", "");
            customer.Rows.Add("4", "line1\r\nline2", null);
            var converter = new XmlToCsvUsingLinq(WriteDataSet(customer));
            var csvPath = Path.GetTempFileName();

            // Exporting twice to one path must leave a single copy with one preamble, so each
            // export replaces the file rather than appending.
            converter.ExportToCsv("Customer", csvPath, Encoding.Unicode);
            converter.ExportToCsv("Customer", csvPath, Encoding.Unicode);

            // The comma field is quoted, quotes are doubled, null and empty both become nothing,
            // and the line break becomes a hyphen.
            var lines = new[] { "Id,Name,City", "1,\"Smith, Ann\",Oslo", "2,,Rome", "3,\"Bob \"\"B\"\"\",", "4,line1-line2," };
            var expected = string.Concat(lines.Select(line => line + System.Environment.NewLine));
            Assert.Equal(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(expected)), File.ReadAllBytes(csvPath));
            Assert.Equal(new Dictionary<int, string> { [0] = "Id", [1] = "Name", [2] = "City" }, converter.HeaderColumnNameCollection);
        }

        [Fact]
        public void StreamElements_YieldsAdjacentAndSeparatedRecords()
        {
            // Other sits between T elements, so it must be skipped while the third T is still
            // yielded.
            var xml = "<Shop><T><V>1</V></T><T><V>2</V></T><Other /><T><V>3</V></T></Shop>";
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                Assert.Equal(new[] { "1", "2", "3" }, reader.StreamElements("T").Select(element => element.Value));
            }
        }
    }
}
