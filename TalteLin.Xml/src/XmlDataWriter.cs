using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.Reflection;
using TalteLin.Utilities;

namespace TalteLin.Xml {

  /// <summary>
  /// Mirror of XmlDataReader: the first registered XmlObjectWriter whose check accepts the value's
  /// runtime type writes it.
  /// </summary>
  public class XmlDataWriter {


    /* the default file writer (this way i don't have to recreate it all the time) */
    public static readonly XmlDataWriter DefaultXmlWriter;
    
    static XmlDataWriter() {
      DefaultXmlWriter = new XmlDataWriter();
      DefaultXmlWriter.AddDefaultObjectWriters();
    }
    

    #region Public Interface ----------------------------------------------------

    /// <summary>
    /// Appended after any defaults, so a new writer cannot take over a type a default already
    /// accepts.
    /// </summary>
    public void AddObjectWriter(XmlObjectWriter writer) {
      writers.Add(writer);
    }

    public bool HasType(Type t) {
      foreach (XmlObjectWriter w in writers) {
        if (w.InvokeCheckTypeMatch(t, this))
          return true;
      }
      return false;
    }

    public void WriteObject(XmlNode node, string xpath, object obj) {
      XmlNode n = FindWritableNode(node, xpath);
      WriteObject(n, obj);
    }

    /// <summary>
    /// Dispatch uses obj.GetType(); a null obj is written as empty text, as DumpObject does for a
    /// null field.
    /// </summary>
    public void WriteObject(XmlNode node, object obj) {
      if (obj == null) {
        WriteString(this, node, "");
        return;
      }
      foreach (XmlObjectWriter w in writers) {
        if (w.InvokeCheckTypeMatch(obj.GetType(), this)) {
          w.InvokeWriteToXml(this, node, obj);
          return;
        }
      }
      throw new SmartException(this, "Unable to write type \"" + obj.GetType().Name + "\" because it does not have an XmlObjectWriter.");
    }
 
    #endregion

    
    #region Default Object Writers ----------------------------------------------

    public void AddDefaultObjectWriters() {
      /* XmlNode */
      XmlObjectWriter w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsXmlNode);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteXmlNode);
      AddObjectWriter(w);

