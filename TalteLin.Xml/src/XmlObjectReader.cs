using System;
using System.Xml;

namespace TalteLin.Xml {
	/// <summary>
	/// Used when checking if a reader will work for another object.
	/// </summary>
	/// <param name="type">The type of object in question.</param>
	public delegate bool TypeReaderRetBoolDelegate(Type type, XmlDataReader reader);

	/// <summary>
	/// Used when an XmlNode needs to be read into an object.
	/// </summary>
	/// <param name="reader">The reader grabbing the node.</param>
	/// <param name="node">The node that needs to be read.</param>
	/// <param name="type">Type of object to return.</param>
	/// <returns>The object that's been read.</returns>
	public delegate object ReaderNodeTypeRetObjectDelegate(XmlDataReader reader, XmlNode node, Type type);

	/// <summary>
	/// Reads objects from Xml.
	/// </summary>
	public class XmlObjectReader {
		/// <summary>
		/// Checks to see if the reader will read in an object.
		/// </summary>
		public event TypeReaderRetBoolDelegate CheckTypeMatch;

		/// <summary>
		/// Reads an object from Xml.
		/// </summary>
		public event ReaderNodeTypeRetObjectDelegate ReadFromXml;

		/// <summary>
		/// Invokes CheckTypeMatch.
		/// </summary>
		public bool InvokeCheckTypeMatch(Type type, XmlDataReader reader) {
			// Raising the event with no handler attached throws instead of quietly returning
			// false, so a reader with nothing wired up fails loudly.
			if(CheckTypeMatch != null)
				return CheckTypeMatch(type, reader);
			else
				throw new SmartException(this, "The CheckTypeMatch event must have at least one subscriber.");
		}

		/// <summary>
		/// Invokes ReadFromXml.
		/// </summary>
		public object InvokeReadFromXml(XmlDataReader reader, XmlNode node, Type type) {
			// When several handlers are attached, only the value from the last one called comes
			// back.
			if(ReadFromXml != null)
				return ReadFromXml(reader, node, type);
			else
				throw new SmartException(this, "The ReadFromXml event must have at least one subscriber.");
		}
	}
}
