using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Extension helpers that turn objects into UTF-8 XML strings and back.
	/// </summary>
	public static class ObjectExtensions
	{
		/// <summary>
		/// Serializes the input object to a XML string
		/// </summary>
		/// <returns>A string that contains the XML</returns>
		public static string SerializeToXmlString<T> (this T ToSerialize)
		{
			string output = string.Empty;

			// The XmlTextWriter writes into this stream, so the bytes are read from it before the
			// using block disposes it.
			using (MemoryStream ms = new MemoryStream()) 
			{
				XmlSerializer xs = new XmlSerializer(typeof(T));
				XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);

				xs.Serialize(xtw, ToSerialize);
				output = ObjectExtensions.UTF8ByteArrayToString(((MemoryStream)xtw.BaseStream).ToArray());
			}
            

			return output;
		}

		/// <summary>
		/// De-Serializes the input xml string into an object of type T
		/// </summary>
		public static T DeserializeXmlString<T>(this String XmlString)
		{
			// Any failure while parsing is swallowed, so callers get default(T) on bad input,
			// which for reference types is null.
			T result = default(T);
			try
			{
				using (MemoryStream ms = new MemoryStream(StringToUTF8ByteArray(XmlString)))
				{
					
					XmlSerializer xs = new XmlSerializer(typeof(T));
					XmlReaderSettings settings = new XmlReaderSettings();
					// DTDs are refused and no resolver is set, so the input cannot pull in
					// external entities or documents.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					using (XmlReader reader = XmlReader.Create(ms, settings))
					{
						result = (T)xs.Deserialize(reader);
					}
				}
			}
			catch (Exception)
			{
			}

			return result;
		}

		#region UTF-8 Conversions

		/// <summary>
		/// Converts UTF-8 Encoded Byte array to string
		/// </summary>
		public static string UTF8ByteArrayToString(byte[] ArrBytes)
		{
			UTF8Encoding enc = new UTF8Encoding(); 
			return enc.GetString(ArrBytes); 
		}

		public static byte[] StringToUTF8ByteArray(string XmlString)
		{
			UTF8Encoding enc = new UTF8Encoding();
			return enc.GetBytes(XmlString);
		}

		#endregion

	}
}
