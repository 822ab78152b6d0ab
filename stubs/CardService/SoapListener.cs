// Stand-in for the online card service's web server (not the real service): answers SOAP 1.1,
// document/literal wrapped, on an HttpListener by calling the [WebMethod]s of the object it serves.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;
using OBMETRO.BRARIVEL.API.WebService;

class SoapListener : IDisposable
{
	const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
	readonly HttpListener _listener = new HttpListener();
	readonly object _service;

	// Serves every path under prefix (e.g. "http://127.0.0.1:8731/") on a thread of its own, one
	// request at a time.
	public SoapListener(object service, string prefix)
	{
		_service = service;
		_listener.Prefixes.Add(prefix);
		_listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	// The request and response wrappers as the client proxy builds them: the method's element
	// holding its parameters, and <method>Response holding <method>Result.
	static XmlSerializer Serializer(string element, params XmlReflectionMember[] members) =>
		XmlSerializer.FromMappings(new XmlMapping[] { new XmlReflectionImporter().ImportMembersMapping(element, LockingWebService.SoapNamespace, members, true) })[0];

	static XmlReflectionMember Member(string name, Type type) => new XmlReflectionMember { MemberName = name, MemberType = type };

	void Serve()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = _listener.GetContext(); }
			catch (HttpListenerException) { return; }
			catch (ObjectDisposedException) { return; }
			MemoryStream body = new MemoryStream();
			int status = 200;
			using (XmlWriter w = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
			{
				w.WriteStartElement("soap", "Envelope", SoapNs);
				w.WriteStartElement("soap", "Body", SoapNs);
				try
				{
					XmlReader r = XmlReader.Create(ctx.Request.InputStream);
					r.ReadToFollowing("Body", SoapNs);
					r.Read();
					r.MoveToContent();
					MethodInfo m = _service.GetType().GetMethod(r.LocalName);
					if (m == null || !m.IsDefined(typeof(WebMethodAttribute), false))
						throw new InvalidOperationException("No web method " + r.LocalName);
					object[] args = (object[])Serializer(m.Name, m.GetParameters().Select(p => Member(p.Name, p.ParameterType)).ToArray()).Deserialize(r);
					object result = m.Invoke(_service, args);
					Serializer(m.Name + "Response", Member(m.Name + "Result", m.ReturnType)).Serialize(w, new[] { result });
				}
				catch (Exception e)
				{
					status = 500;
					w.WriteStartElement("soap", "Fault", SoapNs);
					w.WriteElementString("faultcode", "soap:Server");
					w.WriteElementString("faultstring", (e.InnerException ?? e).Message);
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteEndElement();
			}
			using (HttpListenerResponse response = ctx.Response)
			{
				// No kept-alive connections: a client must not reuse one into a listener since closed.
				response.KeepAlive = false;
				response.StatusCode = status;
				response.ContentType = "text/xml; charset=utf-8";
				response.ContentLength64 = body.Length;
				body.WriteTo(response.OutputStream);
			}
		}
	}

	public void Dispose() => _listener.Close();
}
