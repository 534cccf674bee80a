using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using Eplan.QuariLio.PelveDor.Assets;

namespace Eplan.QuariLio.PelveDor.Utilities
{
    /// <summary>
    /// Queries the file &lt;directory&gt;/&lt;fileName&gt;.xml beside this library's assembly. The file
    /// is read on the first query, not before, so a helper for a file that is not there can be made.
    /// </summary>
    public class XmlHelper
    {
        private string filePath;
        private XDocument document;

        /// <summary>
        /// The parts library, Assets/EPartsLibrary.xml.
        /// </summary>
        public XmlHelper()
            : this("Assets", "EPartsLibrary")
        {
        }

        public XmlHelper(string directory, string fileName)
        {
            // CodeBase keeps the assembly's own folder where a host runs a shadow copy of it.
            string assemblyDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            filePath = Path.Combine(assemblyDirectory, directory, fileName + ".xml");
        }

        private XDocument Document
        {
            get
            {
                if (document == null)
                {
                    document = XDocument.Load(filePath);
                }
                return document;
            }
        }

        /// <summary>
        /// The distinct region attributes of the file's node elements, in file order.
        /// </summary>
        public List<string> GetRegionValues()
        {
            return Document.Descendants("node").Select(node => (string)node.Attribute("region"))
                .Where(region => region != null).Distinct().ToList();
        }

        /// <summary>
        /// Each call of the returned function yields one EPart for each element nodeName under path
        /// whose attribute keys[i] equals values[i] for every i.
        /// </summary>
        public Func<IEnumerable<EPart>> GetXmlSelectFunction(string path, string nodeName, string[] keys, string[] values)
        {
            return () => Document.XPathSelectElements(path + "/" + nodeName)
                .Where(node => Enumerable.Range(0, keys.Length).All(i => (string)node.Attribute(keys[i]) == values[i]))
                .Select(node => new EPart { region = (string)node.Attribute("region"), cat = (string)node.Attribute("cat") });
        }
    }
}
