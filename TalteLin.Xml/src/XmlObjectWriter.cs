using System;
using System.Xml;

namespace TalteLin.Xml {
	/// <summary>
	/// Used when checking if a writer will work for another object.
	/// </summary>
	/// <param name="type">The type of object in question.</param>
	public delegate bool TypeWriterRetBoolDelegate(Type type, XmlDataWriter writer);

	/// <summary>
	/// Used when an object needs to be written into an XmlNode.
	/// </summary>
	/// <param name="writer">The writer grabbing the node.</param>
	/// <param name="node">The node to grab the object.</param>
	/// <param name="obj">The object to convert.</param>
	public delegate void WriterNodeObjectDelegate(XmlDataWriter writer, XmlNode node, object obj);

	/// <summary>
	/// Writes objects into Xml.
	/// </summary>
	public class XmlObjectWriter {
		/// <summary>
		/// Checks types to see if the writer can write them to Xml.
		/// </summary>
		public event TypeWriterRetBoolDelegate CheckTypeMatch;

		/// <summary>
		/// Writes objects out to Xml.
		/// </summary>
		public event WriterNodeObjectDelegate WriteToXml;

		/// <summary>
		/// Invokes CheckTypeMatch.
		/// </summary>
		public bool InvokeCheckTypeMatch(Type type, XmlDataWriter writer) {
			// Raising the event with no handler attached throws instead of returning false, so a
			// writer with nothing wired up fails loudly.
			if(CheckTypeMatch != null)
				return CheckTypeMatch(type, writer);
			else
				throw new SmartException(this, "The CheckTypeMatch event must have at least one subscriber");
		}

		/// <summary>
		/// Invokes WriteToXml.
		/// </summary>
		public void InvokeWriteToXml(XmlDataWriter writer, XmlNode node, object obj) {
			// Every attached handler is called in turn, and all of them write to the same node.
			if(WriteToXml != null)
				WriteToXml(writer, node, obj);
			else
				throw new SmartException(this, "The WriteToXml event must have at least one subscriber");
		}
	}
}
