using System;

using MobileEncryptionClassLibrary;
using NorroLin;

namespace EncryptionExample
{
    /// <summary>
    /// Encrypts the file named on the command line, decrypts it again, compares the two files'
    /// MD5 hashes and prints the current UTC time read through Win32API.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: EncryptionExample.exe <file> <password>");
                return 2;
            }
            string strEncrypted = args[0] + ".enc";
            string strDecrypted = args[0] + ".dec";

            Encryption oEncryption = new Encryption();
            oEncryption.InputFile = args[0];
            oEncryption.OutputFile = strEncrypted;
            oEncryption.Password = args[1];
            oEncryption.EncryptFileRijndael();
            Encryption.DecryptFileRijndael(strEncrypted, strDecrypted, args[1]);

            bool bSame = Hash.CompareMD5(HashFile(args[0]), HashFile(strDecrypted));
            Console.WriteLine("encrypted: " + strEncrypted);
            Console.WriteLine("decrypted: " + strDecrypted + (bSame ? " (MD5 matches the original)" : " (MD5 DIFFERS from the original)"));

            SYSTEMTIME stNow = new SYSTEMTIME();
            double dVariantTime = 0;
            Win32API.GetSystemTime(ref stNow);
            Win32API.SystemTimeToVariantTime(ref stNow, ref dVariantTime);
            Console.WriteLine(String.Format("UTC {0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}, variant time {6}",
                stNow.wYear, stNow.wMonth, stNow.wDay, stNow.wHour, stNow.wMinute, stNow.wSecond, dVariantTime));
            return bSame ? 0 : 1;
        }

        /// <summary>
        /// Hash.HashStringMD5 of the file's bytes, read as Latin-1 text.
        /// </summary>
        static byte[] HashFile(string pstrPath)
        {
            return Hash.HashStringMD5(System.Text.Encoding.GetEncoding(28591).GetString(System.IO.File.ReadAllBytes(pstrPath)));
        }
    }
}
