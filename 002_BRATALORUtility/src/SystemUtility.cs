/*
 * Static helpers: DES string encryption with a caller key or a built-in derived key, an MD5 hex
 * digest, an appSettings lookup, a date-plus-GUID file name, and conversion between a sorted list
 * and ExtData XML made of named Attribute elements. DesEncrypt and DesDecrypt shape the key the
 * same way, which is what lets one reverse the other. SYSEncrypt and SYSDecrypt both use
 * GetKeyString for the same reason. GenerateExtDataXML01 writes the layout that GetFromExtDataXML
 * and GetValueFromExtDataXML read back.
 */
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using System.Configuration;

namespace BRATALOR.Utility
{
	/// <summary>
	/// SystemUtility 的摘要说明。
	/// </summary>
	public class SystemUtility
	{		
		//采用DES加密方法的加密字符串
		public static string DesEncrypt(string source,string key)
		{
			#region 按照8个字符对齐
			string s8 = source.Trim();
			int i8 = s8.Length % 8;
			// Pads the trimmed text with spaces to a multiple of 8 characters. A 5-character text
			// gets 3 spaces, and an 8-character text gets a full 8, since 8 - 0 = 8.
			s8 = s8 + new string(' ',8-i8);
			#endregion
			UTF8Encoding utf8=new UTF8Encoding();
			byte[] cryptByte=utf8.GetBytes(s8);
			
			//用于加密密钥设置
			if (key.Length<8)
			{
				// The key is forced to exactly 8 characters. To give the 8-byte DES key, these
				// must be single-byte characters in UTF-8.
				key += new string(' ',8-key.Length);
			}
			else
			{
				key = key.Substring(0,8);
			}
			byte[] keyByte = utf8.GetBytes(key);
			// The same key bytes also serve as the IV, and DesDecrypt builds both the same way to
			// recover the text.
			byte[] ivByte = utf8.GetBytes(key);
			
			MemoryStream mStream=new MemoryStream();
			mStream.SetLength(0);
			DES des=new DESCryptoServiceProvider();
			CryptoStream cs=new CryptoStream(mStream,des.CreateEncryptor(keyByte,ivByte),CryptoStreamMode.Write);
			cs.Write(cryptByte,0,cryptByte.GetLength(0));
			// FlushFinalBlock applies the provider's default PKCS7 padding. An already aligned
			// 8-byte input therefore becomes 16 cipher bytes, which is 24 Base64 characters.
			cs.FlushFinalBlock();
			byte[] secByte=mStream.ToArray();
			string retStr = System.Convert.ToBase64String(secByte);
			cs.Close();
			return retStr;
		}
		
		//采用DES加密方法解密后的字符串
		public static string DesDecrypt(string source,string key)
		{
			byte[] cryptByte=System.Convert.FromBase64String(source.Trim());

			if (key.Length<8)
			{
				key += new string(' ',8-key.Length);
			}
			else
			{
				key = key.Substring(0,8);
			}
			UTF8Encoding utf8=new UTF8Encoding();
			byte[] keyByte=utf8.GetBytes(key);
			byte[] ivByte=utf8.GetBytes(key);

			MemoryStream mStream=new MemoryStream();
			DES des=new DESCryptoServiceProvider();
			CryptoStream cs=new CryptoStream(mStream,des.CreateDecryptor(keyByte,ivByte),CryptoStreamMode.Write);

			string retStr="";

			try
			{
				cs.Write(cryptByte,0,cryptByte.GetLength(0));
				cs.FlushFinalBlock();
				byte[] textByte=mStream.ToArray();
				char[] arTxt=utf8.GetChars(textByte);
				retStr=new string(arTxt);
				cs.Close();
			}
			catch(CryptographicException err)
			{
				throw err;
			}
			// Trim removes the space padding added by DesEncrypt, which had already trimmed its
			// input, so the trimmed original comes back.
			return retStr.Trim();
		}

		//设置系统缺省KEY
		private static string GetKeyString()
		{
			// Encrypting a fixed seed and keeping the first 8 Base64 characters gives an ASCII
			// key, hence 8 bytes, that is the same on every call.
			return DesEncrypt("<system-key-seed>","<system-key>").Substring(0,8);
		}
		
		/**************************** Utility Section ****************************/
		//用于判断返回数据是否为null
		public static string IsNull(object mValue, string mNullValue)
		{
			if (mValue == null)
				return mNullValue;
			else
				return mValue.ToString();
		}
		
		public static string GetHashedString(string MD5Data)
		{
			char[] charData = MD5Data.ToCharArray();
			int MD5DataLen = charData.Length;
			byte[] bData = new byte[MD5DataLen];
			for (int i = 1; i <= MD5DataLen; i++)
			{
				// Each char is cast to a byte, so only its low 8 bits are hashed. For example, 'A'
				// becomes 65.
				bData[i - 1] = (byte) charData[i - 1];
			}
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] result = md5.ComputeHash(bData);
			string sRes = "";
			// MD5 gives 16 bytes, each written as two lowercase hex digits, for a 32-character
			// string.
			for (int i = 1; i <= 16; i++)
			{
				sRes = sRes + result[i - 1].ToString("x2");
			}
			return sRes;
		}
		
