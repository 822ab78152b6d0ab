/*
 * Sends calls to the online card service and turns each reply into a typed value. Each public
 * method passes its own name and arguments to Call, then casts the first element of the returned
 * array to its declared return type. Call takes a lock held by the instance, so callers on other
 * threads wait until the request in progress returns or throws. The attributes set each
 * operation's SOAPAction to the namespace followed by the method name, with literal wrapped
 * messages.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace OBMETRO.BRARIVEL.API.WebService
{
    /// <summary>
    /// SOAP client (document/literal, wrapped) of the online card service. The web methods and the
    /// data classes of Reference.cs share one namespace, SoapNamespace. One instance is
    /// shared by every Online object, so the calls hold a lock and go out one at a time.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "LockingWebServiceSoap", Namespace = LockingWebService.SoapNamespace)]
    public class LockingWebService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Each SOAPAction is this string with a method name appended, so the trailing slash
        /// matters. ManagementService builds its actions from this string too, so changing it
        /// changes the actions and element namespaces of both clients at once.
        /// </summary>
        public const string SoapNamespace = "http://data2.cardreader.example/";

        /// <summary>
        /// A private object, so no code outside this class can take the same lock and hold up the
        /// calls.
        /// </summary>
        private readonly object _callLock = new object();

        /// <summary>
        /// Invoke finds the client method by this name and reads its SoapDocumentMethod attribute,
        /// so methodName must match a public method of this class that carries one.
        /// </summary>
        private object[] Call(string methodName, params object[] parameters)
        {
            // The lock is held for the whole round trip, network wait included, so one slow call
            // delays every other caller. An exception thrown by Invoke releases the lock as it
            // leaves the block.
            lock (_callLock)
            {
                return this.Invoke(methodName, parameters);
            }
        }

        [SoapDocumentMethod(SoapNamespace + "GetCardATRData", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[][] GetCardATRData()
        {
            // Invoke returns the reply's values with the method's return value at index 0.
            return (byte[][])Call("GetCardATRData")[0];
        }

        [SoapDocumentMethod(SoapNamespace + "DoHeartbeat", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public HeartbeatInfo DoHeartbeat(Guid stationID, string clientVersion, Guid[] readerIDs, string[] readerNames, string userData)
        {
            // Arguments are passed in the same order as the method's parameters, and Invoke maps
            // them to the request elements by position.
            return (HeartbeatInfo)Call("DoHeartbeat", stationID, clientVersion, readerIDs, readerNames, userData)[0];
        }

        [SoapDocumentMethod(SoapNamespace + "CardInserted", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public SmartcardCommand[] CardInserted(byte[] serial, byte[] atr, Guid stationID, Guid readerID)
        {
            return (SmartcardCommand[])Call("CardInserted", serial, atr, stationID, readerID)[0];
        }

        [SoapDocumentMethod(SoapNamespace + "ProcessCommandListResponse", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public SmartcardCommand[] ProcessCommandListResponse(SmartcardCommand[] commands, Guid stationID, Guid readerID)
        {
            return (SmartcardCommand[])Call("ProcessCommandListResponse", commands, stationID, readerID)[0];
        }

        [SoapDocumentMethod(SoapNamespace + "SelectAppletsByManagementCard", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] SelectAppletsByManagementCard(byte[] managementSerial, Guid stationID, string userName, string passwordHash)
        {
            return (string[])Call("SelectAppletsByManagementCard", managementSerial, stationID, userName, passwordHash)[0];
        }

        [SoapDocumentMethod(SoapNamespace + "SetStationMode", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SetStationMode(Guid stationID, string token, string mode, string data)
        {
            return (bool)Call("SetStationMode", stationID, token, mode, data)[0];
        }
    }
}
