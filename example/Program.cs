namespace Moor.XmlConversionLibrary.Example
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using XmlToCsvStrategy;

    /// <summary>
    /// Exports each table of an XML file to its own CSV file: example &lt;xml file&gt; &lt;output folder&gt;.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var converter = new XmlToCsvUsingLinq(args[0]);
            Directory.CreateDirectory(args[1]);
            foreach (var table in converter.TableNameCollection)
            {
                converter.ExportToCsv(table, Path.Combine(args[1], table + ".csv"), Encoding.UTF8);
                Console.WriteLine(table + " " + string.Join(" ", converter.HeaderColumnNameCollection.Select(column => column.Key + "=" + column.Value)));
            }
        }
    }
}