        #region 加密解密相关
        /// <summary>
		/// 加密方法
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static string SYSEncrypt(string source)
		{
			return DesEncrypt(source,GetKeyString());
		}

		/// <summary>
		/// 解密方法
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static string SYSDecrypt(string source)
		{
			return DesDecrypt(source,GetKeyString());
		}
        #endregion

		#region 用于解析ExtData相关的工具方法
		
		/// <summary>
		/// 将一个字符串ExtData中的一项解析出来
		/// </summary>
		/// <param name="mExtData"></param>
		/// <param name="mKeyName"></param>
		/// <returns></returns>
		public static string GetValueFromExtDataXML(string mExtData, string mKeyName)
		{
			string mValue = "";
			if (mExtData != "")
			{
				//读取XML
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, loading fetches no external DTDs or entities.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(mExtData);
				// Takes the text of the first Attribute element anywhere in the document whose
				// name matches. If nothing matches, the result stays the empty string.
				XmlNode mAttNode = xmlDoc.SelectSingleNode("//Attribute[@name='" + mKeyName + "']" );
				if (mAttNode != null)
					mValue = mAttNode.InnerText;
			}
			return mValue;
		}

		/// <summary>
		/// 将ExtData解析成SortList
		/// </summary>
		/// <param name="mExtData"></param>
		/// <returns></returns>
		public static SortedList GetFromExtDataXML(string mExtData)
		{
			SortedList mSortedList = new SortedList();
			if (mExtData != "")
			{
				//读取XML
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(mExtData);
				XmlNodeList nodeList = xmlDoc.SelectNodes("//Attribute" );

                for (int i = 1; i <= nodeList.Count; i++)
				{
                    XmlNode mAttNode = nodeList[i - 1];
					string mKeyName = mAttNode.Attributes["name"].Value;
					string mKeyValue = mAttNode.InnerText;
					// SortedList.Add throws on a duplicate name. An Attribute element without a
					// name attribute throws when read. Input must therefore carry unique names
					// that are present.
					mSortedList.Add(mKeyName,mKeyValue);
				}
			}
			return mSortedList;
		}

		/// <summary>
		/// 生成ExtData的XMl字符串
		/// </summary>
		/// <param name="valueList"></param>
		public static string GenerateExtDataXML01(SortedList valueList)
		{
			string XMLdoc=@"<ExtData version=""1.0""><Attributes></Attributes></ExtData>";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(XMLdoc);

            XmlNode mTempRoot = xmlDoc.SelectSingleNode("//Attributes");

            for (int i=1;i<=valueList.Count; i++)
            {                
                // SortedList keeps its keys ordered, so the elements are written in key order.
                string mKeyName = valueList.GetKey(i-1).ToString();
                string mKeyValue = valueList[mKeyName].ToString();
                XmlElement xmlNode = xmlDoc.CreateElement("Attribute");
                XmlAttribute xmlAttr = xmlDoc.CreateAttribute("name");
                xmlAttr.Value = mKeyName;

                xmlNode.Attributes.Append(xmlAttr);
                // The placeholder text is replaced on the next line. A CDATA section keeps
                // characters such as < and & in the value without escaping, and InnerText reads it
                // back unchanged.
                XmlCDataSection xmlCDs = xmlDoc.CreateCDataSection("aaa");
                xmlCDs.Value = mKeyValue;

                xmlNode.AppendChild(xmlCDs);

                mTempRoot.AppendChild(xmlNode);

            }
            return xmlDoc.OuterXml;
		}

        #endregion

		/// <summary>
		/// 根据Key获得Congfig对象的Value
		/// </summary>
		/// <param name="mKey"></param>
		/// <returns></returns>
		public static string GetConfigValue(string mKey)
		{
			// For a key missing from appSettings the indexer returns null, and ToString then
			// throws NullReferenceException.
			return ConfigurationManager.AppSettings[mKey].ToString();
		}

        public static string GenerateUniqueFileName(string orignFileName)
        {
            string fileExt = Path.GetExtension(orignFileName);

            string yearStr = DateTime.Today.Year.ToString();
            string monthStr = DateTime.Today.Month.ToString();
            string dateStr = DateTime.Today.Day.ToString();
            // Month and day are not zero-padded, so month 3 and day 7 add "37". Uniqueness rests
            // on the 32-hex-digit GUID written with format N.
            string uniqueStr = Guid.NewGuid().ToString("N");

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(yearStr);
            strBuilder.Append(monthStr);
            strBuilder.Append(dateStr);
            strBuilder.Append("_");
            strBuilder.Append(uniqueStr);
            strBuilder.Append(fileExt);
            return strBuilder.ToString();
        }        
	}
}
