/*
 * Encrypts and decrypts files with Rijndael using a key derived from a password, and hashes
 * strings with MD5. The path-based overloads open the files and pass the streams to the stream
 * overloads. Those overloads build the key, copy bytes one at a time through a CryptoStream and
 * close both streams. Both stream overloads derive the key the same way, so a file decrypts only
 * with the password it was encrypted with. The Encryption instance wraps the static encrypt call
 * around three write-only properties that must all be set first.
 */
using System;

using NorroLin;

namespace MobileEncryptionClassLibrary
{
	public class Encryption
	{
		private string inputfile;
		private string outputfile;
		private string password;

		public string InputFile
		{
			set
			{ inputfile = value; }
		}
		public string OutputFile
		{
			set
			{ outputfile = value; }
		}
		public string Password
		{
			set
			{ password = value; }
		}

		/// <summary>
		/// Uses the values set through the three properties; a false result, which only occurs when
		/// the input file does not exist, becomes a plain Exception.
		/// </summary>
		public void EncryptFileRijndael()
		{
			if(!Encryption.EncryptFileRijndael(inputfile,outputfile,password))
				throw new Exception();
		}

		public static bool EncryptFileRijndael(string pstrInputFile, string pstrOutputFile, string pstrPassword)
		{
			try
			{
				// A missing input file gives false rather than an exception, and the output file
				// is only created once the input is known to exist.
				if(System.IO.File.Exists(pstrInputFile) == true)
				{
					System.IO.FileStream pfsRead = new System.IO.FileStream(pstrInputFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
					System.IO.FileStream pfsWrite = new System.IO.FileStream(pstrOutputFile, System.IO.FileMode.Create);
					return Encryption.EncryptFileRijndael(pfsRead, pfsWrite, pstrPassword);	
				}
				return false;
			}
			catch(System.IO.IOException x)
			{
				throw new System.IO.IOException(x.Message, x);
			}
			catch(System.Exception x)
			{
				// Any non-IO failure, such as a null password, surfaces as BaseException carrying
				// only the message.
				throw new BaseException(x.Message);
			}
		}
		
		public static bool EncryptFileRijndael(System.IO.FileStream pfsRead, System.IO.FileStream pfsWrite,  string pstrPassword)
		{
			try
			{
				int intChrNumVal;
				// Normalizes the password to exactly eight characters: longer ones are cut,
				// shorter ones get the digits 0, 1, 2 and so on appended, so "abc" becomes
				// "abc01234".
				if(pstrPassword.Length > 8)
				{
					pstrPassword = pstrPassword.Substring(0,8);
				}	
				else if (pstrPassword.Length < 8)
				{
					int intPaddLength = 8 - pstrPassword.Length;
					for(int i=0;i<intPaddLength;i++)
					{
						pstrPassword = pstrPassword + i;
					}
				}
				System.Text.UnicodeEncoding UnicodeEncode = new System.Text.UnicodeEncoding();
				// UTF-16 gives two bytes per character, so the eight characters yield 16 bytes,
				// used as both key and IV.
				byte[] bytePass = UnicodeEncode.GetBytes(pstrPassword);
				
				System.Security.Cryptography.RijndaelManaged Rijndael = new System.Security.Cryptography.RijndaelManaged();
				System.Security.Cryptography.CryptoStream c = new System.Security.Cryptography.CryptoStream(pfsWrite, Rijndael.CreateEncryptor(bytePass, bytePass), System.Security.Cryptography.CryptoStreamMode.Write);
				
				while ((intChrNumVal = pfsRead.ReadByte()) != -1) 
				{
					c.WriteByte((byte) intChrNumVal);
				}
				//clean up
				pfsRead.Close();
				// Closing the CryptoStream writes the final padded block into the output, so it
				// must happen before the output stream closes.
				c.Close();
				pfsWrite.Close();
				c = null;
				pfsRead=null;
				pfsWrite=null;
				return true;
			}	
			catch(System.Exception x)
			{
				pfsRead.Close();
				pfsWrite.Close();
				throw x;
			}
		}

		public static bool DecryptFileRijndael(string pstrInputFile, string pstrOutputFile, string pstrPassword)
		{
			try
			{		
				System.IO.FileStream pfsInput = new System.IO.FileStream(pstrInputFile,System.IO.FileMode.Open);
				// Any existing output file is removed before decryption starts, so it is lost even
				// if the password turns out wrong.
				if(System.IO.File.Exists(pstrOutputFile))
				{
					System.IO.File.Delete(pstrOutputFile);
				}
				System.IO.FileStream pfsOutput = new System.IO.FileStream(pstrOutputFile, System.IO.FileMode.Create);
				return Encryption.DecryptFileRijndael(pfsInput, pfsOutput, pstrPassword);
			}
			catch(System.Exception x)
			{
				throw x;
			}
		}
		
		public static bool DecryptFileRijndael(System.IO.FileStream pfsInput, System.IO.FileStream pfsOutput,string pstrPassword)
		{
			int intChrNumVal;
			// Must derive the key exactly as the encrypt overload does; "abc" again becomes
			// "abc01234" and 16 key bytes.
			if(pstrPassword.Length > 8)
			{
				pstrPassword = pstrPassword.Substring(0,8);
			}	
			else if (pstrPassword.Length < 8)
			{
				int intPaddLength = 8 - pstrPassword.Length;
				for(int i=0;i<intPaddLength;i++)
				{
					pstrPassword = pstrPassword + i;
				}
			}
			System.Text.UnicodeEncoding UnicodeEncode = new System.Text.UnicodeEncoding();
			byte[] bytePass = UnicodeEncode.GetBytes(pstrPassword);
		
			System.Security.Cryptography.RijndaelManaged Rijndael = new System.Security.Cryptography.RijndaelManaged();
			System.Security.Cryptography.CryptoStream c = new System.Security.Cryptography.CryptoStream(pfsOutput,Rijndael.CreateDecryptor(bytePass, bytePass), System.Security.Cryptography.CryptoStreamMode.Write);
			
			try
			{
				while ((intChrNumVal = pfsInput.ReadByte())!=-1) 
				{
					c.WriteByte((byte) intChrNumVal);
				}
				//clean up
				c.FlushFinalBlock();
				c.Close();
			}
			finally
			{
				// A wrong password fails in FlushFinalBlock; the files are released all the same.
				pfsInput.Close();
				pfsOutput.Close();
			}
			c = null;
			pfsInput=null;
			pfsOutput=null;
			return true;
		}

	}
	//End Encryption

	public class Hash
	{

		//***********************************************
		// Start MD5 HASH
		//***********************************************
		public static byte[] HashStringMD5(string pstrPasswordToHash)
		{

			System.Text.UnicodeEncoding UEncode = new System.Text.UnicodeEncoding();
			System.Security.Cryptography.MD5 MD5creator = new System.Security.Cryptography.MD5CryptoServiceProvider();
			return(MD5creator.ComputeHash(UEncode.GetBytes(pstrPasswordToHash)));

		}

		public static bool CompareMD5(byte[] pHash1, byte[] pHash2)
		{
			// Compares only the first 16 bytes, the MD5 length; shorter arrays throw
			// IndexOutOfRangeException.
			for ( int i=0; i<16; i++)
			{
			    if (pHash1[i]  !=  pHash2[i])
				{
					return(false);
				}
			}
			return(true);
		}
	}
	//End Hash
}
