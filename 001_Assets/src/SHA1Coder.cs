/*
 * Returns the SHA-1 hash of input followed by key, as UTF-8, written as 40 lowercase hex
 * characters. Any exception gives string.Empty.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class SHA1Coder {

    public static string SHA1Encrypt(string input,string key)
    {
        try
        {
            SHA1 sha1 = new SHA1CryptoServiceProvider();

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(input + key);

            byte[] hash = sha1.ComputeHash(bytes);

            string returnvalue = BitConverter.ToString(hash);

            // BitConverter gives uppercase byte pairs such as "A1-B2"; removing the dashes and
            // lowering the case turns the 20 bytes into 40 characters.
            returnvalue = returnvalue.Replace("-",string.Empty).ToLower();
            
            return returnvalue;
        }
        catch(Exception)
        {
            return string.Empty;
        }
    }

}
