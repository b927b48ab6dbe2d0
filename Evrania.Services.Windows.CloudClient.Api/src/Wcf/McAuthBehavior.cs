namespace Evrania.Services.Windows.CloudClient.Api.Wcf
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Runtime.Serialization.Json;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Web;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    using Binding;
    using Common;
    using Logging;
    using Xdk;

    /// <summary>
    /// The web behaviour of the v1 endpoints: every request carries the call id headers and is
    /// signed with the binding set by SetToken (unsigned while there is none). Under Mono, whose
    /// web formatter cannot read replies keyed by out-parameter names nor write bodies of several
    /// fields, the operations get <see cref="JsonWebFormatter"/>, which does what the contract
    /// attributes say.
    /// </summary>
    internal class McAuthBehavior : WebHttpBehavior
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof(McAuthBehavior));

        private static readonly bool _onMono = Type.GetType("Mono.Runtime") != null;

        private readonly object _sync = new object();

        private string _mailboxName;

        private ApiBinding _apiBinding;

        public void SetToken(string mailboxName, ApiBinding apiBinding)
        {
            lock (this._sync)
            {
                this._mailboxName = mailboxName;
                this._apiBinding = apiBinding;
            }
        }

        public override void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            base.ApplyClientBehavior(endpoint, clientRuntime);
            clientRuntime.MessageInspectors.Add(new SigningInspector(this));
        }

        protected override IClientMessageFormatter GetRequestClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return _onMono ? new JsonWebFormatter(operationDescription, endpoint.Address.Uri) : base.GetRequestClientFormatter(operationDescription, endpoint);
        }

        protected override IClientMessageFormatter GetReplyClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return _onMono ? new JsonWebFormatter(operationDescription, endpoint.Address.Uri) : base.GetReplyClientFormatter(operationDescription, endpoint);
        }

        private sealed class SigningInspector : IClientMessageInspector
        {
            private readonly McAuthBehavior _owner;

            public SigningInspector(McAuthBehavior owner)
            {
                this._owner = owner;
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                object property;
                HttpRequestMessageProperty http;
                if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
                {
                    http = (HttpRequestMessageProperty)property;
                }
                else
                {
                    http = new HttpRequestMessageProperty();
                    request.Properties.Add(HttpRequestMessageProperty.Name, http);
                }

                string mailboxName;
                ApiBinding apiBinding;
                lock (this._owner._sync)
                {
                    mailboxName = this._owner._mailboxName;
                    apiBinding = this._owner._apiBinding;
                }

                var uri = request.Headers.To ?? channel.RemoteAddress.Uri;
                ApiHeaders.AddCallIdHeaders(http.Headers);
                if (apiBinding != null)
                {
                    RequestSigning.Sign(uri, http.Headers, apiBinding);
                }
                else if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: no binding for {1}, {2} goes unsigned.", "API", mailboxName, uri.AbsolutePath);
                }

                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }
        }

        /// <summary>
        /// Request and reply formatter for one operation, from its WebGet/WebInvoke attribute:
        /// the UriTemplate takes the parameters it names, the rest form the body (Bare: the one
        /// value; Wrapped: an object keyed by MessageParameter names; a Stream: the raw body).
        /// Wrapped replies are read from the reply object by out-parameter name, Bare replies are
        /// the return value itself. Bodies travel as raw bytes.
        /// </summary>
        private sealed class JsonWebFormatter : IClientMessageFormatter
        {
            private static readonly Type _rawMessageType = typeof(WebHttpBehavior).Assembly.GetType("System.ServiceModel.Dispatcher.WebMessageFormatter+RawMessage");

            private static readonly PropertyInfo _incomingMessage = typeof(OperationContext).GetProperty("IncomingMessage", BindingFlags.Instance | BindingFlags.NonPublic);

            private readonly Uri _address;

            private readonly string _method;

            private readonly UriTemplate _template;

            private readonly WebMessageBodyStyle _bodyStyle;

            private readonly ParameterInfo[] _inputs;

            private readonly ParameterInfo[] _outputs;

            private readonly Type _returnType;

            public JsonWebFormatter(OperationDescription operation, Uri address)
            {
                this._address = address;
                var method = operation.SyncMethod;
                var get = method.GetCustomAttributes(typeof(WebGetAttribute), false).OfType<WebGetAttribute>().FirstOrDefault();
                var invoke = method.GetCustomAttributes(typeof(WebInvokeAttribute), false).OfType<WebInvokeAttribute>().FirstOrDefault();
                this._method = get != null ? "GET" : invoke?.Method ?? "POST";
                this._template = new UriTemplate(get?.UriTemplate ?? invoke?.UriTemplate ?? method.Name);
                this._bodyStyle = get != null ? get.BodyStyle : invoke?.BodyStyle ?? WebMessageBodyStyle.Bare;
                var parameters = method.GetParameters();
                this._inputs = parameters.Where(p => !p.ParameterType.IsByRef).ToArray();
                this._outputs = parameters.Where(p => p.ParameterType.IsByRef).ToArray();
                this._returnType = method.ReturnType;
            }

            private static string WireName(ParameterInfo parameter)
            {
                var attribute = parameter.GetCustomAttributes(typeof(MessageParameterAttribute), false).OfType<MessageParameterAttribute>().FirstOrDefault();
                return attribute?.Name ?? parameter.Name;
            }

            private static byte[] ToJson(object value, Type type)
            {
                using (var buffer = new MemoryStream())
                {
                    new DataContractJsonSerializer(type).WriteObject(buffer, value);
                    return buffer.ToArray();
                }
            }

            private static bool IsWrapped(WebMessageBodyStyle style, bool request)
            {
                return style == WebMessageBodyStyle.Wrapped || style == (request ? WebMessageBodyStyle.WrappedRequest : WebMessageBodyStyle.WrappedResponse);
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
            {
                var variables = new NameValueCollection();
                var names = this._template.PathSegmentVariableNames.Concat(this._template.QueryValueVariableNames).ToList();
                var body = new MemoryStream();
                var contentType = "application/json";
                var bodyFields = 0;
                for (var i = 0; i < this._inputs.Length; i++)
                {
                    var parameter = this._inputs[i];
                    var value = parameters[i];
                    var variable = names.FirstOrDefault(n => string.Equals(n, WireName(parameter), StringComparison.OrdinalIgnoreCase));
                    if (variable != null)
                    {
                        if (value != null)
                        {
                            variables[variable] = new QueryStringConverter().ConvertValueToString(value, parameter.ParameterType);
                        }

                        continue;
                    }

                    if (value is Stream stream)
                    {
                        stream.CopyTo(body);
                        contentType = "application/octet-stream";
                        continue;
                    }

                    var json = ToJson(value, parameter.ParameterType);
                    if (IsWrapped(this._bodyStyle, true))
                    {
                        var prefix = Encoding.UTF8.GetBytes((bodyFields == 0 ? "{" : ",") + "\"" + WireName(parameter) + "\":");
                        body.Write(prefix, 0, prefix.Length);
                    }

                    body.Write(json, 0, json.Length);
                    bodyFields++;
                }

                if (bodyFields > 0 && IsWrapped(this._bodyStyle, true))
                {
                    body.WriteByte((byte)'}');
                }

                var baseAddress = new Uri(this._address.AbsoluteUri.TrimEnd('/') + "/");
                var uri = this._template.BindByName(baseAddress, variables, true);
                // Mono leaves out the '?' when the first query value is null.
                var text = uri.OriginalString;
                if (text.IndexOf('?') < 0 && text.IndexOf('&') >= 0)
                {
                    uri = new Uri(text.Substring(0, text.IndexOf('&')) + "?" + text.Substring(text.IndexOf('&') + 1));
                }

                var http = new HttpRequestMessageProperty { Method = this._method };
                var outgoing = OperationContext.Current?.OutgoingMessageProperties;
                if (outgoing != null && outgoing.TryGetValue(HttpRequestMessageProperty.Name, out var set))
                {
                    http.Headers.Add(((HttpRequestMessageProperty)set).Headers);
                }

                Message message;
                if (body.Length > 0 || (this._method != "GET" && this._method != "DELETE"))
                {
                    if (http.Headers[HttpRequestHeader.ContentType] == null)
                    {
                        http.Headers[HttpRequestHeader.ContentType] = contentType;
                    }

                    // Mono's web encoder writes a raw body only from its own raw message type.
                    body.Position = 0;
                    message = (Message)Activator.CreateInstance(_rawMessageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { body }, null);
                    message.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Raw));
                }
                else
                {
                    http.SuppressEntityBody = true;
                    message = Message.CreateMessage(messageVersion, (string)null);
                }

                message.Headers.To = uri;
                message.Properties.Via = uri;
                message.Properties.Add(HttpRequestMessageProperty.Name, http);
                return message;
            }

            public object DeserializeReply(Message message, object[] parameters)
            {
                // Mono hands over every argument of the call, not the out arguments alone.
                var first = parameters.Length == this._outputs.Length ? 0 : this._inputs.Length;
                for (var i = 0; i < this._outputs.Length; i++)
                {
                    var type = this._outputs[i].ParameterType.GetElementType();
                    parameters[first + i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                }

                // Mono's client keeps no reply in the operation context, where
                // WebOperationContext.Current.IncomingResponse reads the HTTP status.
                var context = OperationContext.Current;
                if (context != null)
                {
                    var reply = Message.CreateMessage(message.Version, (string)null);
                    reply.Properties.CopyProperties(message.Properties);
                    _incomingMessage.SetValue(context, reply);
                }

                if (this._returnType == typeof(Stream) && _rawMessageType.IsInstanceOfType(message))
                {
                    return _rawMessageType.GetProperty("Stream").GetValue(message);
                }

                var returnsValue = this._returnType != typeof(void);
                if (message.IsEmpty || (!returnsValue && this._outputs.Length == 0))
                {
                    return returnsValue && this._returnType.IsValueType ? Activator.CreateInstance(this._returnType) : null;
                }

                XElement root;
                using (var reader = message.GetReaderAtBodyContents())
                {
                    if (reader.LocalName == "Binary")
                    {
                        var bytes = reader.ReadElementContentAsBase64();
                        if (this._returnType == typeof(Stream))
                        {
                            return new MemoryStream(bytes);
                        }

                        using (var json = JsonReaderWriterFactory.CreateJsonReader(bytes, XmlDictionaryReaderQuotas.Max))
                        {
                            root = XElement.Load(json);
                        }
                    }
                    else
                    {
                        root = XElement.Load(reader);
                    }
                }

                if (this._returnType == typeof(Stream))
                {
                    return new MemoryStream(Encoding.UTF8.GetBytes(root.ToString()));
                }

                if (!IsWrapped(this._bodyStyle, false))
                {
                    return returnsValue ? Read(root, this._returnType) : null;
                }

                for (var i = 0; i < this._outputs.Length; i++)
                {
                    var name = WireName(this._outputs[i]);
                    var element = root.Elements().FirstOrDefault(e => e.Name.LocalName == name || (string)e.Attribute("item") == name);
                    if (element != null)
                    {
                        parameters[first + i] = Read(element, this._outputs[i].ParameterType.GetElementType());
                    }
                }

                return null;
            }

            private static object Read(XElement element, Type type)
            {
                if ((string)element.Attribute("type") == "null")
                {
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                }

                var copy = new XElement("root", element.Attributes().Where(a => a.Name.LocalName != "item"), element.Nodes());
                using (var reader = copy.CreateReader())
                {
                    return new DataContractJsonSerializer(type).ReadObject(XmlDictionaryReader.CreateDictionaryReader(reader));
                }
            }
        }
    }
}
