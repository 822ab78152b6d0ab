using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace OBMETRO.BRARIVEL.API.WebService
{
    /// <summary>
    /// SOAP client of the online service's management endpoint, used to probe the proxy settings.
    /// Same namespace and style as LockingWebService.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ManagementServiceSoap", Namespace = LockingWebService.SoapNamespace)]
    public class ManagementService : SoapHttpClientProtocol
    {
        [SoapDocumentMethod(LockingWebService.SoapNamespace + "Ping", RequestNamespace = LockingWebService.SoapNamespace, ResponseNamespace = LockingWebService.SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int Ping(int timeout)
        {
            return (int)this.Invoke("Ping", new object[] { timeout })[0];
        }
    }
}
