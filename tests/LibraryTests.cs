/*
 * Exercises the library calls directly, with no forms: Rijndael file encryption through the
 * property-driven instance call and the static calls, the rule that turns a password into a key,
 * fault reporting, the MD5 helpers, the assembly path and the recursive folder listing. The file
 * tests start from Env.Reset and work in the scratch folder it returns.
 */
using System;
using System.IO;

using MobileEncryptionClassLibrary;
using NorroLin;
using Xunit;

namespace CompactLocker.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void InstanceEncryptionAndStaticDecryptionGiveTheFileBack()
        {
            string strScratch = Env.Reset();
            string strPlain = Env.Write(strScratch, "plain.txt", "The quick brown fox jumps over the lazy dog.");
            Encryption encryption = new Encryption();
            encryption.InputFile = strPlain;
            encryption.OutputFile = strPlain + ".enc";
            encryption.Password = "secret" + AppConst.SaltValue;
            // The instance call takes its input, output and password only from the three
            // properties, so they must all be set before it runs.
            encryption.EncryptFileRijndael();
            Assert.NotEqual(File.ReadAllBytes(strPlain), File.ReadAllBytes(strPlain + ".enc"));

            // The static decryption returns true on success, and its output must match the plain
            // file byte for byte.
            Assert.True(Encryption.DecryptFileRijndael(strPlain + ".enc", strPlain + ".dec", "secret" + AppConst.SaltValue));
            Assert.Equal(File.ReadAllBytes(strPlain), File.ReadAllBytes(strPlain + ".dec"));

            // A wrong password fails, and leaves both files free for the next try.
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(delegate { Encryption.DecryptFileRijndael(strPlain + ".enc", strPlain + ".dec", "wrong"); });
            Assert.True(Encryption.DecryptFileRijndael(strPlain + ".enc", strPlain + ".dec", "secret" + AppConst.SaltValue));
            Assert.Equal(File.ReadAllBytes(strPlain), File.ReadAllBytes(strPlain + ".dec"));
        }

        [Fact]
        public void KeyIsTheFirstEightCharactersWithShortPasswordsPaddedByDigits()
        {
            string strScratch = Env.Reset();
            string strPlain = Env.Write(strScratch, "plain.txt", "padding rule");
            // Only the first eight characters of the password make the key, so "abcdefgh-long" and
            // "abcdefgh" give the same key and the text comes back.
            Assert.True(Encryption.EncryptFileRijndael(strPlain, strPlain + ".1", "abcdefgh-long"));
            Assert.True(Encryption.DecryptFileRijndael(strPlain + ".1", strPlain + ".2", "abcdefgh"));
            Assert.Equal("padding rule", File.ReadAllText(strPlain + ".2"));

            // A shorter password is filled with digits: "ab" is six characters short, and its key
            // is the one made by "ab012345", so the six added digits run from 0 to 5.
            Assert.True(Encryption.EncryptFileRijndael(strPlain, strPlain + ".3", "ab"));
            Assert.True(Encryption.DecryptFileRijndael(strPlain + ".3", strPlain + ".4", "ab012345"));
            Assert.Equal("padding rule", File.ReadAllText(strPlain + ".4"));
        }

        [Fact]
        public void EncryptionOfAMissingFileIsFalseAndOtherFaultsBecomeBaseException()
        {
            string strScratch = Env.Reset();
            // A missing input file is reported by a false result, not by an exception.
            Assert.False(Encryption.EncryptFileRijndael(Path.Combine(strScratch, "none"), Path.Combine(strScratch, "out"), "pw"));
            string strPlain = Env.Write(strScratch, "plain.txt", "x");
            // A null password is one of the other faults, and it surfaces as BaseException rather
            // than as false.
            Assert.Throws<BaseException>(delegate { Encryption.EncryptFileRijndael(strPlain, strPlain + ".enc", null); });
        }

        [Fact]
        public void Md5HashOfTheUnicodeTextAndItsComparison()
        {
            byte[] abHash = Hash.HashStringMD5("abc");
            Assert.Equal("ce1473cf80c6b3fda8e3dfc006adc315", BitConverter.ToString(abHash).Replace("-", "").ToLower());
            Assert.True(Hash.CompareMD5(abHash, Hash.HashStringMD5("abc")));
            Assert.False(Hash.CompareMD5(abHash, Hash.HashStringMD5("abd")));
        }

        [Fact]
        public void AssemblyPathIsTheRealFolderOfNorroLin()
        {
            // GetAssemblyPath must be the folder the assembly was loaded from, taken from its
            // CodeBase URI turned into a local path.
            Assert.Equal(Path.GetDirectoryName(new Uri(typeof(Common).Assembly.CodeBase).LocalPath), Common.GetAssemblyPath());
            Assert.True(File.Exists(Path.Combine(Common.GetAssemblyPath(), "NorroLin.dll")));
        }

        [Fact]
        public void RecursiveListingPutsDeeperFilesFirstAndRefusesAMissingFolder()
        {
            string strScratch = Env.Reset();
            Env.Write(strScratch, "top.txt", "1");
            Env.Write(Path.Combine(strScratch, "a", "b"), "deep.txt", "2");
            Assert.Equal(new string[] { "deep.txt", "top.txt" },
                         Common.IterateDirectoryRecursive(strScratch).ConvertAll(delegate(FileInfo f) { return f.Name; }).ToArray());
            // Listing the subfolder a does not reach back up to top.txt in its parent.
            Assert.Empty(Common.IterateDirectoryRecursive(Path.Combine(strScratch, "a")).FindAll(delegate(FileInfo f) { return f.Name == "top.txt"; }));
            Assert.Throws<DirectoryNotFoundException>(delegate { Common.IterateDirectoryRecursive(Path.Combine(strScratch, "none")); });
        }
    }
}
