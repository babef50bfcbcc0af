/*
 * Provides two ways to scramble data. FileConfuse XORs bytes in place with one fixed mask. The
 * other pair encrypts and decrypts strings with AES (Rijndael), using a key and IV held in static
 * fields. EncryptStringToBytes writes text through a CryptoStream into memory and returns the
 * bytes, and DecryptStringFromBytes reads them back as UTF-8. Both sides use the same KEY and IV,
 * so bytes decrypt only with the settings that produced them.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/** Csv文件格式类 */
public static class FileFormatter {

    private static byte[] KEY = new byte[16];
    private static byte[] IV = new byte[16];

    private const byte MASK_CODE = 0xAA; 

    /** 对文件的二进制数据进行按位异或加密 */
    public static void FileConfuse(byte[] bytes) {
        // XOR with a fixed mask undoes itself, so calling FileConfuse twice restores the bytes,
        // e.g. 0x0F becomes 0xA5 and then 0x0F again.
        for (int i = 0; i < bytes.Length; i++) {
            bytes[i] = (byte)(bytes[i] ^ MASK_CODE);
        }
    }

    #region AES加密解密相关代码
    public static byte[] EncryptStringToBytes(string plainText) {

        // Null or empty text logs an error and returns null rather than an empty array.
        if (string.IsNullOrEmpty(plainText)) {
            LogMgr.Log(ClientLogType.Error, "[FileFormatter.cs]EncryptStringToBytes(), Content is Empty.");
            return null;
        }
        byte[] encrypted;
        using (var rijAlg = Rijndael.Create()) {
            rijAlg.Key = KEY;
            rijAlg.IV = IV;//使用初始向量iv，加密数据会分组
            ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
            using (MemoryStream swEncrypt = new MemoryStream()) {

                using (CryptoStream csEncrypt = new CryptoStream(swEncrypt, encryptor, CryptoStreamMode.Write)) {
                    // Disposing the writer flushes it and closes the CryptoStream, which writes
                    // the final padded block. ToArray must come after that step, and it still
                    // works on the closed MemoryStream.
                    using (StreamWriter swWriter = new StreamWriter(csEncrypt)) {
                        swWriter.Write(plainText);
                    }
                    encrypted = swEncrypt.ToArray();
                }
            }
        }
        return encrypted;
    }
    public static string DecryptStringFromBytes(byte[] cipherText) {
        // Null or empty input logs an error and returns an empty string rather than null.
        if (cipherText == null || cipherText.Length <= 0) {
            LogMgr.Log(ClientLogType.Error, "[FileFormatter.cs]DecryptStringFromBytes(), Content is Empty");
            return string.Empty;
        }
        string plainText = string.Empty;
        using (var rijAlg = Rijndael.Create()) {
            rijAlg.Key = KEY;
            rijAlg.IV = IV;
            ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
            using (MemoryStream msDecrypt = new MemoryStream(cipherText)) {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                    // Reading as UTF-8 matches the StreamWriter's default UTF-8 encoding on the
                    // encrypt side.
                    using (StreamReader srReader = new StreamReader(csDecrypt, System.Text.Encoding.UTF8)) {
                        plainText = srReader.ReadToEnd();
                    }
                }
            }
        }
        return plainText;
    } 
    #endregion
}
