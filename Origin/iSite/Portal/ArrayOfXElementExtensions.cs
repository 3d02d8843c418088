/*
 * Turns a web-service reply of XML nodes into a DataSet by joining its first two nodes under a
 * single DataSet root element and letting DataSet.ReadXml parse the combined text.
 */
using Origin.iSite.Portal.GatewayWebService;
using System;
using System.Data;
using System.IO;
using System.Text;

namespace Origin.iSite.Portal {
    internal static class ArrayOfXElementExtensions {
        public static DataSet ToDataSet(this ArrayOfXElement arrayOfXElement) {

            String innerClassXSD = arrayOfXElement.Nodes[0].ToString();
            String outerClassXSD = arrayOfXElement.Nodes[1].ToString();

            // The wrapping root gives ReadXml one document element. Node 0's text comes before
            // node 1's, so the schema must come first if ReadXml is to use it.
            String dataSetXSD = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n\t<DataSet>";
            dataSetXSD += innerClassXSD + outerClassXSD;
            dataSetXSD += "</DataSet>";

            DataSet returnDataSet = new DataSet("TestDataSet");
            returnDataSet.ReadXml(new MemoryStream(Encoding.UTF8.GetBytes(dataSetXSD)));
            return returnDataSet;
        }
    }
}
