/*
 * Saves any XML-serializable object as a Triple DES encrypted file and reads it back. Save
 * serializes through an encryptor into memory, then writes the bytes to a Data folder under the
 * project data path in the editor or the persistent data path on devices. Load decrypts and
 * deserializes from the same folder. Both use the same key, IV and PKCS7 padding, so files only
 * round-trip through this class.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Xml.Serialization;
using System.IO;
 
public static class SaveData
{
	/// <summary>
	/// The 24-byte key shared by Save and Load; changing it makes existing files unreadable.
	/// </summary>
	private static byte[] serialNumber = new byte[24] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24};
	private static byte[] iv = new byte[8] {18, 52, 86, 120, 144, 171, 205, 239};
 
	public static void Save(System.Object obj, string filename)
	{
		byte[] rgbData=new byte[0];
		
		using(MemoryStream sw = new MemoryStream())
		{
			TripleDESCryptoServiceProvider DES=new TripleDESCryptoServiceProvider();
			DES.IV=iv;
			DES.Key=serialNumber;
			DES.Padding=PaddingMode.PKCS7;
		
			using(CryptoStream cs=new CryptoStream(sw, DES.CreateEncryptor(), CryptoStreamMode.Write)) 
			{ 
				XmlSerializer xs=new XmlSerializer(obj.GetType());
				xs.Serialize(cs,obj);
			
				// Closing the CryptoStream flushes the final padded block into the memory stream,
				// which must happen before ToArray reads it.
				cs.Close(); 
				sw.Close();
			}
		
			rgbData = sw.ToArray();	
		}
		
		// The editor keeps data inside the project folder; builds use the writable per-user
		// location.
		if (Application.isEditor)
		{
			string path = Path.Combine(Application.dataPath, "Data");
			Directory.CreateDirectory(path);
			Stream s = File.Create(path+"/"+filename);
	        s.Write(rgbData, 0, rgbData.Length);
	        s.Close();
		}
		else
		{
			string path = Path.Combine(Application.persistentDataPath, "Data");
			Directory.CreateDirectory(path);
			Stream s = File.Create(path+"/"+filename);
	        s.Write(rgbData, 0, rgbData.Length);
	        s.Close();
		}
		
		rgbData = null;
	}
	
	
	public static System.Object Load(string filename, Type type)
	{
		// This placeholder is never returned: a missing file gives null, and otherwise it is
		// replaced by the deserialized object.
		System.Object obj = new System.Object();
		
		TripleDESCryptoServiceProvider DES=new TripleDESCryptoServiceProvider();
		DES.IV=iv;
		DES.Key=serialNumber;
		DES.Padding=PaddingMode.PKCS7;
		
		if (Application.isEditor)
		{
			if (File.Exists(Application.dataPath+"/Data/"+filename))
			{
				Stream s = File.Open(Application.dataPath+"/Data/"+filename, FileMode.Open, FileAccess.Read);
				s = new CryptoStream(s, DES.CreateDecryptor(), CryptoStreamMode.Read);
				XmlSerializer xs=new XmlSerializer(type);
				// A decryption or deserialization failure still closes the file through finally,
				// then propagates to the caller.
				try
				{
					obj = xs.Deserialize(s);
				}
				finally
				{
					s.Close();
				}
				return obj;
			}
			else
				return null;
		}
		else
		{
			if (File.Exists(Application.persistentDataPath+"/Data/"+filename))
			{
				Stream s = File.Open(Application.persistentDataPath+"/Data/"+filename, FileMode.Open, FileAccess.Read);
				s = new CryptoStream(s, DES.CreateDecryptor(), CryptoStreamMode.Read);
				XmlSerializer xs=new XmlSerializer(type);
				try
				{
					obj = xs.Deserialize(s);
				}
				finally
				{
					s.Close();
				}
				return obj;
			}
			else
				return null;
		}
	}
}
