using System;
using System.IO;
using System.Xml.Serialization;

namespace Zallaro.Flower.UtilityShell
{
	public class XmlSerializeHelper
	{
		/// <summary>
		/// Reads an object of type T from an XML file; null when the file is missing or does not
		/// hold such an object.
		/// </summary>
		public static T LoadXml<T>(string p_strFilePath) where T : class
		{
			if (!File.Exists(p_strFilePath))
			{
				return null;
			}
			try
			{
				using (StreamReader reader = new StreamReader(p_strFilePath))
				{
					return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
				}
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}
	}
}
