/*
 * Stores typed settings as "Value" attributes on parameter elements nested under group elements in
 * an XML file in the application data folder, caching values in a dictionary. The public methods
 * delegate to private Normal methods. Int, float and bool values pass through ReadStringNormal and
 * WriteStringNormal as text. Each uncached read and each write reopens the file through
 * OpenConfigFile, which first creates the file if it is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MelmeNia.Core
{
	public class CConfigSettings
	{
		private String m_sConfigFileName;
		/// <summary>
		/// The key is group plus parameter with no separator, so group "AB" with parameter "C" and
		/// group "A" with parameter "BC" share the key "ABC".
		/// </summary>
		private Dictionary<string, object> m_hCache = new Dictionary<string, object>(1024);

		public CConfigSettings(string i_sConfigFileName)
		{
			m_sConfigFileName = i_sConfigFileName;
		}

		public string ReadString(string i_sGroup, string i_sParam, string i_sDefaultValue)
		{
			return ReadStringNormal(i_sGroup, i_sParam, i_sDefaultValue);
		}

		public void WriteString(string i_sGroup, string i_sParam, string i_sValue)
		{
			WriteStringNormal(i_sGroup, i_sParam, i_sValue);
		}

		public int ReadInt(string i_sGroup, string i_sParam, int i_nDefaultValue)
		{
			return ReadIntNormal(i_sGroup, i_sParam, i_nDefaultValue);
		}

		public void WriteInt(string i_sGroup, string i_sParam, int i_nValue)
		{
			WriteIntNormal(i_sGroup, i_sParam, i_nValue);
		}

		public float ReadFloat(string i_sGroup, string i_sParam, float i_fDefaultValue)
		{
			return ReadFloatNormal(i_sGroup, i_sParam, i_fDefaultValue);
		}

		public void WriteFloat(string i_sGroup, string i_sParam, float i_fValue)
		{
			WriteFloatNormal(i_sGroup, i_sParam, i_fValue);
		}

		public bool ReadBool(string i_sGroup, string i_sParam, bool i_bDefaultValue)
		{
			return ReadBoolNormal(i_sGroup, i_sParam, i_bDefaultValue);
		}

		public void WriteBool(string i_sGroup, string i_sParam, bool i_bValue)
		{
			WriteBoolNormal(i_sGroup, i_sParam, i_bValue);
		}

		private string ReadStringNormal(string i_sGroup, string i_sParam, string i_sDefaultValue)
		{
			XmlDocument doc = null;
			string sReturnValue = null;
			string sCacheKey = i_sGroup + i_sParam;
			// A hit skips the file entirely, including defaults cached on an earlier miss. A later
			// call with a different default still gets the first one, and later outside edits to
			// the file are not seen.
			if (m_hCache.ContainsKey(sCacheKey))
				return (string)m_hCache[sCacheKey];

			try
			{
				XmlDocument xmlDoc = OpenConfigFile();
				doc = xmlDoc;
				// The "//" path matches the first element with this name at any depth, not only
				// directly under the root.
				XmlNode groupNode = doc.SelectSingleNode("//" + i_sGroup);
				if (groupNode == null)
				{
					m_hCache[sCacheKey] = i_sDefaultValue;	// nenalieznuto -> do cache se cpe default hodnota
					return i_sDefaultValue;
				}

				XmlNode xmlNode = doc.SelectSingleNode("//" + i_sGroup + "/" + i_sParam);
				if (xmlNode == null)
				{
					m_hCache[sCacheKey] = i_sDefaultValue;	// nenalieznuto -> do cache se cpe default hodnota
					return i_sDefaultValue;
				}

				XmlElement xmlElement = xmlNode as XmlElement;

				// GetAttribute returns an empty string when the attribute is absent, so such an
				// element yields and caches "" rather than the default.
				string sValue = xmlElement.GetAttribute("Value");

				m_hCache[sCacheKey] = sValue;

				sReturnValue = sValue;
			}
			catch (Exception x)
			{
				// Failures, including a failed open or load, return the default without caching
				// it, so the next read tries the file again.
				LogEx.Log(x.ToString());
				sReturnValue = i_sDefaultValue;
			}
		
			return sReturnValue;
		}

		private void WriteStringNormal(string i_sGroup, string i_sParam, string i_sValue)
		{
			XmlDocument doc = null;
			XmlNode groupNode = null;

			try
			{
				XmlDocument xmlDoc = OpenConfigFile();
				doc = xmlDoc;
				XmlNode groupNode2 = doc.SelectSingleNode("//" + i_sGroup);
				if (groupNode2 == null)
				{
					XmlNode node = doc.CreateNode(XmlNodeType.Element, i_sGroup, string.Empty);

					groupNode = node;

					// A missing group is created directly under the root element.
					doc.DocumentElement.AppendChild(groupNode);
				}
				else
					groupNode = groupNode2;
				
				XmlNode xmlNode = doc.SelectSingleNode("//" + i_sGroup + "/" + i_sParam);
				if (xmlNode == null)
				{
					xmlNode = doc.CreateNode(XmlNodeType.Element, i_sParam, string.Empty);
					
					groupNode.AppendChild(xmlNode);
				}
				
				XmlElement xmlElement = xmlNode as XmlElement;

				string sValue = xmlElement.GetAttribute("Value");

				// The file is saved only when the text changes. The cache is updated either way,
				// so the next read returns this value without opening the file.
				if(i_sValue != sValue)
				{
					xmlElement.SetAttribute("Value", i_sValue);

					doc.Save(this.XmlPath());
				}

				string sCacheKey = i_sGroup + i_sParam;

				m_hCache[sCacheKey] = i_sValue;

			}
			catch (Exception x)
			{
				LogEx.Log(x.ToString());
			}
		}

		private int ReadIntNormal(string i_sGroup, string i_sParam, int i_nDefaultValue)
		{
			int retval = 0;
			// The default is passed as text so that a miss parses back to the same number. Text
			// such as "abc" fails Parse and falls back to the default.
			string sValue = ReadStringNormal(i_sGroup, i_sParam, i_nDefaultValue.ToString());

			try
			{
				int nValue = Int32.Parse(sValue);
				retval = nValue;
			}
			catch (Exception x)
			{
				LogEx.Log(x.ToString());
				retval = i_nDefaultValue;
			}

			return retval;
		}

		private void WriteIntNormal(string i_sGroup, string i_sParam, int i_nValue)
		{
			WriteStringNormal(i_sGroup, i_sParam, i_nValue.ToString());
		}

		private float ReadFloatNormal(string i_sGroup, string i_sParam, float i_fDefaultValue)
		{
			float retval = 0;
			// Conversion both ways goes through the CoreUtils helpers, so the stored form depends
			// on them.
			string sValue = ReadStringNormal(i_sGroup, i_sParam, CoreUtils.FloatToString(i_fDefaultValue));

			try
			{
				float nValue = CoreUtils.StringToFloat(sValue);
				retval = nValue;
			}
			catch (Exception x)
			{
				LogEx.Log(x.ToString());
				retval = i_fDefaultValue;
			}

			return retval;
		}

		private void WriteFloatNormal(string i_sGroup, string i_sParam, float i_fValue)
		{
			WriteStringNormal(i_sGroup, i_sParam, CoreUtils.FloatToString(i_fValue));
		}

		private bool ReadBoolNormal(string i_sGroup, string i_sParam, bool i_bDefaultValue)
		{
			bool retval = false;
			string sValue = ReadStringNormal(i_sGroup, i_sParam, i_bDefaultValue ? "yes" : "no");

			try
			{
				// Only "yes", compared ignoring case, reads as true. Any other text, such as
				// "true" or "1", reads as false.
				int res = string.Compare(sValue, "yes", true);
				retval = res == 0;
			}
			catch (Exception x)
			{
				LogEx.Log(x.ToString());
				retval = i_bDefaultValue;
			}

			return retval;
		}

		private void WriteBoolNormal(string i_sGroup, string i_sParam, bool i_bValue)
		{
			WriteStringNormal(i_sGroup, i_sParam, i_bValue ? "yes" : "no");
		}

		private XmlDocument OpenConfigFile()
		{
			String xmlPath = null;
			XmlDocument newDoc = null;
        
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;

				xmlPath = XmlPath();
        
				// A missing file is created with an XML declaration and an empty Configuration
				// root. It is saved immediately and the new document is returned, so writes always
				// have a DocumentElement to append to.
				if (File.Exists(xmlPath) == false)
				{
					XmlDeclaration xmldecl;
					newDoc = new XmlDocument();

					xmldecl = newDoc.CreateXmlDeclaration("1.0", "Windows-1250", string.Empty);

					XmlNode root = newDoc.CreateNode(XmlNodeType.Element, "Configuration", string.Empty);
					newDoc.AppendChild(xmldecl);
					newDoc.AppendChild(root);

					newDoc.Save(xmlPath);

					return newDoc;
				}
				
				doc.Load(xmlPath);

				return doc;
			}
			catch(Exception x)
			{
				LogEx.Log(x.ToString());
				// The exception is logged here and again by the caller's catch.
				throw x;
			}
		}

		private string XmlPath()
		{
			string sFolderName = CoreUtils.GetApplicationDataFolder();
			
			// The stored name is combined with the application data folder on every call.
			return Path.Combine(sFolderName, m_sConfigFileName);
		}
	}
}
