// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 answering the paths the cloud client calls, from the data in
    /// its <see cref="Store"/>. Start(0) picks a free port; BaseUri is what discovery hands out
    /// as region.api.
    /// </summary>
    public class CloudApiServer : IDisposable
    {
        private readonly List<Route> _routes = new List<Route>();
        private HttpListener _listener;
        private Thread _acceptThread;

        public CloudApiServer() : this(new CloudStore())
        {
        }

        public CloudApiServer(CloudStore store)
        {
            Store = store;
            LoginHandlers.Register(this);
            AccountHandlers.Register(this);
            MailHandlers.Register(this);
            GatewayHandlers.Register(this);
            FileHandlers.Register(this);
            TtpHandlers.Register(this);
            UpdateHandlers.Register(this);
            HelpHandlers.Register(this);
            SsoHandlers.Register(this);
        }

        public CloudStore Store { get; }

        public Uri BaseUri { get; private set; }

        /// <summary>Lines telling what the server did (codes it "sent", requests it refused).</summary>
        public TextWriter Log { get; set; }

        public void Start(int port = 0)
        {
            for (var attempt = 0; ; attempt++)
            {
                var chosen = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    listener.Start();
                }
                catch (Exception) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                    continue;
                }

                _listener = listener;
                BaseUri = new Uri("http://127.0.0.1:" + chosen + "/");
                break;
            }

            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "CloudApi" };
            _acceptThread.Start();
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener == null)
            {
                return;
            }

            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }

            _acceptThread?.Join(2000);
        }

        public void Dispose()
        {
            Stop();
        }

        internal void Add(string method, string template, Func<Call, Reply> handler, bool v2 = false)
        {
            _routes.Add(new Route(method, template, handler, v2));
        }

        internal void Say(string format, params object[] args)
        {
            var log = Log;
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine(format, args);
                    log.Flush();
                }
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void AcceptLoop()
        {
            while (true)
            {
                var listener = _listener;
                if (listener == null)
                {
                    return;
                }

                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            var rawUrl = context.Request.RawUrl ?? "/";
            var queryStart = rawUrl.IndexOf('?');
            var path = queryStart < 0 ? rawUrl : rawUrl.Substring(0, queryStart);
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var method = context.Request.HttpMethod.ToUpperInvariant();
            var v2 = path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase);
            try
            {
                // Of the templates that match, the one with the most fixed segments wins, so
                // "/ccm/policies" is not taken for "/ccm/{messageId}".
                Route route = null;
                Dictionary<string, string> values = null;
                foreach (var candidate in _routes.Where(r => r.Method == method).OrderByDescending(r => r.Literals))
                {
                    values = candidate.Match(segments);
                    if (values != null)
                    {
                        route = candidate;
                        break;
                    }
                }

                if (route == null)
                {
                    throw new ApiException(404, "err_not_found", "0404 No such path: " + method + " " + path);
                }

                v2 = route.V2;
                var call = new Call(this, context, values, queryStart < 0 ? string.Empty : rawUrl.Substring(queryStart + 1));
                lock (Store.Sync)
                {
                    reply = route.Handler(call);
                }
            }
            catch (ApiException ex)
            {
                Say("{0} {1} -> {2} {3}", method, path, ex.Status, ex.Message);
                reply = Reply.Error(ex, v2);
            }
            catch (Exception ex)
            {
                Say("{0} {1} -> 500 {2}", method, path, ex);
                reply = Reply.Error(new ApiException(500, "err_internal", "0500 " + ex.Message), v2);
            }

            try
            {
                reply.WriteTo(context.Response);
            }
            catch (Exception)
            {
                // The caller went away; nothing to tell it.
            }
        }

        private sealed class Route
        {
            private readonly string[] _segments;

            public Route(string method, string template, Func<Call, Reply> handler, bool v2)
            {
                Method = method;
                Handler = handler;
                V2 = v2;
                _segments = template.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            }

            public string Method { get; }

            public Func<Call, Reply> Handler { get; }

            public bool V2 { get; }

            public int Literals => _segments.Count(s => !s.StartsWith("{"));

            public Dictionary<string, string> Match(string[] segments)
            {
                if (segments.Length != _segments.Length)
                {
                    return null;
                }

                var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (var i = 0; i < segments.Length; i++)
                {
                    var t = _segments[i];
                    var s = Uri.UnescapeDataString(segments[i]);
                    if (t.StartsWith("{"))
                    {
                        values[t.Trim('{', '}')] = s;
                    }
                    else if (!string.Equals(t, s, StringComparison.OrdinalIgnoreCase))
                    {
                        return null;
                    }
                }

                return values;
            }
        }
    }

    /// <summary>A refusal: HTTP status, error code and "NNNN text" message (the client reads the
    /// four digits as the subcode), and for v2 failures the key the failure is about. An item
    /// failure is answered 200 with the failure in the envelope's "fail" list (how v2 calls
    /// report a data item they could not process).</summary>
    public class ApiException : Exception
    {
        public ApiException(int status, string code, string message, JToken key = null) : base(message)
        {
            Status = status;
            Code = code;
            Key = key;
        }

        public static ApiException ItemFailure(string code, string message, JToken key)
        {
            return new ApiException(200, code, message, key);
        }

        public int Status { get; }

        public string Code { get; }

        public JToken Key { get; }
    }

    /// <summary>One request as a handler sees it.</summary>
    internal sealed class Call
    {
        private readonly HttpListenerContext _context;
        private readonly Dictionary<string, string> _values;
        private readonly Dictionary<string, string> _query;
        private Dictionary<string, string> _form;
        private byte[] _body;
        private JObject _json;

        public Call(CloudApiServer server, HttpListenerContext context, Dictionary<string, string> values, string query)
        {
            Server = server;
            _context = context;
            _values = values;
            _query = Pairs(query);
        }

        /// <summary>name=value pairs joined by '&amp;', URL-encoded (a query, or a posted form).</summary>
        private static Dictionary<string, string> Pairs(string text)
        {
            var pairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = pair.IndexOf('=');
                var name = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                pairs[name] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }

            return pairs;
        }

        public CloudApiServer Server { get; }

        public CloudStore Store => Server.Store;

        public string this[string name] => _values.TryGetValue(name, out var v) ? v : null;

        public string Query(string name) => _query.TryGetValue(name, out var v) && v.Length > 0 ? v : null;

        public int QueryInt(string name, int fallback)
        {
            return int.TryParse(Query(name), out var v) ? v : fallback;
        }

        public string Header(string name) => _context.Request.Headers[name];

        public byte[] Body
        {
            get
            {
                if (_body == null)
                {
                    using (var buffer = new MemoryStream())
                    {
                        _context.Request.InputStream.CopyTo(buffer);
                        _body = buffer.ToArray();
                    }
                }

                return _body;
            }
        }

        public string Text => Encoding.UTF8.GetString(Body);

        /// <summary>A field of a posted HTML form (application/x-www-form-urlencoded).</summary>
        public string Form(string name)
        {
            if (_form == null)
            {
                _form = Pairs(Text);
            }

            return _form.TryGetValue(name, out var v) ? v : null;
        }

        /// <summary>The JSON body (an empty object when there is none).</summary>
        public JObject Json
        {
            get
            {
                if (_json == null)
                {
                    var text = Text.Trim();
                    try
                    {
                        _json = text.Length == 0 ? new JObject() : JObject.Parse(text);
                    }
                    catch (Exception ex)
                    {
                        throw new ApiException(400, "err_bad_json", "0014 Invalid Parameter: body is not JSON (" + ex.Message + ")");
                    }
                }

                return _json;
            }
        }

        /// <summary>The items of a v2 body {"data":[…]}.</summary>
        public List<JObject> Data => (Json["data"] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();

        public JObject First => Data.FirstOrDefault() ?? new JObject();

        /// <summary>The access key the request was signed with: the value after the scheme of
        /// the Authorization header, up to a ':' (signatures are not checked).</summary>
        public string AccessKey
        {
            get
            {
                var auth = Header("Authorization");
                if (string.IsNullOrWhiteSpace(auth))
                {
                    return null;
                }

                var space = auth.IndexOf(' ');
                var credential = (space < 0 ? auth : auth.Substring(space + 1)).Trim();
                var colon = credential.IndexOf(':');
                return colon < 0 ? credential : credential.Substring(0, colon);
            }
        }

        /// <summary>The binding of a signed request; a missing, unknown or (unless evenExpired:
        /// a binding refresh) expired key is refused.</summary>
        public CloudBinding Binding(bool verified = true, bool evenExpired = false)
        {
            var key = AccessKey;
            if (key == null)
            {
                throw new ApiException(400, "err_missing_credentials", "0001 Missing credentials");
            }

            var binding = Store.FindBinding(key);
            if (binding == null || (verified && !binding.Verified) || (!evenExpired && binding.Expired))
            {
                throw new ApiException(401, "err_access_key_invalid", "0001 Access key not found or expired");
            }

            return binding;
        }

        /// <summary>The signed-in user.</summary>
        public CloudUser User => Store.RequireUser(Binding().Email);

        /// <summary>A mailbox named in the path or query: the caller's own, an alias or a
        /// mailbox delegated to the caller. Blank means the caller's own.</summary>
        public string Mailbox(string name)
        {
            var user = User;
            if (string.IsNullOrWhiteSpace(name))
            {
                return user.Email;
            }

            if (Store.CanAccess(user, name))
            {
                return Store.PrimaryAddress(name);
            }

            throw new ApiException(403, "err_not_permitted", "0002 Operation not permitted for mailbox " + name);
        }
    }

    /// <summary>What a handler answers.</summary>
    internal sealed class Reply
    {
        private Reply(int status, string contentType, byte[] body)
        {
            Status = status;
            ContentType = contentType;
            Body = body;
        }

        public int Status { get; }

        public string ContentType { get; }

        public byte[] Body { get; }

        public string Description { get; private set; }

        /// <summary>Where a redirect sends the caller.</summary>
        public string Location { get; private set; }

        public static Reply Json(JToken json, int status = 200)
        {
            return new Reply(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None)));
        }

        /// <summary>v1 Wrapped reply: one object keyed by the out-parameter names.</summary>
        public static Reply Wrapped(params object[] namesAndValues)
        {
            var json = new JObject();
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                json[(string)namesAndValues[i]] = namesAndValues[i + 1] == null ? JValue.CreateNull() : JToken.FromObject(namesAndValues[i + 1]);
            }

            return Json(json);
        }

        /// <summary>v2 envelope {"meta":{"status"},"data":[…],"fail":[]}.</summary>
        public static Reply V2(IEnumerable<JToken> data)
        {
            return Json(new JObject
            {
                ["meta"] = new JObject { ["status"] = 200 },
                ["data"] = new JArray(data),
                ["fail"] = new JArray()
            });
        }

        public static Reply V2(params JToken[] data) => V2((IEnumerable<JToken>)data);

        /// <summary>v2 envelope with the items done in "data" and those refused in "fail".</summary>
        public static Reply V2(IEnumerable<JToken> data, IEnumerable<ApiException> failures)
        {
            return Json(new JObject
            {
                ["meta"] = new JObject { ["status"] = 200 },
                ["data"] = new JArray(data),
                ["fail"] = new JArray(failures.Select(Failure))
            });
        }

        private static JObject Failure(ApiException ex)
        {
            return new JObject
            {
                ["key"] = ex.Key ?? JValue.CreateNull(),
                ["errors"] = new JArray
                {
                    new JObject { ["code"] = ex.Code, ["message"] = ex.Message, ["field"] = JValue.CreateNull(), ["retryable"] = false }
                }
            };
        }

        public static Reply Ok() => new Reply(200, null, new byte[0]);

        public static Reply NoContent() => new Reply(204, null, new byte[0]);

        public static Reply Raw(byte[] body, string contentType) => new Reply(200, contentType, body);

        /// <summary>An HTML page (the sign-in provider's pages a browser shows).</summary>
        public static Reply Html(string html, int status = 200) => new Reply(status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));

        /// <summary>302 to the given address.</summary>
        public static Reply Redirect(string location) => new Reply(302, null, new byte[0]) { Location = location };

        /// <summary>A refusal in the v2 envelope; v1 replies carry the same body and also the
        /// "NNNN text" message as status description and x-mc-reasonphrase.</summary>
        public static Reply Error(ApiException ex, bool v2)
        {
            var reply = Json(new JObject
            {
                ["meta"] = new JObject { ["status"] = ex.Status },
                ["data"] = new JArray(),
                ["fail"] = new JArray(Failure(ex))
            }, ex.Status);
            if (ex.Status != 200)
            {
                reply.Description = ex.Message;
            }

            return reply;
        }

        public void WriteTo(HttpListenerResponse response)
        {
            response.StatusCode = Status;
            if (Description != null)
            {
                // A status line holds one line of Latin-1 text.
                var line = new string(Description.Select(c => c < 32 || c > 126 ? ' ' : c).ToArray());
                response.StatusDescription = line;
                response.Headers["x-mc-reasonphrase"] = line;
            }

            if (ContentType != null)
            {
                response.ContentType = ContentType;
            }

            if (Location != null)
            {
                response.RedirectLocation = Location;
            }

            response.ContentLength64 = Body.Length;
            if (Body.Length > 0)
            {
                response.OutputStream.Write(Body, 0, Body.Length);
            }

            response.OutputStream.Close();
            response.Close();
        }
    }
}
