/*
 * Keeps one TCP connection to the game server. Connect opens it within five seconds and starts a
 * background reader thread, and Send writes framed requests. Each received frame is parsed on the
 * reader thread and passed to EngineHost.Post, so the matching registered method runs on the main
 * thread. The client field marks the live connection: callbacks tied to an older TcpClient compare
 * against it and do nothing once it has been replaced or closed.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Net.Share;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Net.Client
{
    // Game server connection: each SendBuffer goes as a 4-byte little-endian length and UTF-8 JSON. A received
    // one calls the [RPCFun] method of its name on the main thread; a connection lost without Close (or the
    // network going away) calls DisConnectServer.
    public class NetClient : MonoBehaviour
    {
        public string host = "127.0.0.1";
        public int port;
        public string playerSessionId;
        public string gameSessionId;

        /// <summary>
        /// Keyed by method name alone, so a later registration of the same name replaces the
        /// earlier one, even across targets.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<object, MethodInfo>> rpcs = new Dictionary<string, KeyValuePair<object, MethodInfo>>();
        private TcpClient client;

        public void AddRPCDelegate(object target)
        {
            // Private methods declared in base classes are not returned by GetMethods, so only the
            // target type's own private methods and the inherited public and protected ones can be
            // registered.
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.GetCustomAttribute<RPCFun>() != null)
                {
                    rpcs[m.Name] = new KeyValuePair<object, MethodInfo>(target, m);
                }
            }
        }

        public void Connect(Action<bool> onConnected)
        {
            // Closing first leaves any reader or pending connect of the old client unable to match
            // client, so it stops affecting state.
            Close();
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Posting keeps onConnected on the main thread and after Connect returns, as on
                // the online path.
                EngineHost.Post(() => onConnected(false));
                return;
            }
            TcpClient tcp = new TcpClient();
            client = tcp;
            Task connect = tcp.ConnectAsync(host, port);
            // Continues with whichever finishes first, the connect or a 5000 ms delay; when the
            // delay wins, connect is not complete and ok is false.
            Task.WhenAny(connect, Task.Delay(5000)).ContinueWith(_ => EngineHost.Post(() =>
            {
                // client differs from tcp when Close or another Connect ran meanwhile; that socket
                // is then closed and reported as failed.
                bool ok = connect.IsCompletedSuccessfully && client == tcp;
                if (ok)
                {
                    // A background thread does not keep the process alive, and there is one reader
                    // per connection.
                    new Thread(() => Read(tcp)) { IsBackground = true }.Start();
                }
                else
                {
                    tcp.Close();
                    if (client == tcp)
                    {
                        client = null;
                    }
                }
                onConnected(ok);
            }));
        }

        public void Send(string funName, params object[] pars)
        {
            if (client == null || !client.Connected)
            {
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new SendBuffer(NetCmd.CallRpc, funName, null, pars)));
            try
            {
                NetworkStream stream = client.GetStream();
                // Example: a 300-byte body is preceded by the bytes 2C 01 00 00.
                stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
                stream.Write(body, 0, body.Length);
            }
            catch (Exception)
            {
                // A write failure is handled as a lost connection.
                Lost(client);
            }
        }

        public void Close()
        {
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        private void Update()
        {
            // Checked every frame, so losing the network ends the connection within a frame.
            if (client != null && Application.internetReachability == NetworkReachability.NotReachable)
            {
                Lost(client);
            }
        }

        private void Read(TcpClient tcp)
        {
            try
            {
                NetworkStream stream = tcp.GetStream();
                byte[] head = new byte[4];
                while (true)
                {
                    // ReadExactly blocks until all bytes arrive and throws at end of stream, which
                    // leaves the loop.
                    stream.ReadExactly(head, 0, 4);
                    byte[] body = new byte[BitConverter.ToInt32(head, 0)];
                    stream.ReadExactly(body, 0, body.Length);
                    JObject msg = JObject.Parse(Encoding.UTF8.GetString(body));
                    // msg is declared inside the loop, so each posted call sees its own message.
                    EngineHost.Post(() =>
                    {
                        // Messages still queued for a replaced or closed connection are dropped.
                        if (client == tcp)
                        {
                            Call((string)msg["funName"], msg["pars"] as JArray ?? new JArray());
                        }
                    });
                }
            }
            catch (Exception) { }
            // Reached after any read or parse error, including the one caused by Close; Lost then
            // ignores it because client no longer equals tcp.
            EngineHost.Post(() => Lost(tcp));
        }

        private void Lost(TcpClient tcp)
        {
            if (client == tcp)
            {
                // Clearing the connection before DisConnectServer runs lets that handler call
                // Connect again from a clean state.
                Close();
                Call("DisConnectServer", new JArray());
            }
        }

        private void Call(string funName, JArray pars)
        {
            KeyValuePair<object, MethodInfo> rpc;
            if (funName == null || !rpcs.TryGetValue(funName, out rpc))
            {
                Debug.Log("no RPC " + funName);
                return;
            }
            ParameterInfo[] ps = rpc.Value.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                // Example: a method (int a, string b) given pars [5] receives 5 and null; extra
                // pars are ignored, and a token that cannot convert to the parameter type throws.
                args[i] = i < pars.Count ? pars[i].ToObject(t) : (t.IsValueType ? Activator.CreateInstance(t) : null);
            }
            // Any exception thrown by the handler arrives wrapped in TargetInvocationException.
            rpc.Value.Invoke(rpc.Key, args);
        }
    }
}
