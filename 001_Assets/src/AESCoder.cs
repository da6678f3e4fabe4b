/*
 * Encrypts a string to Base64 and decrypts it back with AES, using the first 16 characters of the
 * key as the AES key. AESEncrypt writes the text as UTF-8 through a CryptoStream into memory.
 * AESDecrypt reverses this by reading the decoded bytes back through a decrypting stream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class AESCoder
{
    public static string AESEncrypt(string input,string key)
    {
        if (string.IsNullOrEmpty(input))
        {
            // Empty or null input gives null, while a key that is too short gives string.Empty, so
            // callers can tell the two cases apart.
            return null;
        }

        if(key.Length < 16)
        {
            return string.Empty;
        }

        // Sixteen ASCII characters give 16 bytes, which is a 128-bit AES key; any characters after
        // the sixteenth are ignored.
        byte[] keyBytes = Encoding.UTF8.GetBytes(key.Substring(0, 16));

        using (Aes aes = Aes.Create())
        {
            aes.Key = keyBytes;

            // In ECB mode each 16-byte block is encrypted on its own, so the IV passed below plays
            // no part and AESDecrypt needs none.
            aes.Mode = CipherMode.ECB;

            ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(input);
                    }

                    // This is read only after the writer's using block has ended, because
                    // disposing the writer flushes the CryptoStream and writes the padded final
                    // block.
                    byte[] encrypted = msEncrypt.ToArray();

                    return Convert.ToBase64String(encrypted);
                }
            }
        }
    }

    public static string AESDecrypt(string input, string key)
    {
        if (string.IsNullOrEmpty(input))
        {
            return null;
        }

        // Input that is not valid Base64 throws here.
        byte[] encrypted = Convert.FromBase64String(input);

        // There is no length check in this method, so a key shorter than 16 characters makes
        // Substring throw.
        byte[] keyBytes = Encoding.UTF8.GetBytes(key.Substring(0,16));

        using (Aes aes = Aes.Create())
        {
            aes.Key = keyBytes;

            aes.Mode = CipherMode.ECB;

            ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

            using (MemoryStream msDecrypt = new MemoryStream(encrypted))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        return srDecrypt.ReadToEnd();
                    }
                }
            }
        }
    }

}
