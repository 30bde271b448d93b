/*
 * Carries an exception message together with an optional target object and renders both as a
 * readable report. ToString writes a message section and a stack trace section, then adds a
 * details section only when a target was given. The details come from getDetails, which uses
 * reflection to list each instance field and readable property of the target with its current
 * value. A value that throws while being read is reported inline instead of failing the report.
 */
using System;
using System.Reflection;

namespace TalteLin
{
    public class SmartException : Exception
    {
        /// <summary>
        /// Stays null unless a constructor taking a target sets it, and null suppresses the details
        /// section.
        /// </summary>
        protected object targetObject = null;

        public SmartException() : base() { }

        public SmartException(string message) : base(message) { }

        /// <summary>
        /// The base message is left as the framework default here, since no message is passed to
        /// the base constructor.
        /// </summary>
        public SmartException(object targetObject)
        {
            this.targetObject = targetObject;
        }

        public SmartException(object targetObject, string message)
            : base(message)
        {
            this.targetObject = targetObject;
        }

        /// <summary>
        /// Sections are separated by a blank line, and each header is followed by a dashed rule.
        /// </summary>
        public override string ToString()
        {
            string tempString = "";

            tempString += "MESSAGE:\n";
            tempString += "-----\n";
            tempString += this.Message;

            tempString += "\n\n";

            tempString += "STACK TRACE:\n";
            tempString += "-----\n";
            tempString += this.StackTrace;

            if (targetObject != null)
            {
                tempString += "\n\n";

                tempString += "DETAILS:\n";
                tempString += "-----\n";
                tempString += getDetails();
            }

            return tempString;
        }

        public object TargetObject
        {
            get { return targetObject; }
        }

        /// <summary>
        /// Returns an empty string when no target is set, because getDetails checks for null first.
        /// </summary>
        public string TargetObjectDetails
        {
            get { return getDetails(); }
        }

        /// <summary>
        /// Gathers the name and values of all the non-static properties and fields, public or not, of 
        /// this.targetObject. Returns these name/values pairs in a string.
        /// </summary>
        /// <returns>Names and values of the object's fields and properties.</returns>
        private string getDetails()
        {
            string tempString = "";

            if (targetObject == null) return "";

            tempString += "TargetObject = " + targetObject.ToString() + "\n";

            Type t = targetObject.GetType();

            // Retrieve fields
            tempString += "\tFields:\n";

            // The flags cover public and non-public instance fields of the runtime type, while
            // static fields are excluded.
            FieldInfo[] fields = t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            foreach (FieldInfo fi in fields)
            {
                tempString += "\t\t" + fi.Name + " = ";

                try
                {
                    // Newlines are stripped from each value so that every member stays on one line
                    // of the report.
                    if (fi.GetValue(targetObject) != null)
                        tempString += fi.GetValue(targetObject).ToString().Replace("\n", "") + "\n";
                    else
                        tempString += "null\n";
                }
                catch
                {
                    tempString += "An exception was thrown while retrieving the value.\n";
                }
            }

            // Retrieve properties
            tempString += "\tProperties:\n";

            PropertyInfo[] properties = t.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            // Write-only properties are skipped entirely, and no name line is written for them.
            foreach (PropertyInfo pi in properties)
                if (pi.CanRead)
                {
                    tempString += "\t\t" + pi.Name + " = ";

                    try
                    {
                        // An indexer cannot be read with null arguments, so it lands in the catch
                        // and is reported as an exception.
                        if (pi.GetValue(targetObject, null) != null)
                            tempString += pi.GetValue(targetObject, null).ToString().Replace("\n", "") + "\n";
                        else
                            tempString += "null\n";
                    }
                    catch
                    {
                        tempString += "An exception was thrown while retrieving the value.\n";
                    }
                }

            return tempString;
        }

    }
}
