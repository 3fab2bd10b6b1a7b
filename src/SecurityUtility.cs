/*
 * Signs a file by hashing its contents with SHA-256, protecting the hash with DPAPI through
 * ProtectedData, and storing the result base64-encoded in a side file. The file can later be
 * checked against that signature. EncryptAshEMVFile and CheckAshEMVFile both go through
 * ComputeHashData and DPapiFilePath, so they must agree on the file path and on the scope value: 1
 * selects the current user and any other value the local machine. Most errors are logged through
 * Helper.WriteLog and answered with false.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace PRUtility 
{
    public class SecurityUtility  
    {

        public SecurityUtility()
		{
		}

        #region Private Methode's 

        /// <summary>
        /// Inserts the suffix before the last '.' in the whole path string, so "data.txt" gives
        /// "datas.txt". A path with no '.' makes Insert throw.
        /// </summary>
        private static string DPapiFilePath(string FilePath)
        {
            return FilePath.Insert(FilePath.LastIndexOf('.'), SignatureSuffix);
        }

        #region Encrypt/Decrypt file content 

        private static byte[] DecryptData(byte[] Buffer, DataProtectionScope Scope)
        {
            if (Buffer.Length == 0) throw new ArgumentException("Buffer");
            if (Buffer == null) throw new ArgumentNullException("Buffer");

            // placeholder entropy value
            byte[] Salt = new byte[] { 0, 0, 0, 0 };
            // Unprotect must receive the same entropy bytes that Protect used in
            // EncryptDataToStream.
            return ProtectedData.Unprotect(Buffer, Salt, Scope);
        }

        /// <summary>
        /// Returns the protected bytes as base64, or an empty string, after logging, when Protect
        /// fails.
        /// </summary>
        private static string EncryptDataToStream(byte[] Buffer, DataProtectionScope Scope)
        {
            if (Buffer.Length == 0) throw new ArgumentException("Buffer");
            if (Buffer == null) throw new ArgumentNullException("Buffer");

            // placeholder entropy value
            byte[] Salt = new byte[] { 0, 0, 0, 0 };

            try
            {
                byte[] EncryptedData = ProtectedData.Protect(Buffer, Salt, Scope);
                return System.Convert.ToBase64String(EncryptedData);
            }
            catch (Exception ex)
            {
                PRUtility.Helper.WriteLog("EncryptDataToStream function failed with error: " + ex.Message);
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Returns the SHA-256 of the whole file, or null if the file is missing or cannot be
        /// read.
        /// </summary>
        private static byte[] ComputeHashData(string FilePath)
        {
            byte[] allBytes = null;

            if (!System.IO.File.Exists(FilePath))
            {
                PRUtility.Helper.WriteLog("File is not exists - " + FilePath);
                return null;
            }

            FileStream fs = null;
            try
            {
                fs = new FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                // The whole file is read into one buffer sized from its length. The loop repeats
                // because Read may return fewer bytes than asked.
                int toRead = (int)fs.Length;

                allBytes = new byte[toRead];

                int read;
                int off = 0;

                while ((read = fs.Read(allBytes, off, toRead - off)) > 0)
                    off += read;
            }
            catch (Exception ex)
            {
                PRUtility.Helper.WriteLog("Error on read File " + FilePath + " :" + ex.Message);
                return null;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            SHA256 sha256 = new SHA256Managed();

            return sha256.ComputeHash(allBytes);
        }
        #endregion

        private static readonly string SignatureSuffix = "s";

        #region Public methode's

        /// <summary>
        /// Writes the signature file next to FilePath and replaces any earlier one. Err is set only
        /// when protection fails. A missing or unreadable file gives a null hash, which throws in
        /// EncryptDataToStream; the catch logs that and returns false.
        /// </summary>
        public static bool EncryptAshEMVFile(string FilePath, out string Err , int protectionScope = 2)
        {
            Err = "";
            try
            {

                DataProtectionScope Scope = protectionScope == 1 ? DataProtectionScope.CurrentUser : DataProtectionScope.LocalMachine;
                byte[] hashValue = ComputeHashData(FilePath);
                string base64EncryptData = EncryptDataToStream(hashValue, Scope);

                if (string.IsNullOrEmpty(base64EncryptData))
                {
                    Err = Err + "ERROR: Signature is not created";
                    return false;
                }

                FileStream fsEncryptFile = new FileStream(DPapiFilePath(FilePath),
        FileMode.Create, FileAccess.Write);
                

                if (fsEncryptFile.CanWrite)
                {
                    // Base64 text is ASCII, so its character count equals the number of bytes
                    // written.
                    fsEncryptFile.Write(Encoding.ASCII.GetBytes(base64EncryptData), 0, base64EncryptData.Length);
                }
                fsEncryptFile.Close();

                return true;
            }
            catch (Exception ex)
            {
                PRUtility.Helper.WriteLog("Encrypt failed with error : " + ex.Message);

                return false;
            }

        }

        /// <summary>
        /// Must use the same scope value as the signing call, otherwise Unprotect fails. A missing
        /// signature file, or a file that is missing or cannot be read, returns false, while a
        /// corrupt signature file throws.
        /// </summary>
        public static bool CheckAshEMVFile(string FilePath, out string Err , int protectionScope = 2)
        {
            Err = "";

            byte[] allBytes = null;
            byte[] hashValue = ComputeHashData(FilePath);

            // Both missing cases return false with Err left empty; Err is never set to anything
            // else in this method.
            if ((hashValue == null) || !File.Exists(DPapiFilePath(FilePath))) return false;

            FileStream fs = new FileStream(DPapiFilePath(FilePath),
                                           FileMode.Open, FileAccess.Read);
            try
            {
                int toRead = (int)fs.Length;

                allBytes = new byte[toRead];

                int read;
                int off = 0;

                while ((read = fs.Read(allBytes, off, toRead - off)) > 0)
                    off += read;
            }
            finally
            {
                fs.Close();
            }

            // The side file holds base64 text, which is decoded back to the protected bytes before
            // Unprotect.
            byte[] readBuffer = System.Convert.FromBase64String(Encoding.ASCII.GetString(allBytes));
            
            DataProtectionScope Scope = protectionScope == 1 ? DataProtectionScope.CurrentUser : DataProtectionScope.LocalMachine;
            byte[] decryptedHash = DecryptData(readBuffer, Scope);

            bool isEqual = true;

            // Every byte is compared without stopping early, over the length of the decrypted
            // hash.
            for (int i = 0; i < decryptedHash.Length; i++)
            {
                // Debug.WriteLine calls are kept only in builds with DEBUG defined; each prints
                // the decrypted byte with the recomputed byte as its category.
                System.Diagnostics.Debug.WriteLine(decryptedHash[i].ToString(), hashValue[i].ToString());

                if (decryptedHash[i] != hashValue[i])
                    isEqual = false;
            }

            return isEqual;
        }

        

        #endregion
    }

}
