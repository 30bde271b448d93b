using System;
using System.IO;
using System.Drawing;
using System.Xml;

namespace TalteLin.Xml {
	/// <summary>
	/// Provides file functionality for Xml, such as reading and writing.
	/// </summary>
	public class XmlFile {
		/// <summary>
		/// The actual Xml document.
		/// </summary>
		private XmlDocument doc;
		/// <summary>
		/// The Xml reader object.
		/// </summary>
		private XmlDataReader reader;
		/// <summary>
		/// The Xml writer object.
		/// </summary>
		private XmlDataWriter writer;
		/// <summary>
		/// The filename.
		/// </summary>
		private string filename = "";

		/// <summary>
		/// Creates a new, blank Xml document.
		/// </summary>
		public XmlFile() {
			// The blank document has no filename, so Save() without an argument throws for it.
			doc = new XmlDocument();
			// These factory methods are virtual and are called from the constructor, so an
			// override runs before any field a subclass sets in its own constructor.
			reader = createDataReader();
			writer = createDataWriter();
		}

		/// <summary>
		/// Loads a new file from the hard drive.
		/// </summary>
		/// <param name="filename">The file to load, relative or absolute.</param>
		public XmlFile(string filename) {
			// Make sure the file exists
			if(!File.Exists(filename))
				throw new XmlReadException(this, "Cannot load \"" + filename + "\" because it does not exist.");

			// Store the full filename path
			this.filename = Path.GetFullPath(filename);

			// Create the Xml document and read in the file
			doc = new XmlDocument();
			// Comments are stripped straight after loading, so the reader and writer never see
			// them and a later Save writes the file out without them.
			doc.Load(filename);
			removeComments(doc);

			// Create the reader and writer objects
			reader = createDataReader();
			// The reader and writer are made only after the document is loaded and cleaned, so
			// neither is set if the load fails.
			writer = createDataWriter();
		}

		/// <summary>
		/// Makes a new XmlFile out of an Xml document.
		/// </summary>
		/// <param name="doc">The Xml document to encompass.</param>
		public XmlFile(XmlDocument doc) {
			this.doc = doc;
			// The caller's document is kept, not copied, so its comments are removed from that
			// same object and the caller sees the change.
			removeComments(doc);

			// Create the reader and writer objects
			reader = createDataReader();
			// Every constructor takes the reader and writer from the factory methods, so a
			// subclass that overrides them changes all three paths.
			writer = createDataWriter();
		}

		/// <summary>
		/// Saves the Xml document back to the file it came from.
		/// </summary>
		public void Save() {
			// Only the constructor that loads from disk sets a filename; a blank document or one
			// wrapped from an XmlDocument must be saved with Save(string).
			if(filename == "") throw new SmartException(this, "Cannot save XmlFile without specifying a filename because it was not loaded from a file.");
			Save(filename);
		}

		/// <summary>
		/// Saves the Xml document to a specified filename.
		/// </summary>
		/// <param name="filename">The file to save to.</param>
		public void Save(string filename) {
			// The filename given here is not stored, so a later Save() still goes to the file that
			// was loaded, or throws if none was.
			doc.Save(filename);
		}

		/// <summary>
		/// Reads an object from an Xml node.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <param name="type">The type of object to read.</param>
		/// <returns>The new object of type "type."</returns>
		public object ReadObject(string xpath, Type type) {
			return reader.ReadObject(doc, xpath, type);
		}

		/// <summary>
		/// Writes an object into an Xml node.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <param name="obj">The object to write.</param>
		public void WriteObject(string xpath, object obj) {
			writer.WriteObject(doc, xpath, obj);
		}

		/// <summary>
		/// Reads multiple objects using one xpath expression.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <param name="type">The type of objects to return.</param>
		/// <returns>An array of objects of type "type."</returns>
		public object[] ReadObjects(string xpath, Type type) {
			return reader.ReadObjects(doc, xpath, type);
		}

		/// <summary>
		/// Reads an XmlNode directly, without any conversion at all.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The XmlNode.</returns>
		public XmlNode ReadXmlNode(string xpath) {
			// Each typed read below goes through ReadObject and then casts the result, so a reader
			// that gives back another type or null for a value type throws InvalidCastException or
			// NullReferenceException at the cast.
			return (XmlNode)ReadObject(xpath, typeof(XmlNode));
		}

		/// <summary>
		/// Reads a string from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The string read.</returns>
		public string ReadString(string xpath) {
			return (string)ReadObject(xpath, typeof(string));
		}

		/// <summary>
		/// Reads an int from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The int read.</returns>
		public int ReadInt(string xpath) {
			return (int)ReadObject(xpath, typeof(int));
		}

		/// <summary>
		/// Reads a double from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The double read.</returns>
		public double ReadDouble(string xpath) {
			return (double)ReadObject(xpath, typeof(double));
		}

