/*
 * Turns XML nodes into .NET values through an ordered list of pluggable readers, each pairing a
 * type test with a read function. ReadObject asks the readers in the order they were added and
 * uses the first whose test accepts the requested type. The default set covers XmlNode, string,
 * int, double, float, bool, Color, Point, PointF, Size, SizeF, enums and arrays whose element type
 * has a reader. Composite readers such as Color, Point, enum and array call back into the same
 * XmlDataReader for their child elements. FillObject uses reflection to set an object's public
 * members from child elements named after them.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.Reflection;
using TalteLin.Utilities;

namespace TalteLin.Xml {

  /// <summary>
  /// The instance is passed to every check and read delegate, so nested values are resolved against
  /// the same reader list as the outer value.
  /// </summary>
  public class XmlDataReader {


    /* the default file reader (this way i don't have to recreate it all the time) */
    public static readonly XmlDataReader DefaultXmlReader;
    
    /// <summary>
    /// Runs once, before the type is first used, so DefaultXmlReader already holds every default
    /// reader by the time a caller can reach it.
    /// </summary>
    static XmlDataReader() {
      DefaultXmlReader = new XmlDataReader();
      DefaultXmlReader.AddDefaultObjectReaders();
    }
    

    #region Public Interface ----------------------------------------------------

    /// <summary>
    /// Lookup takes the first match, so a reader added after the defaults only takes effect for
    /// types that no earlier reader accepts.
    /// </summary>
    public void AddObjectReader(XmlObjectReader reader) {
      readers.Add(reader);
    }

    /// <summary>
    /// Uses the same ordered tests as ReadObject, so true means ReadObject will find a reader for
    /// t; parsing may still fail.
    /// </summary>
    public bool HasType(Type t) {
      foreach (XmlObjectReader r in readers) {
        if (r.InvokeCheckTypeMatch(t, this))
          return true;
      }
      return false;
    }

    public object ReadObject(XmlNode node, string xpath, Type type) {
      // The xpath is relative to node; if several nodes match, only the first in document order is
      // read.
      XmlNode n = node.SelectSingleNode(xpath);
      if (n == null)
        throw new XmlReadException(this, "Cannot find node at path \"" + xpath + "\".");
      return ReadObject(n, type);
    }

    public object ReadObject(XmlNode node, Type type) {
      // Readers are tried in insertion order and the first whose check accepts the type reads the
      // node; later matches are never consulted.
      foreach (XmlObjectReader r in readers) {
        if (r.InvokeCheckTypeMatch(type, this))
          return r.InvokeReadFromXml(this, node, type);
      }
      // A missing reader raises SmartException, while a missing node in the xpath overload raises
      // XmlReadException.
      throw new SmartException(this, "Unable to load type \"" + type.Name + "\" because it does not have an XmlObjectReader.");
    }
 
    /* returns an array of objects that match the xpath & the type */
    public object[] ReadObjects(XmlNode node, string xpath, Type type) {
      // Results follow document order; when nothing matches, the result is an empty array rather
      // than null or an exception.
      XmlNodeList n = node.SelectNodes(xpath);
      object[] o = new object[n.Count];
      for (int x = 0; x < n.Count; x++) {
        o[x] = ReadObject(n[x], type);
      }
      return o;
    }

    #endregion

    
    #region Default Object Readers ----------------------------------------------

    /// <summary>
    /// Registration order is lookup order. IsXmlNode compares types exactly, so only a request for
    /// XmlNode itself is served by the first reader, not a request for XmlElement.
    /// </summary>
    public void AddDefaultObjectReaders() {
      /* XmlNode */
      XmlObjectReader r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsXmlNode);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadXmlNode);
      AddObjectReader(r);

      /* string */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsString);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadFormattedString);
      AddObjectReader(r);

      /* int */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsInt);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadInt);
      AddObjectReader(r);

      /* double */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsDouble);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadDouble);
      AddObjectReader(r);

      /* float */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsFloat);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadFloat);
      AddObjectReader(r);

      /* bool */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsBool);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadBool);
      AddObjectReader(r);
      

      /* Color */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsColor);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadColor);
      AddObjectReader(r);

      /* Point */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsPoint);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadPoint);
      AddObjectReader(r);

      /* PointF */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsPointF);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadPointF);
      AddObjectReader(r);

      /* Size */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsSize);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadSize);
      AddObjectReader(r);

      /* SizeF */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsSizeF);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadSizeF);
      AddObjectReader(r);

      /* Enum */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsEnum);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadEnum);
      AddObjectReader(r);

      /* array */
      r = new XmlObjectReader();
      r.CheckTypeMatch += new TypeReaderRetBoolDelegate(IsArray);
      r.ReadFromXml    += new ReaderNodeTypeRetObjectDelegate(ReadArray);
      AddObjectReader(r);
    }


    /* fill the specified object out with the xml data in the node
     * this will fill in the public fields and settable public properties
     * (only readable ones if onlyReadable) with their corresponding xml child-nodes.
     * 
     * this returns the object passed
     */
    public static object FillObject(XmlNode n, object obj, bool onlyReadable, bool strict, XmlDataReader reader) {
      // obj must be non-null, since its runtime type drives which fields and properties are
      // filled.
      Type type = obj.GetType();

      /* loop over all the Fields and see if any xml nodes fit 
       * their respective name and Type 
       */
      FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
      foreach (FieldInfo field in fields) {
        // The reader check comes before the node lookup, so members of unsupported types are never
        // required, even when strict is set.
        if (!reader.HasType(field.FieldType))
          continue; /* skip fields that we don't have ObjectReaders for */
        
        // The child element is found by the member's exact name, for example a field Width is read
        // from a child <Width>.
        XmlNode child_n = n.SelectSingleNode(field.Name);
        // With strict, the first missing node throws, but members already set before it keep their
        // new values, so obj may be left partly filled.
        if (child_n != null) /* found a match */
          field.SetValue(obj, reader.ReadObject(child_n, field.FieldType));
        else if (strict)
          throw new SmartException("There must be an XmlNode in \"" + n.Name + "\" to match the field \"" + field.Name + "\".");
      }
      
      /* loop over all the Properties and see if any xml nodes fit
       * their respective name and Type 
       */
      PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
      foreach (PropertyInfo property in properties) {
        // A property needs a setter and a supported type; the getter is demanded only when
        // onlyReadable is set.
        if (!reader.HasType(property.PropertyType) || !property.CanWrite)
          continue; /* skip properties that we don't have ObjectReaders for or can't be written to */
        else if (onlyReadable && !property.CanRead)
          continue; /* skip write-only properties if we need to be readable */
        
        XmlNode child_n = n.SelectSingleNode(property.Name);
        if (child_n != null) /* found a match */
          property.SetValue(obj, reader.ReadObject(child_n, property.PropertyType), null);
        else if (strict)
          throw new SmartException("There must be an XmlNode in \"" + n.Name + "\" to match the property \"" + property.Name + "\".");
      }

      // The same instance passed in is returned, not a copy.
      return obj;
    }
    
    /* XmlNode */
    public static bool   IsXmlNode   (Type t, XmlDataReader r) { return (t == typeof(XmlNode)); }
    /// <summary>
    /// Returns the node itself, so changes made to the result also change the source document.
    /// </summary>
    public static object ReadXmlNode (XmlDataReader r, XmlNode n, Type t) { return n; }
    
    public static XmlNode ReadXmlNode(XmlDataReader r, XmlNode n) { return (XmlNode)ReadXmlNode(r, n, typeof(XmlNode)); }
    
    /* string */
    public static bool   IsString   (Type t, XmlDataReader r) { return (t == typeof(string)); }
    /// <summary>
    /// Leading and trailing whitespace of the node's whole text content is removed, so indentation
    /// around a value does not reach the parsers.
    /// </summary>
    public static object ReadString (XmlDataReader r, XmlNode n, Type t) { return n.InnerText.Trim(); }
    
    public static string ReadString(XmlDataReader r, XmlNode n) { return (string)ReadString(r, n, typeof(string)); }
    
    /* formatted strings - both are equivalent, I'm not sure if I 
     * need to have two versions of those static methods or not
     */
    
    /* formatted (C-style) strings */
    public static object ReadFormattedString(XmlDataReader r, XmlNode n, Type t) {
      // The string is already trimmed, so quotes are detected only at the very ends of the text.
      string strOut = (string)ReadString(r, n, t);
      // Quoted text is decoded segment by segment: for example "ab" "c\td" becomes ab followed by
      // c, a tab and d, with the whitespace between the segments dropped.
      if (strOut.StartsWith("\"") && strOut.EndsWith("\"")) { /* is quoted */
        System.IO.StringReader strRead = new System.IO.StringReader(strOut);
        
        string formOut = "";
        // Tracks whether the current character lies inside a quoted segment; each unescaped quote
        // toggles it.
        bool inQuotes = false;
        while (strRead.Peek() != -1) {
          char c = (char)strRead.Read();
          if (inQuotes) {
            if (c == '"')
              inQuotes = false;
            else if (c == '\\') {
              // The escape letter is lowercased, so \N decodes the same as \n.
              c = Char.ToLower((char)strRead.Read());
              if (c == '"') formOut += '"';
              else if (c == '\\') formOut += '\\';
              else if (c == 'a') formOut += '\a';
              else if (c == 'b') formOut += '\b';
              else if (c == 'f') formOut += '\f';
              else if (c == 'n') formOut += '\n';
              else if (c == 'r') formOut += '\r';
              else if (c == 't') formOut += '\t';
              else if (c == 'v') formOut += '\v';
              else
                throw new XmlReadException("Escape sequence \"\\" + c + "\" not recognized in string \"" + strOut + "\"");
            } else {
              // A raw line feed inside quotes is rejected, so line breaks must be written as the
              // \n escape.
              if (c == '\n')
                throw new XmlReadException("Carriage return characters are not allowed inside of quoted regions in formatted string \"" + strOut + "\"");
              else
                formOut += c;
            }
          } else {
            // Outside quotes, only whitespace separating quoted segments is allowed; any other
            // character throws.
            if (c == '"')
              inQuotes = true;
            else if (!Char.IsWhiteSpace(c))
              throw new XmlReadException("Only whitespace characters are allowed outside of the quoted regions in formatted string \"" + strOut + "\"");
          }
        }

        return formOut;
      } else { /* not quoted */
        // Unquoted text is returned trimmed, with no escape processing.
        return strOut;
      }
    }
    public static string ReadFormattedString(XmlDataReader r, XmlNode n) { return (string)ReadFormattedString(r, n, typeof(string)); }
    
    /* int */
    public static bool   IsInt           (Type t, XmlDataReader r) { return (t == typeof(int)); }
    /// <summary>
    /// Uses the plain trimmed string rather than the formatted one, so a quoted number fails to
    /// parse; int.Parse follows the current culture.
    /// </summary>
    public static object ReadInt         (XmlDataReader r, XmlNode n, Type t) { return int.Parse(((string)ReadString(r, n, typeof(string)))); }
    
    public static int    ReadInt         (XmlDataReader r, XmlNode n) { return (int)ReadInt(r, n, typeof(int)); }
    
    /* double */
    public static bool   IsDouble        (Type t, XmlDataReader r) { return (t == typeof(double)); }
    /// <summary>
    /// double.Parse follows the current culture, so the decimal separator expected depends on the
    /// machine's settings.
    /// </summary>
    public static object ReadDouble      (XmlDataReader r, XmlNode n, Type t) { return double.Parse(((string)ReadString(r, n, typeof(string)))); }
    
    public static double ReadDouble      (XmlDataReader r, XmlNode n) { return (double)ReadDouble(r, n, typeof(double)); }
    
    /* float */
    public static bool   IsFloat         (Type t, XmlDataReader r) { return (t == typeof(float)); }
    public static object ReadFloat       (XmlDataReader r, XmlNode n, Type t) { return float.Parse(((string)ReadString(r, n, typeof(string)))); }
    
    public static float  ReadFloat       (XmlDataReader r, XmlNode n) { return (float)ReadFloat(r, n, typeof(float)); }
    
    /* bool */
    public static bool   IsBool          (Type t, XmlDataReader r) { return (t == typeof(bool)); }
    /// <summary>
    /// Matching is case-insensitive, so TRUE, Yes and On all read as true.
    /// </summary>
    public static object ReadBool        (XmlDataReader r, XmlNode n, Type t) {
      string strOut = ((string)ReadString(r, n, typeof(string))).ToLower();
      
      if (strOut == "true"  || strOut == "yes" || strOut == "on"  || strOut == "1") return true;
      else if (strOut == "false" || strOut == "no"  || strOut == "off" || strOut == "0") return false;
      else throw new XmlReadException("Cannot convert the node \"" + n.Name + "\" to a bool because it is not in the correct format.");
    }
    
    public static bool   ReadBool        (XmlDataReader r, XmlNode n) { return (bool)ReadBool(r, n, typeof(bool)); }
    
    /* Color */
    public static bool   IsColor      (Type t, XmlDataReader r) { return (t == typeof(Color)); }
    /// <summary>
    /// Color.FromName gives a color whose ARGB value is zero for names it does not know, which is
    /// how a name miss is detected here.
    /// </summary>
    public static object ReadColor    (XmlDataReader r, XmlNode n, Type t) { 
      /* try to parse the color as a "named" color */
      Color C = Color.FromName((string)ReadString(r, n, typeof(string)));
      if (C.ToArgb() != 0) return C;

      /* if the name is ransparent we can't tell from this method but since
       * it is all 0's for the other types it is ok to just take the Argb
       * as the return in this case.
       */
      if (n.ChildNodes.Count == 1) { /* specified as --color(#AARRGGBB)-- */
        // A single child, such as a text node, is read as one int and passed to Color.FromArgb as
        // the packed value.
        int argb_val = (int)r.ReadObject(n, typeof(int));
        return Color.FromArgb(argb_val);
      } else if (n.ChildNodes.Count == 3 || n.ChildNodes.Count == 4) { /* specified as --color(RRGGBBAA)-- */
        // With four children the alpha comes from child A; with three it defaults to 255, fully
        // opaque; R, G and B are always read from the children of those names.
        int alpha = (n.ChildNodes.Count == 4) ? (int)r.ReadObject(n, "A", typeof(int)) : 255;
        int red = (int)r.ReadObject(n, "R", typeof(int));
        int green = (int)r.ReadObject(n, "G", typeof(int));
        int blue = (int)r.ReadObject(n, "B", typeof(int));
        return Color.FromArgb(alpha, red, green, blue);
      } else throw new XmlReadException("Unable to parse the color.");
    }
    
    public static Color ReadColor     (XmlDataReader r, XmlNode n) { return (Color)ReadColor(r, n, typeof(Color)); }
    
    /* Point */
    public static bool   IsPoint       (Type t, XmlDataReader r) { return (t == typeof(Point)); }
    public static object ReadPoint     (XmlDataReader r, XmlNode n, Type t) {
      // Child X and Y elements are required; if either is missing, ReadObject throws
      // XmlReadException.
      return new Point((int)r.ReadObject(n, "X", typeof(int)),
                       (int)r.ReadObject(n, "Y", typeof(int)));
    }
    
    public static Point  ReadPoint     (XmlDataReader r, XmlNode n) { return (Point)ReadPoint(r, n, typeof(Point)); }
    
    /* PointF */
    public static bool   IsPointF      (Type t, XmlDataReader r) { return (t == typeof(PointF)); }
    public static object ReadPointF    (XmlDataReader r, XmlNode n, Type t) {
      return new PointF((float)r.ReadObject(n, "X", typeof(float)), 
                        (float)r.ReadObject(n, "Y", typeof(float)));
    }
    
    public static PointF ReadPointF    (XmlDataReader r, XmlNode n) { return (PointF)ReadPointF(r, n, typeof(PointF)); }
    
    /* Size */
    public static bool   IsSize        (Type t, XmlDataReader r) { return (t == typeof(Size)); }
    public static object ReadSize      (XmlDataReader r, XmlNode n, Type t) {
      return new Size((int)r.ReadObject(n, "Width", typeof(int)), 
                      (int)r.ReadObject(n, "Height", typeof(int)));
    }
    
    public static Size   ReadSize      (XmlDataReader r, XmlNode n) { return (Size)ReadSize(r, n, typeof(Size)); }
    
    /* SizeF */
    public static bool   IsSizeF       (Type t, XmlDataReader r) { return (t == typeof(SizeF)); }
    public static object ReadSizeF     (XmlDataReader r, XmlNode n, Type t) {
      return new SizeF((float)r.ReadObject(n, "Width", typeof(float)), 
                       (float)r.ReadObject(n, "Height", typeof(float)));
    }
    
    public static SizeF  ReadSizeF     (XmlDataReader r, XmlNode n) { return (SizeF)ReadSizeF(r, n, typeof(SizeF)); }
    
    /* Enum */
    public static bool   IsEnum        (Type t, XmlDataReader r) { return t.IsSubclassOf(typeof(Enum)); }
    /// <summary>
    /// Flags enums are read as a string array of member names that are combined with bitwise OR;
    /// other enums are read from one name.
    /// </summary>
    public static object ReadEnum      (XmlDataReader r, XmlNode n, Type t) {
      if (t.GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0) { /* if is Flags attribute */
        int val = 0;
        // Goes through the array reader, so each child node of n supplies one name, for example
        // two children Read and Write give Read|Write.
        string[] names = (string[])r.ReadObject(n, typeof(string[]));
        foreach (string name in names)
          val |= (int)Enum.Parse(t, name);
        // Parsing the numeric string turns the combined int back into a value of the enum type t.
        return Enum.Parse(t, val.ToString());
      } else {
        return Enum.Parse(t, (string)ReadString(r, n, typeof(string)));
      }
    }
    
    /* Array */
    public static bool   IsArray       (Type t, XmlDataReader r) { return (t.IsSubclassOf(typeof(Array)) && r.HasType(t.GetElementType())); }
    /// <summary>
    /// The node's child nodes map to the array's first dimension, their children to the second, and
    /// so on; each leaf node holds one element.
    /// </summary>
    public static object ReadArray     (XmlDataReader r, XmlNode n, Type t) {
      if (!t.IsSubclassOf(typeof(Array)))
        throw new SmartException("The passed type must derive from System.Array.");

      /* load the sizes */
      int rank = t.GetArrayRank();
      // -1 marks a rank no node has reached yet, so the first node seen at a rank sets its length
      // and later ones are checked against it.
      int[] sizes = new int[rank];
      for (int i = 0; i < rank; i++) sizes[i] = -1;
      // For an int[,] whose node has two children with three children each, sizes ends up as {2,
      // 3}.
      getArrayRankSizes(n, 0, rank, sizes);
      /* a rank that no node reached, below an empty one, has no elements */
      for (int i = 0; i < rank; i++) if (sizes[i] == -1) sizes[i] = 0;
      
      int[] lowerBounds = new int[rank];
      // Every dimension starts at index zero.
      for (int i = 0; i < rank; i++) lowerBounds[i] = 0;
      
      /* create the actual instance */
      Array a = Array.CreateInstance(t.GetElementType(), sizes, lowerBounds);

      /* fill the array with it's values */
      fillArrayRanks(a, t.GetElementType(), r, n, new ArrayList(), rank);
      
      return a;
    }
    
    /* find the sizes of each rank recursivly */
    private static void getArrayRankSizes(XmlNode curNode, int curRank, int numRanks, int[] curSizes) {
      // Every node at the same depth must have the same number of children; for example rows of 3
      // and 2 children throw here.
      if (curSizes[curRank] != -1 && curNode.ChildNodes.Count != curSizes[curRank])
        throw new XmlReadException("All the sizes of array rank " + curRank + 
                                   " must be the same for node \"" + curNode.LocalName + "\"");

      curSizes[curRank] = curNode.ChildNodes.Count;

      // Recursion stops at the last rank, so leaf children, such as their text nodes, are not
      // counted as another dimension.
      if (curRank < (numRanks - 1)) { /* if this is not the last rank */
        foreach (XmlNode n in curNode.ChildNodes) getArrayRankSizes(n, curRank+1, numRanks, curSizes);
      }
    }
    
    /* fill up the array */
    private static void fillArrayRanks(Array a, Type elementType, XmlDataReader reader, XmlNode curNode, ArrayList /* int */ curIndices, int numRanks) {
      // Once one index per rank has been collected, curNode is a leaf and is read as a single
      // element of elementType.
      if (curIndices.Count == numRanks) {
        int[] curIndicesArr = (int[])curIndices.ToArray(typeof(int));
        a.SetValue(reader.ReadObject(curNode, elementType), curIndicesArr);
      } else {
        for (int i = 0; i < curNode.ChildNodes.Count; i++) {
          // Each child gets its own copy of the index list, so sibling branches do not see each
          // other's indices.
          ArrayList curIndicesClone = (ArrayList)curIndices.Clone();
          curIndicesClone.Add(i);
          fillArrayRanks(a, elementType, reader, curNode.ChildNodes[i], curIndicesClone, numRanks);
        }
      }
    }

    #endregion

    #region Private Instance Data -----------------------------------------------

    /* holds the list of XmlObjectReader's for the specified types */
    private ArrayList readers = new ArrayList();

    #endregion

  }
}
