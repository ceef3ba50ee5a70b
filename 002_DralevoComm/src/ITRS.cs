/*
 * Defines a session-required WCF duplex contract: Connect opens the session, DisConnect ends it,
 * and the service answers through the callback interface.
 */
using System.ServiceModel;

namespace DralevoComm
{
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ITRSCallback))]
    public interface ITRS
    {
        [OperationContract(IsInitiating = true, IsOneWay = true)]
         void Connect(string CcCode);

        void SendDRALEVOInfo(string CcCode, string UCode);

        [OperationContract(IsOneWay = true, IsTerminating = true)]
        void DisConnect();
    }

    /// <summary>
    /// Callback operations are request-reply, so each service call blocks until the client returns.
    /// </summary>
    public interface ITRSCallback
    {
        [OperationContract]
        void OnSendDRALEVOInfo(string uCode);

        [OperationContract]
        void OnConnectResult(string sResult);
    }
}