      /* string */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsString);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteFormattedString);
      AddObjectWriter(w);

      /* int */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsInt);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteInt);
      AddObjectWriter(w);

      /* double */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsDouble);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteDouble);
      AddObjectWriter(w);

      /* float */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsFloat);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteFloat);
      AddObjectWriter(w);


      /* bool */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsBool);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteBool);
      AddObjectWriter(w);

      /* Color */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsColor);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteColor);
      AddObjectWriter(w);

      /* Point */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsPoint);
      w.WriteToXml     += new WriterNodeObjectDelegate(WritePoint);
      AddObjectWriter(w);

      /* PointF */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsPointF);
      w.WriteToXml     += new WriterNodeObjectDelegate(WritePointF);
      AddObjectWriter(w);

      /* Size */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsSize);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteSize);
      AddObjectWriter(w);

      /* SizeF */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsSizeF);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteSizeF);
      AddObjectWriter(w);

      /* Enum */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsEnum);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteEnum);
      AddObjectWriter(w);
      
      /* array */
      w = new XmlObjectWriter();
      w.CheckTypeMatch += new TypeWriterRetBoolDelegate(IsArray);
      w.WriteToXml     += new WriterNodeObjectDelegate(WriteArray);
      AddObjectWriter(w);
    }

    /* finds or creates the node specified by the xpath as children of 
     * this node, and returns it
     */
    public static XmlNode FindWritableNode(XmlNode n, string xpath) {
      // Each missing step of a slash-separated path is created as a plain element, so only simple
      // element-name steps work for creation.
      if (xpath == "")
        return n; /* the XmlNode being written to is now n */
      else {
        XmlNode child_node = n.SelectSingleNode(xpath);
        
        if (child_node != null)
          return child_node; /* there was an XmlNode that matches the xpath exactly */
        else {
          /* make up an xpath to the first part of this xpath */
          string firstnode = getFirstXPathNode(xpath);
          string afterxpath = getXPathAfterFirstNode(xpath);
          
          XmlNode firstnode_n = n.SelectSingleNode(firstnode);
          if (firstnode_n != null)
            return FindWritableNode(firstnode_n, afterxpath);
          else {
            /* make up an element first */
            XmlNode new_n;

            // A document owns itself and has a null OwnerDocument, hence the separate branch.
            if (n is XmlDocument) /* the node is the document, use that .CreateElement to create one */
              new_n = ((XmlDocument)n).CreateElement(firstnode);
            else /* a non-document node, use the one that it's document will give us to create one */
              new_n = n.OwnerDocument.CreateElement(firstnode);
         
            n.AppendChild(new_n);
            return FindWritableNode(new_n, afterxpath);
          }
        }
      }        
    }

    /* write out all the public fields and, if !onlyWritable, all the 
     * public properties (write-only or not)
     */
    public static void DumpObject(XmlNode n, object obj, bool onlyWritable, XmlDataWriter writer) {
      // Existing children are wiped first, so anything in the node that is not a current field or
      // property is lost.
      Type  type   = obj.GetType();
      
      /* remove any of it's old children */
      n.RemoveAll();

      /* loop over all the Fields and create new child xml nodes for them */
      FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
      
      /* sort the field info object array by name */
      Array.Sort(fields, new FieldInfoSorter());

      // Fields are written in name order from FieldInfoSorter, which keeps the output
      // order stable between runs.
      foreach (FieldInfo field in fields) {
        if (!writer.HasType(field.FieldType))
          continue; /* skip fields that we don't have ObjectWriters for */

        XmlNode child_n = FindWritableNode(n, field.Name);
        // A null field is written as empty text so its element still exists and a strict
        // FillObject finds it; reading it back gives an empty string or a parse error for other
        // types.
        if (field.GetValue(obj) != null)
          writer.WriteObject(child_n, field.GetValue(obj));
        else /* fill it in with an empty string */
          WriteString(writer, child_n, "");
      }
      
      /* loop over all the Properties and create new xml nodes for them */
      PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

      /* sort the property info object array by name */
      Array.Sort(properties, new PropertyInfoSorter());

      foreach (PropertyInfo prop in properties) {
        // A null property value is written as empty text by WriteObject.
        if (!writer.HasType(prop.PropertyType) || !prop.CanRead)
          continue; /* skip properties that we don't have ObjectWriters for or can't get the value from */
        else if (onlyWritable && !prop.CanWrite)
          continue; /* skip nodes that we can't write to and were told to */

        XmlNode child_n = FindWritableNode(n, prop.Name);
        writer.WriteObject(child_n, prop.GetValue(obj, null));
      }
    }

    /* default writers */
    
    /* XmlNode */
    public static bool   IsXmlNode   (Type t, XmlDataWriter w) { return typeof(XmlNode).IsAssignableFrom(t); }
    /// <summary>
    /// The node's old children are removed and a copy of o, imported into n's document, is placed
    /// under it.
    /// </summary>
    public static void   WriteXmlNode (XmlDataWriter w, XmlNode n, object o) {
      n.RemoveAll();
      n.AppendChild(n.OwnerDocument.ImportNode((XmlNode)o, true));
    }
    
    /* string */
    public static bool   IsString    (Type t, XmlDataWriter w) { return (t == typeof(string)); }
    /// <summary>
    /// Trimming here is why plain strings lose edge whitespace; formatted strings keep it inside
    /// the quotes.
    /// </summary>
    public static void   WriteString  (XmlDataWriter w, XmlNode n, object o) { n.InnerText = ((string)o).Trim(); }
    
    /* formatted (C-style) strings */
    public static void WriteFormattedString(XmlDataWriter w, XmlNode n, object o) {
      // Always quotes the result, for example a\tb becomes "a\\tb", so ReadFormattedString decodes
      // it back and edge spaces survive the trim.
      string strToFormat = (string)o;
      /* perform conversions on the string */
      string formOut = "";
        
      /* enclose the string in quotes */
      formOut += '"';
        
      foreach (char c in strToFormat) {
        if (c == '"') formOut += "\\\"";
        else if (c == '\\') formOut += "\\\\";
        else if (c == '\a') formOut += "\\a";
        else if (c == '\b') formOut += "\\b";
        else if (c == '\f') formOut += "\\f";
        else if (c == '\n') formOut += "\\n";
        else if (c == '\r') formOut += "\\r";
        else if (c == '\t') formOut += "\\t";
        else if (c == '\v') formOut += "\\v";
        else formOut += c;
      }
        
      /* end the quote */
      formOut += '"';

      WriteString(w, n, formOut);
    }
    
    /* int */
    public static bool   IsInt        (Type t, XmlDataWriter w) { return (t == typeof(int)); }
    /// <summary>
    /// Written with the current culture's ToString, matching the culture-dependent Parse used on
    /// reading.
    /// </summary>
    public static void   WriteInt      (XmlDataWriter w, XmlNode n, object o) { n.InnerXml = ((int)o).ToString(); }
    
    /* double */
    public static bool   IsDouble     (Type t, XmlDataWriter w) { return (t == typeof(double)); }
    public static void   WriteDouble   (XmlDataWriter w, XmlNode n, object o) { n.InnerXml = ((double)o).ToString(); }

    /* float */
    public static bool   IsFloat      (Type t, XmlDataWriter w) { return (t == typeof(float)); }
    public static void   WriteFloat    (XmlDataWriter w, XmlNode n, object o) { n.InnerXml = ((float)o).ToString(); }
    
    /* bool */
    public static bool   IsBool       (Type t, XmlDataWriter w) { return (t == typeof(bool)); }
    /// <summary>
    /// bool.ToString gives True or False, which ReadBool accepts because it lowers the text.
    /// </summary>
    public static void   WriteBool     (XmlDataWriter w, XmlNode n, object o) { n.InnerXml = ((bool)o).ToString(); }
    
    /* Color */
    public static bool   IsColor      (Type t, XmlDataWriter w) { return (t == typeof(Color)); }
    public static void   WriteColor    (XmlDataWriter w, XmlNode n, object o) {
      Color c = (Color)o;
      n.RemoveAll();

      // Named colours are stored by name; others as A, R, G, B children that the four-child branch
      // of ReadColor reads back.
      if (c.IsNamedColor)
        n.InnerXml = c.Name;
      else {
        w.WriteObject(n, "A", (int)c.A);
        w.WriteObject(n, "R", (int)c.R);
        w.WriteObject(n, "G", (int)c.G);
        w.WriteObject(n, "B", (int)c.B);
      }
    }
    
    /* Point */
    public static bool   IsPoint     (Type t, XmlDataWriter w) { return (t == typeof(Point)); }
    public static void   WritePoint    (XmlDataWriter w, XmlNode n, object o) {
      Point p = (Point)o;
      n.RemoveAll();
      w.WriteObject(n, "X", p.X);
      w.WriteObject(n, "Y", p.Y);
    }
    
    /* PointF */
    public static bool   IsPointF    (Type t, XmlDataWriter w) { return (t == typeof(PointF)); }
    public static void   WritePointF   (XmlDataWriter w, XmlNode n, object o) {
      PointF p = (PointF)o;
      n.RemoveAll();
      w.WriteObject(n, "X", p.X);
      w.WriteObject(n, "Y", p.Y);
    }
    
    /* Size */
    public static bool   IsSize      (Type t, XmlDataWriter w) { return (t == typeof(Size)); }
    public static void   WriteSize     (XmlDataWriter w, XmlNode n, object o) {
      Size s = (Size)o;
      n.RemoveAll();
      w.WriteObject(n, "Width",  s.Width);
      w.WriteObject(n, "Height", s.Height);
    }
    
    /* SizeF */
    public static bool   IsSizeF     (Type t, XmlDataWriter w) { return (t == typeof(SizeF)); }
    public static void   WriteSizeF    (XmlDataWriter w, XmlNode n, object o) {
      SizeF s = (SizeF)o;
      n.RemoveAll();
      w.WriteObject(n, "Width",  s.Width);
      w.WriteObject(n, "Height", s.Height);
    }
    
    /* Enum */
    public static bool   IsEnum          (Type t, XmlDataWriter w) { return t.IsSubclassOf(typeof(Enum)); }
    public static void   WriteEnum       (XmlDataWriter w, XmlNode n, object o) {
      Enum e = (Enum)o;
      /* check if it has the Flags attribute */
      if (e.GetType().GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0) { /* yes */
        /* work out what names we need */
        ArrayList names = new ArrayList();
        // Every declared value contained in the flags is listed, so a zero-valued member is always
        // included and combined members appear alongside their parts.
        foreach (int val in Enum.GetValues(e.GetType())) {
          if (((int)(object)e & val) == val)
            names.Add(Enum.GetName(e.GetType(), val));
        }
        
        string[] namesArr = (string[])names.ToArray(typeof(string));
        w.WriteObject(n, namesArr);
      } else { /* no */
        n.InnerXml = e.ToString();
      }
    }
    
    /* Array */
    public static bool   IsArray      (Type t, XmlDataWriter w) { 
      return (t.IsSubclassOf(typeof(Array)) && w.HasType(t.GetElementType())); 
    }
    public static void   WriteArray   (XmlDataWriter w, XmlNode n, object o) {
      if (!o.GetType().IsSubclassOf(typeof(Array)))
        throw new SmartException("The passed type must derive from System.Array.");

      Array a = (Array)o;

      /* dump the array recursivly */
      dumpArray(n, a, o.GetType().GetElementType(), w, new ArrayList(), a.Rank);
    }

    private static void dumpArray(XmlNode curNode, Array a, Type elementType, XmlDataWriter writer, ArrayList /* int */ curIndices, int numRanks) {
      if (curIndices.Count == numRanks) {
        /* write the element for these indices */
        int[] indices = new int[curIndices.Count];
        for (int i = 0; i < curIndices.Count; i++) indices[i] = (int)curIndices[i];
        writer.WriteObject(curNode, a.GetValue(indices));
      } else {
        /* recursive case (not at the final rank)... we need to add more dimensions to the array */
        curNode.RemoveAll();
        for (int i = 0; i < a.GetLength(curIndices.Count); i++) {
          /* element names cannot start with a digit, hence the 'i' prefix */
          XmlNode child_n = curNode.OwnerDocument.CreateElement("i" + i);
          curNode.AppendChild(child_n);

          ArrayList cur_cloned_arr = (ArrayList)curIndices.Clone();
          cur_cloned_arr.Add(i);
          dumpArray(child_n, a, elementType, writer, cur_cloned_arr, numRanks);
        }
      }
    }

    #endregion

    #region Private Static Methods ----------------------------------------------

    /// <summary>
    /// Returns the text up to the first slash, or the whole path if there is none.
    /// </summary>
    private static string getFirstXPathNode(string xpath) {
      string firstnodeout = "";

      foreach (char c in xpath) {
        if (c == '/')
          return firstnodeout;
        firstnodeout += c;
      }
      
      return firstnodeout;
    }

    /// <summary>
    /// Returns what follows the first slash, or an empty string when there is no slash, which ends
    /// the recursion in FindWritableNode.
    /// </summary>
    private static string getXPathAfterFirstNode(string xpath) {
      string afterxpathout = "";
      bool firstslashpassed = false;

      foreach (char c in xpath) {
        if (firstslashpassed) afterxpathout += c;
        else if (c == '/') firstslashpassed = true;
      }

      return afterxpathout;
    }

    #endregion

    #region Private Instance Data -----------------------------------------------

    /* holds the list of XmlObjectWriter's for the specified types */
    private ArrayList writers = new ArrayList();

    #endregion


  }

}
