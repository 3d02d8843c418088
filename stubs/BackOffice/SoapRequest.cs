// Stand-in for the back office's SOAP plumbing: the members of one request and the members of its answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BackOffice
{
	public class SoapRequest
	{
		readonly XElement _operation;
		readonly XNamespace _members;

		public SoapRequest(XElement operation)
		{
			_operation = operation;
			// The app's clients put the members in their data contract's namespace, which may differ
			// from the wrapper's; the answer's members go in the same namespace as the request's.
			XElement first = operation.Elements().FirstOrDefault();
			_members = first != null ? first.Name.Namespace : operation.Name.Namespace;
		}

		/// <summary>The members of the answer, in the order the client reads them.</summary>
		public List<XElement> Results { get; } = new List<XElement>();

		/// <summary>What the request line on standard output says after the operation name.</summary>
		public string Log { get; set; }

		/// <summary>A text member, or null when the client left it out.</summary>
		public string Text(string name)
		{
			XElement member = _operation.Elements().FirstOrDefault(e => e.Name.LocalName == name);
			return member?.Value;
		}

		public int Number(string name)
		{
			return int.Parse(Text(name));
		}

		/// <summary>A base64 member, or null when the client left it out.</summary>
		public byte[] Bytes(string name)
		{
			string text = Text(name);
			return text == null ? null : Convert.FromBase64String(text);
		}

		/// <summary>Adds a member to the answer, in the request members' namespace.</summary>
		public void Answer(string name, object value)
		{
			Results.Add(new XElement(_members + name, value));
		}
	}
}
