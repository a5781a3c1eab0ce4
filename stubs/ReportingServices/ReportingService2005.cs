// Stand-in for the SOAP client proxy of the Reporting Services 2005 endpoint (ReportService2005.asmx),
// which the real build generates from the service's WSDL as a web reference. Only ListChildren, the call
// setup makes to see whether the report server answers, is here. It is a real SOAP client: the request
// goes to the Url it is given, and when nothing answers there the call fails with the WebException the
// generated proxy would throw.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ReportService2005
{
    [WebServiceBinding(Name = "ReportingService2005Soap", Namespace = ReportingService2005.Namespace)]
    public class ReportingService2005 : SoapHttpClientProtocol
    {
        public const string Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";

        [SoapDocumentMethod(Namespace + "/ListChildren", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("CatalogItems")]
        public CatalogItem[] ListChildren(string Item, bool Recursive)
        {
            object[] results = Invoke("ListChildren", new object[] { Item, Recursive });
            return (CatalogItem[])results[0];
        }
    }

    [XmlType(Namespace = ReportingService2005.Namespace)]
    public class CatalogItem
    {
        public string Name { get; set; }
    }
}
