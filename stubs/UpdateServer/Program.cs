// Stand-in for the update server of Calterex.UpdaterDLL. It serves the files of a folder, among
// them ServerUpdate.xml (the versions on offer), over HTTP, and only to the user and password
// given on its command line, which the client sends by Basic authentication.
// usage: UpdateServer.exe <folder> <user> <password> [port, 80 when not given]
using System;
using System.IO;
using System.Net;

namespace UpdateServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: UpdateServer.exe <folder> <user> <password> [port]");
                return 2;
            }
            string folder = Path.GetFullPath(args[0]);
            string port = args.Length > 3 ? args[3] : "80";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
            listener.Realm = "updates";
            try
            {
                listener.Start();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Cannot listen on port " + port + ": " + exception.Message);
                return 1;
            }
            Console.WriteLine("Serving " + folder + " on port " + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerBasicIdentity identity = context.User == null ? null : context.User.Identity as HttpListenerBasicIdentity;
                string file = Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                if (identity == null || identity.Name != args[1] || identity.Password != args[2])
                {
                    context.Response.StatusCode = 401;
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"updates\"");
                }
                else if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    byte[] content = File.ReadAllBytes(file);
                    context.Response.ContentType = "text/xml";
                    context.Response.ContentLength64 = content.Length;
                    context.Response.OutputStream.Write(content, 0, content.Length);
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Response.StatusCode);
                context.Response.Close();
            }
        }
    }
}
