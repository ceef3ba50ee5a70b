/*
 * Keeps a single, lazily created connection object for a duplex WCF TCP link and turns the
 * service's callbacks into .NET events. On first use, GetInstance builds the binding, the endpoint
 * from the NetTcpDRALEVO app setting and the channel factory, then creates the channel. Callers
 * make service calls through the public channel field. Callbacks arrive on this same object, are
 * wrapped in DRALEVOProxyEventArgs tagged with an EventType, and are raised through ProxyEvent.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using DralevoComm;

namespace TelServer
{
    public class DRALEVOProxyEventArgs : System.EventArgs
    {
        /// <summary>
        /// Tells subscribers which callback raised the event, and so how to read sResult.
        /// </summary>
        public EventType eventType;
        public string sResult;
    }

    public class DRALEVOProxyEvent : ITRSCallback
    {
        private static readonly object singletonLock = new object();
        private static DRALEVOProxyEvent singleton;

        public DuplexChannelFactory<ITRS> factory;
        public ITRS channel;

        public delegate void ProxyEventHandler(object sender, DRALEVOProxyEventArgs e);
        public event ProxyEventHandler ProxyEvent;

        private DRALEVOProxyEvent()
        {
            // The channel is built in the constructor, so through GetInstance it is built once per
            // process.
            InitProxy();
        }

        #region [Init Proxy Client]
        /// <summary>
        /// DRALEVO Singleton 객체 초기화
        /// </summary>
        public static DRALEVOProxyEvent GetInstance()
        {
            // The lock makes the null check and the creation one step, so concurrent first callers
            // share one instance and one channel factory.
            lock (singletonLock) { if (singleton == null) { singleton = new DRALEVOProxyEvent(); } return singleton; }
        }

        private void InitProxy()
        {
            #region 초기화
            //callback 컨텍스트 생성
            InstanceContext context = new InstanceContext(this);

            //tcp 바인딩 정의
            NetTcpBinding tcp = new NetTcpBinding(SecurityMode.None);
            // A call to the service that has not completed within 3 seconds fails with a timeout.
            tcp.SendTimeout = new TimeSpan(0, 0, 0, 3, 0);
            // On a sessionful TCP channel this also limits idle time, so it is left unbounded.
            tcp.ReceiveTimeout = TimeSpan.MaxValue;
            // Both limits are Int32.MaxValue; in buffered transfer mode, the binding default, WCF
            // requires MaxBufferSize to equal MaxReceivedMessageSize.
            tcp.MaxReceivedMessageSize = (Int64)2147483647;
            tcp.MaxBufferSize = Int32.MaxValue;

            //tcp EndPoint 정의
            EndpointAddress address = new EndpointAddress(ConfigurationManager.AppSettings["NetTcpDRALEVO"]);

            //채널 팩토리 정의
            this.factory = new DuplexChannelFactory<ITRS>(context, tcp, address);

            //서비스와 연결된 채널 생성
            this.channel = factory.CreateChannel();

            #endregion
        }  
        #endregion

        #region [Proxy Function (TRS서버와 연결 및 서버로 부터 호출되는 함수들)]
        private void OnProxyEvent(DRALEVOProxyEventArgs e)
        {
            // The null check keeps a callback with no subscribers from throwing; handlers run
            // synchronously on the thread delivering the callback.
            if (ProxyEvent != null)
                ProxyEvent(this, e);
        }

        /// <summary>
        /// TRS서버로 Info를 전송했을 때 호출됨
        /// </summary>
        public void OnSendDRALEVOInfo(String uCode)
        {
            DRALEVOProxyEventArgs e = new DRALEVOProxyEventArgs();
            e.eventType = EventType.OnSendDRALEVOInfo;
            e.sResult = uCode;
            OnProxyEvent(e);
        }

        /// <summary>
        /// TRS서버와 연결을 시도 했을 때 호출됨
        /// </summary>
        public void OnConnectResult(String sResult)
        {
            DRALEVOProxyEventArgs e = new DRALEVOProxyEventArgs();
            e.eventType = EventType.OnConnectResult;
            e.sResult = sResult;
            OnProxyEvent(e);
        } 
        #endregion
    }
}
