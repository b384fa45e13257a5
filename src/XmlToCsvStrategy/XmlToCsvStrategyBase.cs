/*
 * Holds state shared by XML-to-CSV exporters: the table names found in the source, and a header
 * map from column position to name that ExportToCsv fills.
 */
namespace Moor.XmlConversionLibrary.XmlToCsvStrategy
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Text;

    public abstract class XmlToCsvStrategyBase
    {
        protected XmlToCsvStrategyBase()
        {
            // Keys are column positions starting at 0; 64 is only the starting capacity,
            // not a limit.
            HeaderColumnNameCollection= new Dictionary<int, string>(64);
            TableNameCollection = new Collection<string>();
        }
        
        public Dictionary<int, string> HeaderColumnNameCollection { get; private set; }

        protected int ColumnCount { get; set; }

        public Collection<string> TableNameCollection { get; private set; }

        /// <summary>
        /// Implementations write the named table's records to the destination file as CSV in the
        /// given encoding.
        /// </summary>
        public abstract void ExportToCsv(string xmlTableName, string csvDestinationFilePath, Encoding encoding);
    }
}