		/// <summary>
		/// Reads a float from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The float read.</returns>
		public float ReadFloat(string xpath) {
			return (float)ReadObject(xpath, typeof(float));
		}

		/// <summary>
		/// Reads a boolean from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The boolean read.</returns>
		public bool ReadBool(string xpath) {
			return (bool)ReadObject(xpath, typeof(bool));
		}

		/// <summary>
		/// Reads a color from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The color read.</returns>
		public Color ReadColor(string xpath) {
			return (Color)ReadObject(xpath, typeof(Color));
		}

		/// <summary>
		/// Reads a point from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The point read.</returns>
		public Point ReadPoint(string xpath) {
			return (Point)ReadObject(xpath, typeof(Point));
		}

		/// <summary>
		/// Reads a PointF from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The PointF read.</returns>
		public PointF ReadPointF(string xpath) {
			return (PointF)ReadObject(xpath, typeof(PointF));
		}

		/// <summary>
		/// Reads a size from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The size read.</returns>
		public Size ReadSize(string xpath) {
			return (Size)ReadObject(xpath, typeof(Size));
		}

		/// <summary>
		/// Reads a SizeF from Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <returns>The SizeF read.</returns>
		public SizeF ReadSizeF(string xpath) {
			return (SizeF)ReadObject(xpath, typeof(SizeF));
		}

		/// <summary>
		/// Fills the given object with the data from Xml. Each element in Xml gets added as a property
		/// or field in the object. If the Xml file is also a root document, don't use this.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <param name="obj">The object to fill.</param>
		/// <param name="onlyReadable">Whether or not to set only readable elements (recommended is true).</param>
		/// <param name="strict">Whether or not to throw an exception when the type's a mismatch.</param>
		/// <returns>The obj filled with the data from Xml.</returns>
		public object FillObject(string xpath, object obj, bool onlyReadable, bool strict) {
			// The node is looked up first with ReadXmlNode, and the same reader is passed in so
			// nested members use the same conversions.
			return XmlDataReader.FillObject(ReadXmlNode(xpath), obj, onlyReadable, strict, reader);
		}

		/// <summary>
		/// Dumps out all readable properties and fields in an object into Xml.
		/// </summary>
		/// <param name="xpath">The xpath expression to the node.</param>
		/// <param name="obj">The object to grab the data from.</param>
		/// <param name="onlyWritable">Whether or not to get only writable elements (recommended is true).</param>
		public void DumpObject(string xpath, object obj, bool onlyWritable) {
			// FindWritableNode gives the node to write into, and the writer set on this file is
			// passed on so nested members are written the same way.
			XmlDataWriter.DumpObject(XmlDataWriter.FindWritableNode(doc, xpath), obj, onlyWritable, writer);
		}

		/// <summary>
		/// Gets the actual Xml document.
		/// </summary>
		public XmlDocument Document {
			get { return doc; }
		}

		/// <summary>
		/// Gets or sets the Xml reader.
		/// </summary>
		public XmlDataReader Reader {
			get { return reader; }
			// Swapping the reader only affects reads made after this point; the document itself is
			// left as it is.
			set { reader = value; }
		}

		/// <summary>
		/// Gets or sets the Xml writer.
		/// </summary>
		public XmlDataWriter Writer {
			get { return writer; }
			set { writer = value; }
		}

		/// <summary>
		/// Creates the data reader object.
		/// </summary>
		/// <returns>A data reader object.</returns>
		protected virtual XmlDataReader createDataReader() {
			// The shared default is handed back rather than a new instance, so every XmlFile that
			// does not override this uses the same reader.
			return XmlDataReader.DefaultXmlReader;
		}

		/// <summary>
		/// Creates the data writer object.
		/// </summary>
		/// <returns>A data writer object.</returns>
		protected virtual XmlDataWriter createDataWriter() {
			// The shared default is handed back rather than a new instance, so every XmlFile that
			// does not override this uses the same writer.
			return XmlDataWriter.DefaultXmlWriter;
		}

		/// <summary>
		/// Removes all comments in the Xml document.
		/// </summary>
		private void removeComments(XmlNode node) {
			/* Remove the comments of this node */
			while(true) {
				bool deleted = false;
				// Removing a node while a foreach over ChildNodes is still running would upset the
				// enumeration, so only one comment is removed per pass and the loop starts again
				// until a full pass finds none.
				foreach(XmlNode child in node.ChildNodes) {
					if(child is XmlComment) {
						node.RemoveChild(child);
						deleted = true;
						break;
					}
				}
				// A pass that removes nothing means this node has no comment children left, so the
				// loop ends here.
				if(!deleted) break;
			}

			/* Clear out the children a child node */
			foreach(XmlNode child in node.ChildNodes)
				removeComments(child);
		}
	}
}
