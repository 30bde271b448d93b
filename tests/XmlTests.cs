/*
 * Tests XmlFile: typed values are written under slash paths, saved to a temp file, loaded again
 * and read back. Other tests cover ReadObjects over repeated nodes and DumpObject and FillObject
 * on an object's public fields and properties. The rest check that bad input is refused and that a
 * reader and writer for a new type can be added. Shade, Access and Settings are fixtures.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using TalteLin.Xml;
using Xunit;

namespace TalteLin.Xml.Tests
{
    public enum Shade { Light, Dark }

    /// <summary>
    /// A Flags enum checks that a combined value such as Read | Delete, which is 5, survives.
    /// </summary>
    [Flags]
    public enum Access { None = 0, Read = 1, Write = 2, Delete = 4 }

    /// <summary>
    /// The fixture mixes public fields, a raw XmlNode and properties backed by private fields.
    /// Title is left null to see what a null string reads back as.
    /// </summary>
    public class Settings
    {
        public string Name;
        public int Count;
        public Point Spot;
        public XmlNode Note;
        private double scale;
        private string title;

        public double Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }
    }

    public class XmlTests
    {
        [Fact]
        public void TypedValuesSurviveSaveAndLoad()
        {
            // The text has leading and trailing spaces, quotes, a tab, a newline and a backslash,
            // and all of them must come back exactly.
            string text = "  say \"hi\"\tthen\nstop \\ ";
            int[,] grid = new int[,] { { 1, 2, 3 }, { 4, 5, 6 } };
            // Alpha 128 checks that transparency is kept. The color is compared through ToArgb,
            // since Color equality also looks at whether a color is named.
            Color unnamed = Color.FromArgb(128, 1, 2, 3);
            XmlFile file = new XmlFile();
            file.WriteObject("Values/Text", text);
            file.WriteObject("Values/Int", -42);
            file.WriteObject("Values/Double", 2.5);
            file.WriteObject("Values/Float", 1.25f);
            file.WriteObject("Values/Bool", true);
            file.WriteObject("Values/Named", Color.Red);
            file.WriteObject("Values/Unnamed", unnamed);
            file.WriteObject("Values/Point", new Point(3, -4));
            file.WriteObject("Values/PointF", new PointF(0.5f, 1.5f));
            file.WriteObject("Values/Size", new Size(7, 8));
            file.WriteObject("Values/SizeF", new SizeF(2.5f, 3.5f));
            file.WriteObject("Values/Shade", Shade.Dark);
            file.WriteObject("Values/Access", Access.Read | Access.Delete);
            file.WriteObject("Values/Grid", grid);
            file.WriteObject("Values/Names", new string[] { "a", null, "c" });
            // GetTempFileName creates an empty file, and Save writes over it.
            string path = Path.GetTempFileName();
            file.Save(path);

            XmlFile loaded = new XmlFile(path);
            Assert.Equal(text, loaded.ReadString("Values/Text"));
            Assert.Equal(-42, loaded.ReadInt("Values/Int"));
            Assert.Equal(2.5, loaded.ReadDouble("Values/Double"));
            Assert.Equal(1.25f, loaded.ReadFloat("Values/Float"));
            Assert.True(loaded.ReadBool("Values/Bool"));
            Assert.Equal(Color.Red, loaded.ReadColor("Values/Named"));
            Assert.Equal(unnamed.ToArgb(), loaded.ReadColor("Values/Unnamed").ToArgb());
            Assert.Equal(new Point(3, -4), loaded.ReadPoint("Values/Point"));
            Assert.Equal(new PointF(0.5f, 1.5f), loaded.ReadPointF("Values/PointF"));
            Assert.Equal(new Size(7, 8), loaded.ReadSize("Values/Size"));
            Assert.Equal(new SizeF(2.5f, 3.5f), loaded.ReadSizeF("Values/SizeF"));
            Assert.Equal(Shade.Dark, loaded.ReadObject("Values/Shade", typeof(Shade)));
            Assert.Equal(Access.Read | Access.Delete, loaded.ReadObject("Values/Access", typeof(Access)));
            Assert.Equal(grid, loaded.ReadObject("Values/Grid", typeof(int[,])));
            // The null element reads back as an empty string, like the unset Title below.
            Assert.Equal(new string[] { "a", "", "c" }, loaded.ReadObject("Values/Names", typeof(string[])));
            File.Delete(path);
        }

        [Fact]
        public void ReadObjectsReadsEveryMatchingNode()
        {
            XmlDocument doc = new XmlDocument();
            // The comment node and Other are skipped, so only the Item values come back, in order
            // and as boxed ints.
            doc.LoadXml("<List><!-- dropped --><Item>1</Item><Item>2</Item><Other>9</Other><Item>3</Item></List>");
            Assert.Equal(new object[] { 1, 2, 3 }, new XmlFile(doc).ReadObjects("List/Item", typeof(int)));
        }

        [Fact]
        public void ObjectsDumpAndFillThroughAFile()
        {
            Settings settings = new Settings();
            settings.Name = "Ann";
            settings.Count = 3;
            settings.Spot = new Point(1, 2);
            settings.Scale = 0.5;
            XmlDocument other = new XmlDocument();
            other.LoadXml("<Tip>hi</Tip>");
            settings.Note = other.DocumentElement;
            XmlFile file = new XmlFile();
            file.DumpObject("Settings", settings, true);
            string path = Path.GetTempFileName();
            file.Save(path);

            XmlFile loaded = new XmlFile(path);
            Settings read = (Settings)loaded.FillObject("Settings", new Settings(), true, true);
            Assert.Equal("Ann", read.Name);
            Assert.Equal(3, read.Count);
            Assert.Equal(new Point(1, 2), read.Spot);
            Assert.Equal(0.5, read.Scale);
            // The node read back wraps the stored element, so its InnerXml is the whole <Tip>
            // element.
            Assert.Equal("<Tip>hi</Tip>", read.Note.InnerXml);
            Assert.Equal("", read.Title);

            // Strict asks for every member; otherwise a missing one keeps its value.
            XmlNode node = loaded.ReadXmlNode("Settings");
            // The node belongs to loaded's document, so removing Count changes what the following
            // FillObject calls read.
            node.RemoveChild(node.SelectSingleNode("Count"));
            Assert.Throws<SmartException>(() => loaded.FillObject("Settings", new Settings(), true, true));
            // When not strict, the missing Count keeps the 0 of the new object.
            Assert.Equal(0, ((Settings)loaded.FillObject("Settings", new Settings(), true, false)).Count);
            // Scale is a property, so strict mode checks properties as well as fields.
            node.RemoveChild(node.SelectSingleNode("Scale"));
            Assert.Throws<SmartException>(() => loaded.FillObject("Settings", new Settings(), true, true));
            File.Delete(path);
        }

        [Fact]
        public void BadInputIsRefused()
        {
            // A missing file fails in the constructor, before anything is read.
            Assert.Throws<XmlReadException>(() => new XmlFile(Path.Combine(Path.GetTempPath(), "no such file.xml")));

            XmlDocument doc = new XmlDocument();
            // In the XML, Escape holds "a\qb" with its quotes, and \q is not an escape the string
            // reader accepts. Guid has no reader at all, and an XmlFile built from a document has
            // no path for a plain Save.
            doc.LoadXml("<V><Int>1</Int><Escape>\"a\\qb\"</Escape><Bool>maybe</Bool></V>");
            XmlFile file = new XmlFile(doc);
            Assert.Throws<XmlReadException>(() => file.ReadInt("V/Missing"));
            Assert.Throws<SmartException>(() => file.ReadObject("V/Int", typeof(Guid)));
            Assert.Throws<XmlReadException>(() => file.ReadString("V/Escape"));
            Assert.Throws<XmlReadException>(() => file.ReadBool("V/Bool"));
            Assert.Throws<SmartException>(() => file.Save());
        }

        [Fact]
        public void AddedReaderAndWriterHandleANewType()
        {
            XmlDataWriter writer = new XmlDataWriter();
            writer.AddDefaultObjectWriters();
            // The TimeSpan writer stores whole seconds as an int, so 90 seconds is written as "90"
            // and any fraction of a second is dropped.
            XmlObjectWriter w = new XmlObjectWriter();
            w.CheckTypeMatch += delegate(Type t, XmlDataWriter dw) { return t == typeof(TimeSpan); };
            w.WriteToXml += delegate(XmlDataWriter dw, XmlNode n, object o) { dw.WriteObject(n, (int)((TimeSpan)o).TotalSeconds); };
            writer.AddObjectWriter(w);

            XmlDataReader reader = new XmlDataReader();
            reader.AddDefaultObjectReaders();
            XmlObjectReader r = new XmlObjectReader();
            r.CheckTypeMatch += delegate(Type t, XmlDataReader dr) { return t == typeof(TimeSpan); };
            r.ReadFromXml += delegate(XmlDataReader dr, XmlNode n, Type t) { return TimeSpan.FromSeconds((int)dr.ReadObject(n, typeof(int))); };
            reader.AddObjectReader(r);

            XmlFile file = new XmlFile();
            file.Writer = writer;
            file.Reader = reader;
            file.WriteObject("Times/Lap", TimeSpan.FromSeconds(90));
            Assert.Equal("90", file.Document.SelectSingleNode("Times/Lap").InnerText);
            Assert.Equal(TimeSpan.FromSeconds(90), file.ReadObject("Times/Lap", typeof(TimeSpan)));
            // A new XmlFile over the same document has only the default readers, so TimeSpan is
            // unknown to it.
            Assert.Throws<SmartException>(() => new XmlFile(file.Document).ReadObject("Times/Lap", typeof(TimeSpan)));
        }
    }
}
