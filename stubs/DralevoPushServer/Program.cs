// Stand-in for the radio push server that the telephony server (020) connects to through
// DralevoComm's ITRS contract. It hosts ITRS on net.tcp (SecurityMode.None, as the client binds);
// Connect registers the caller's callback under its centre code and answers "OK"; each line
// "<CcCode> <phone number>" typed on its console is pushed as OnSendDRALEVOInfo to the clients of
// that centre; DisConnect ends the caller's registration.
// usage: DralevoPushServer.exe [address, net.tcp://localhost:8090/DRALEVO when not given]
using System;
using System.Collections.Generic;
using System.ServiceModel;
using DralevoComm;

namespace DralevoPushServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PushService : ITRS
    {
        private static readonly List<KeyValuePair<string, ITRSCallback>> Clients = new List<KeyValuePair<string, ITRSCallback>>();

        public void Connect(string CcCode)
        {
            ITRSCallback callback = OperationContext.Current.GetCallbackChannel<ITRSCallback>();
            lock (Clients)
            {
                Clients.Add(new KeyValuePair<string, ITRSCallback>(CcCode, callback));
            }
            Console.WriteLine("connected: centre {0}", CcCode);
            callback.OnConnectResult("OK");
        }

        public void SendDRALEVOInfo(string CcCode, string UCode)
        {
            List<KeyValuePair<string, ITRSCallback>> clients;
            lock (Clients)
            {
                clients = Clients.FindAll(c => c.Key == CcCode);
            }
            foreach (var client in clients)
            {
                try
                {
                    client.Value.OnSendDRALEVOInfo(UCode);
                }
                catch (TimeoutException)
                {
                    Console.WriteLine("centre {0}: a client did not answer", CcCode);
                }
                catch (CommunicationException)
                {
                    lock (Clients)
                    {
                        Clients.Remove(client);
                    }
                }
            }
            Console.WriteLine("pushed {0} to {1} client(s) of centre {2}", UCode, clients.Count, CcCode);
        }

        public void DisConnect()
        {
            ITRSCallback callback = OperationContext.Current.GetCallbackChannel<ITRSCallback>();
            lock (Clients)
            {
                Clients.RemoveAll(c => c.Value == callback);
            }
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "net.tcp://localhost:8090/DRALEVO";
            using (var host = new ServiceHost(typeof(PushService)))
            {
                host.AddServiceEndpoint(typeof(ITRS), new NetTcpBinding(SecurityMode.None), address);
                host.Open();
                Console.WriteLine("listening on {0}; type \"<CcCode> <phone number>\" to push, an empty line to stop", address);
                var service = new PushService();
                string line;
                while (!string.IsNullOrEmpty(line = Console.ReadLine()))
                {
                    string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                        service.SendDRALEVOInfo(parts[0], parts[1].Trim());
                }
            }
        }
    }
}
