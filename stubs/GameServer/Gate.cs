// Stand-in for the game's web server on 127.0.0.1: GET /UpdateList_<platform>.txt (the bundle list),
// GET /bundles/<name> (the bundles) and POST of form field postData to any path (the JSON-RPC gate:
// DES with the RPC key both ways, as UserWWWService does).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Gate
    {
        readonly HttpListener listener = new HttpListener();
        readonly int port;
        readonly string key;
        readonly Dictionary<string, byte[]> bundles;
        readonly Players players;

        public Gate(int port, string key, Dictionary<string, byte[]> bundles, Players players)
        {
            this.port = port;
            this.key = key;
            this.bundles = bundles;
            this.players = players;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "gate" }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                byte[] body = context.Request.HttpMethod == "POST" ? Post(context.Request) : Get(context.Request.Url.AbsolutePath);
                if (body == null)
                {
                    response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("Not Found");
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("gate: " + e);
                response.StatusCode = 500;
            }
            response.Close();
        }

        byte[] Get(string path)
        {
            if (path.StartsWith("/UpdateList_") && path.EndsWith(".txt"))
            {
                JsonObject list = new JsonObject();
                foreach (string name in Bundles.Names)
                    list[name] = new JsonObject { ["url"] = "http://127.0.0.1:" + port + "/bundles/" + name, ["version"] = "1" };
                return Encoding.UTF8.GetBytes(list.ToJsonString());
            }
            byte[] bundle;
            if (path.StartsWith("/bundles/") && bundles.TryGetValue(path.Substring("/bundles/".Length), out bundle)) return bundle;
            return null;
        }

        // The decrypted request {"method":"Model_Profile:<name>","params":[...]} answered with the
        // encrypted {"jsonrpc":"2.0","id":"1","method":<RPCClient method>,"params":...}.
        byte[] Post(HttpListenerRequest request)
        {
            string form;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
            string postData = HttpUtility.ParseQueryString(form)["postData"];
            Reply reply;
            try
            {
                JsonObject call = (JsonObject)JsonNode.Parse(Des.DecryptText(postData, key));
                string method = (string)call["method"];
                method = method.Substring(method.IndexOf(':') + 1);
                reply = players.Call(method, (JsonArray)call["params"]);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("gate: " + e);
                reply = Reply.Error("-32600", "Invalid Request");
            }
            JsonObject answer = new JsonObject { ["jsonrpc"] = "2.0", ["id"] = "1", ["method"] = reply.Method, ["params"] = reply.Params };
            return Encoding.UTF8.GetBytes(Des.EncryptText(answer.ToJsonString(Players.Plain), key));
        }
    }

    // What the gate answers: the RPCClient method to call and its argument.
    public class Reply
    {
        public string Method;
        public JsonNode Params;

        public Reply(string method, JsonNode param)
        {
            Method = method;
            Params = param;
        }

        // RPCClient.ProcessError reads [code, message].
        public static Reply Error(string code, string message)
        {
            return new Reply("ProcessError", new JsonArray(code, message));
        }
    }
}
