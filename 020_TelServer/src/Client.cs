/*
 * Models a socket client with its text fields and receive buffers, and keeps a static list of
 * them. ClientList runs Add, Remove, CleanList and RemoveClient under a private lock object.
 * CleanList and RemoveClient build a new list and swap the static reference instead of editing the
 * list in place. GetCount and CloseAll walk the list without taking that lock.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;


namespace TelServer
{
    public class Client
    {
        public Socket clientSocket;
        public RecvPacket recvpacket = new RecvPacket();
        public StringBuilder receivedTextSB = new StringBuilder();
        public string ClientIP = string.Empty;
        public string recvInnerLine = string.Empty;
        public string InnerChannel = string.Empty;
        public string UserId = string.Empty;
        public string Type = string.Empty;
        public string AbsenceState = "0";
        public string CallState = string.Empty;
        public string CallOrigin = string.Empty;
        public string CID = string.Empty;
        public string ElapsedTime = string.Empty;
        public string OrderSeq = string.Empty;
        public string OrderData = string.Empty;
    }

    static class ClientList
    {
        public static List<Client> cl = new List<Client>();
        private static readonly object clLock = new object();

        public static void Add(Client c)
        {
            // Clients whose UserId is still empty are not added and no error is raised, so the id
            // must be set before Add.
            if (c.UserId.Length > 0)
            {
                lock (clLock)
                {
                    cl.Add(c);
                }
            }
        }

        public static void Remove(Client c)
        {
            lock (clLock)
            {
                cl.Remove(c);
            }
        }

        public static void CleanList()
        {
            lock (clLock)
            {
                List<Client> newCl = new List<Client>();

                foreach (Client c in cl)
                {
                    // Only clients whose socket still reports Connected are kept; the others are
                    // dropped when the list is replaced.
                    if (c.clientSocket.Connected == true)
                        newCl.Add(c);
                }

                cl = newCl;
            }
        }

        public static string RemoveClient(Socket s)
        {
            string ret = string.Empty;

            lock (clLock)
            {
                List<Client> newCl = new List<Client>();

                foreach (Client c in cl)
                {
                    // Socket does not override Equals, so this compares references. If several
                    // clients share the socket, all of them are removed and the message names the
                    // last one. An unmatched socket leaves ret empty.
                    if (c.clientSocket.Equals(s) == false)
                    {
                        newCl.Add(c);
                    }
                    else
                    {
                        ret = string.Format("[접속자 종료] :: {0}({1})", c.UserId, c.ClientIP);
                    }
                }

                cl = newCl;
            }

            return ret;
        }

        public static string GetCount()
        {
            int count = 0;
            foreach (Client c in cl)
            {
                if (c.clientSocket.Connected == true)
                    count++;
            }

            // Returns the count as text: for example, three connected clients out of five listed
            // gives "3".
            return (count.ToString());
        }

        public static void CloseAll()
        {
            foreach (Client c in cl)
            {
                c.clientSocket.Shutdown(SocketShutdown.Both);
                c.clientSocket.Close();
            }

            cl.Clear();
        }
    }
}
