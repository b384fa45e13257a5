namespace Moor.XmlConversionLibrary.XmlToCsvStrategy
{
    using System;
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
            // ColumnCount is not reset with the dictionary, so a second export numbers its header
            // keys after the first export's columns.
            HeaderColumnNameCollection.Clear();
            _csvDestinationFilePath = csvDestinationFilePath;
            using (var reader = System.Xml.XmlReader.Create(_xmlSourceFilePath))
            {
                var items = reader
.StreamElements(xmlTableName)
                    .DescendantsAndSelf()
                    .Where(el => el.Descendants().Count() > 0).ToList();
                var fileSt = new FileStream(_csvDestinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
                var writer = new StreamWriter(fileSt, encoding);                
                var header = string.Empty;

                // The header uses the first record's fields; later records with other or missing
                // fields shift columns under it.
                foreach (var element in items.Take(1).Descendants())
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
                        foreach (var innerElements in element.Descendants())
                        {
                            // Values are joined without quoting, so a comma inside a value adds an
                            // extra column.
                            innerLines += innerElements.Value + ",";

                        }

                        line += innerLines;
                        // Only Environment.NewLine pairs become "-"; a lone line feed still breaks
                        // the row.
                        line = line.Replace(Environment.NewLine, "-");
                        writer.WriteLine(line.TrimEnd(','));
                    }

                    writer.Close();
                }
                reader.Close();
            }
        }
    }
}
