/*
 * Copies every instance field from one object into another of the exact same runtime type and
 * returns the destination. A field whose type implements ICloneable gets a Clone of the source
 * value. Fields that are ignored or null are assigned the source reference as is.
 */
using System;
using System.Reflection;

namespace TalteLin.Utilities
{
    public class Cloner
    {

        private Cloner() { }


        /// <summary>
        /// Source and dest must be non-null, because GetType is called on both, while any ignore
        /// array may be null.
        /// </summary>
        public static object CopyObject(object source, object dest, Type[] ignoreTypes, string[] ignoreFields, object[] ignoreValues)
        {
            Type tSource, tDest;

            tSource = source.GetType();
            tDest = dest.GetType();

            // An exact type match is required, so a subclass instance passed as dest is rejected.
            if (tSource != tDest)
                throw new SmartException("Cannot copy objects because they are not of the same type.");

            FieldInfo[] fieldInfo = tSource.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            foreach (FieldInfo fi in fieldInfo)
            {
                // Ignored fields are still copied, just by reference; for example, a string[]
                // field named in ignoreFields ends up sharing the same array.
                if ((typeof(ICloneable).IsAssignableFrom(fi.FieldType))
                    && !isIgnored(fi, source, ignoreTypes, ignoreFields, ignoreValues)
                    && fi.GetValue(source) != null)
                    fi.SetValue(dest, typeof(ICloneable).GetMethod("Clone").Invoke(fi.GetValue(source), null));
                else
                    fi.SetValue(dest, fi.GetValue(source));
            }

            return dest;
        }


        /// <summary>
        /// Matches the exact field type, the case-sensitive name, or reference equality of the
        /// value, so boxed value-type fields never match ignoreValues.
        /// </summary>
        private static bool isIgnored(FieldInfo fi,
                                      object obj,
                                      Type[] ignoreTypes,
                                      string[] ignoreFields,
                                      object[] ignoreValues)
        {
            if (ignoreTypes != null)
                foreach (Type t in ignoreTypes)
                    if (t == fi.FieldType)
                        return true;

            if (ignoreFields != null)
                foreach (string s in ignoreFields)
                    if (s == fi.Name)
                        return true;

            if (ignoreValues != null)
                foreach (object o in ignoreValues)
                    if (o == fi.GetValue(obj))
                        return true;

            return false;
        }

    }
}
