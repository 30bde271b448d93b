namespace TalteLin.Xml {
	/// <summary>
	/// The exception that is thrown when there is an error reading from Xml in the Xml class.
	/// </summary>
	public class XmlReadException: SmartException {
		/// <summary>
		/// Creates a new exception.
		/// </summary>
		public XmlReadException(): base() {}

		/// <summary>
		/// Creates a new exception with the specified error message.
		/// </summary>
		/// <param name="message">The error message.</param>
		public XmlReadException(string message): base(message) {}

		/// <summary>
		/// Creates a new exception with the target object and error message specified.
		/// </summary>
		/// <param name="targetObject">The object causing the error.</param>
		/// <param name="message">The error message.</param>
		public XmlReadException(object targetObject, string message): base(targetObject, message) {}
	}
}
