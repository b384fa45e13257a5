namespace Moor.XmlConversionLibrary.XmlToCsvStrategy
{
    using System.Data;
    using System.IO;
    using System.Linq;    
    using System.Text;
    using System.Xml.Linq;
    using XmlToCsvHelpers;

    /// <summary>
    /// Table names come from the schema alone; ExportToCsv streams the source again each time it is
    /// called.
    /// </summary>
    public class XmlToCsvUsingLinq : XmlToCsvStrategyBase 
    {
        private string _csvDestinationFilePath;
        private readonly string _xmlSourceFilePath;

        public XmlToCsvUsingLinq(string xmlSourceFilePath)
        {
            _xmlSourceFilePath = xmlSourceFilePath;
            var dataSet = new DataSet("ds");
            // Only the schema is read here, so no records are loaded to list the tables.
            dataSet.ReadXmlSchema(_xmlSourceFilePath);
            foreach (DataTable table in dataSet.Tables)
            {
                TableNameCollection.Add(table.TableName);
           }           
        }

        public override void ExportToCsv(string xmlTableName, string csvDestinationFilePath, Encoding encoding)
        {
            _csvDestinationFilePath = csvDestinationFilePath;
            // ColumnCount is reset with the dictionary, so no second export numbers its header
            // keys after the first export's columns.
            HeaderColumnNameCollection.Clear();
            ColumnCount = 0;
            using (var reader = System.Xml.XmlReader.Create(_xmlSourceFilePath))
            {
                var items = reader
.StreamElements(xmlTableName)
                    .DescendantsAndSelf()
                    .Where(el => el.Descendants().Count() > 0).ToList();
                var fileSt = new FileStream(_csvDestinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
                var writer = new StreamWriter(fileSt, encoding);                
                var header = string.Empty;

                // The header names each field that any record holds, in the order first seen, so no
                // fields shift columns under it.
                foreach (var element in items.Descendants().Where(el => !HeaderColumnNameCollection.ContainsValue(el.Name.ToString())))
                {
                    HeaderColumnNameCollection.Add(ColumnCount, element.Name.ToString());
                    header += element.Name + ",";
                    ColumnCount++;
                }

                using (writer)
                {                    
                    writer.WriteLine(header.TrimEnd(','));

                    foreach (var element in items)
                    {
                        var line = string.Empty;
                        var innerLines = string.Empty;
                        foreach (var columnName in HeaderColumnNameCollection.OrderBy(column => column.Key).Select(column => column.Value))
                        {
                            // A field that the record lacks is empty; a value with a comma or double quote is
                            // quoted (RFC 4180), so a comma inside a value adds no
                            // extra column.
                            var value = element.Descendants(columnName).Select(el => el.Value).FirstOrDefault() ?? string.Empty;
                            innerLines += (value.IndexOfAny(new[] { ',', '"' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"") + ",";

                        }

                        line += innerLines;
                        // The XML reader hands every line break as a line feed; each becomes "-" so it cannot break
                        // the row.
                        line = line.Replace("\n", "-");
                        writer.WriteLine(line.Remove(line.Length - 1));
                    }

                    writer.Close();
                }
                reader.Close();
            }
        }
    }
}
