/*
 * Stores outgoing mail server settings and converts them to and from a single XML element. When
 * writing, the password is taken out of its SecureString as plain text, encrypted with
 * EncryptDecrypt under EncryptDecryptKey and stored as an attribute. Reading reverses this and
 * wraps the decrypted text in a new SecureString. Reading supplies a default for each missing
 * attribute, so partial XML still loads.
 */
using System;
using System.Xml.Linq;
using System.Security;
using JiJi.Utilities;
using ElreVan.Utilities;
using ElreVan.ElreVanSystem.Security;

namespace UserPasswordSelfServiceCommon
{
	[Serializable]
	public class MailServerSettings
	{
		#region strings
		static readonly string mailServerSettingTitle = Constants.line_179;
		static readonly string smtpServerAttribute = Constants.line_180;
		static readonly string smtpPortAttribute = Constants.line_181;
		static readonly string userNameAttribute = Constants.line_182;
		static readonly string passwordAttribute = Constants.line_183;
		static readonly string sslAttribute = Constants.line_184;
		#endregion strings
		
		#region properties
		public string mailServer = string.Empty;
		public int portAddress = 0;
		public string userName = string.Empty;
		public SecureString password = new SecureString();
		/// <summary>
		/// Defaults to true for a new object, but XML without the SSL attribute reads back as
		/// false.
		/// </summary>
		public bool isSSLEnabled = true; 
		#endregion properties

		#region functions
		public static string GetMailServerSettingXElement(MailServerSettings settings)
		{
			if (Constants.isDebugEnabled) Tracer.LogEntrace();
			string workingString = string.Empty;
			// A null argument yields an empty string rather than an exception.
			if (settings != null)
			{
				EncryptDecrypt ed = new EncryptDecrypt();
				string encryptedPassword = ed.Encrypt(SecureStringUtil.GetPasswordStringFromSecureString(settings.password), EncryptDecrypt.EncryptDecryptKey);
				XElement smtp = new XElement(mailServerSettingTitle,
					new XAttribute(smtpServerAttribute, settings.mailServer),
					new XAttribute(smtpPortAttribute, settings.portAddress),
					new XAttribute(userNameAttribute, settings.userName),
					new XAttribute(passwordAttribute, encryptedPassword),
					new XAttribute(sslAttribute, settings.isSSLEnabled)
					);
				if (Constants.isDebugEnabled) Tracer.LogExit();
				workingString = smtp.ToString();
			}
			return workingString;
		}

		public static MailServerSettings GetClassFromXML(string xmlString)
		{
			if (Constants.isDebugEnabled) Tracer.LogEntrace(xmlString);
			MailServerSettings returnClass = null;
			// Null or empty input returns null, so callers must check the result before use.
			if (!string.IsNullOrEmpty(xmlString))
			{
				XElement smtpConfigXML = XElement.Parse(xmlString);
				if (smtpConfigXML != null)
				{
					returnClass = new MailServerSettings();
					returnClass.mailServer = (smtpConfigXML.Attribute(smtpServerAttribute) ?? new XAttribute(smtpServerAttribute, string.Empty)).Value;
				
					// A missing port defaults to 0. A present but non-numeric value makes
					// int.Parse throw, and nothing in this method catches it.
					returnClass.portAddress = int.Parse((smtpConfigXML.Attribute(smtpPortAttribute) ?? new XAttribute(smtpPortAttribute, 0)).Value);
				
					returnClass.userName = (smtpConfigXML.Attribute(userNameAttribute) ?? new XAttribute(userNameAttribute, string.Empty)).Value;
				
					string encryptedPasswordString = (smtpConfigXML.Attribute(passwordAttribute) ?? new XAttribute(passwordAttribute, string.Empty)).Value;
					EncryptDecrypt ed = new EncryptDecrypt();
					// Decrypt is skipped for an empty value, so a missing password attribute gives
					// an empty SecureString.
					string decryptedPasswordString = (string.IsNullOrEmpty(encryptedPasswordString)) ? string.Empty : ed.Decrypt(encryptedPasswordString, EncryptDecrypt.EncryptDecryptKey);
					returnClass.password = SecureStringUtil.GetSecureStringFromPasswordString(decryptedPasswordString);
                	
					// The fallback false.ToString() produces False, which bool.Parse accepts just
					// as it accepts the lowercase text XAttribute writes.
					returnClass.isSSLEnabled = bool.Parse((smtpConfigXML.Attribute(sslAttribute) ?? new XAttribute(sslAttribute, false.ToString())).Value);
				
				} 
			}
			if (Constants.isDebugEnabled) Tracer.LogExit();
			return returnClass;
		}
		#endregion functions
	}
}
