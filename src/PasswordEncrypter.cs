/*
 * Encrypts and decrypts bytes or strings with Rijndael, whose key and IV both come from a password
 * and salt through PBKDF2 (Rfc2898DeriveBytes, 1000 iterations). The string methods UTF-8 encode,
 * encrypt and Base64 encode, and the decrypt path undoes each step in reverse. Since key and IV
 * are re-derived on every call, decryption needs the same salt and password that were used to
 * encrypt.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class PasswordEncrypter
{
    // ---- Property ----

    public const string LUA_SALT = "LUA_SALT_PLACEHOLDER";
    public const string LUA_PASS = "LUA_PASSWORD_PLACEHOLDER";

    // ------------------------------------------------
    // Function

    public static byte[] EncryptByte(byte[] source, string saltString, string password)
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        byte[] key, iv;
        
        // With the RijndaelManaged defaults (256-bit key, 128-bit block), this derives a 32-byte
        // key and a 16-byte IV.
        GenerateKeyFromPassword(saltString, password, rijndael.KeySize, rijndael.BlockSize, out key, out iv);
        rijndael.Key = key;
        rijndael.IV = iv;

        var rtv = rijndael.CreateEncryptor();
        // The default CBC mode and PKCS7 padding round the output up to whole 16-byte blocks, so
        // 20 input bytes give 32.
        var result = rtv.TransformFinalBlock(source, 0, source.Length);
        rtv.Dispose();
        
        return result;
    }

    public static byte[] DecryptByte(byte[] source, string saltString, string password)
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        byte[] key, iv;
        
        GenerateKeyFromPassword(saltString, password, rijndael.KeySize, rijndael.BlockSize, out key, out iv);
        rijndael.Key = key;
        rijndael.IV = iv;
        
        var rtv = rijndael.CreateDecryptor();
        // If the salt, password or data do not match those used to encrypt, the padding check can
        // fail with a CryptographicException.
        var result = rtv.TransformFinalBlock(source, 0, source.Length);
        rtv.Dispose();
        
        return result;
    }

    public static string EncryptString(string sourceString, string saltString, string password)
    {
        //文字列をバイト型配列に変換する
        byte[] sourceBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);
        //暗号化したいバイト型配列、暗号化キー、暗号化する際のベクタを指定して暗号化
        byte[] encryptedBytes = EncryptByte(sourceBytes, saltString, password);
        //byte型配列からBase64形式の文字列に変換
        return System.Convert.ToBase64String(encryptedBytes);
    }

    public static string DecryptString(string sourceString, string saltString, string password)
    {
        //Base64形式の文字列からbyte型配列に変換する
        byte[] sourceBytes = System.Convert.FromBase64String(sourceString);
        //復号化したいバイト型配列、暗号化キー、暗号化するときに使ったベクタを指定して復号化
        byte[] decryptedBytes = DecryptByte(sourceBytes, saltString, password);
        //バイト型配列から文字列に変換して返す
        return System.Text.Encoding.UTF8.GetString(decryptedBytes);
    }

    private static void GenerateKeyFromPassword(string saltString, string password, int keySize, int blockSize, out byte[] key, out byte[] iv)
    {
        byte[] saltBytes = System.Text.Encoding.UTF8.GetBytes(saltString);
        Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, saltBytes);
        // The iteration count is part of the derivation, so changing it makes earlier ciphertext
        // undecryptable.
        rfc.IterationCount = 1000;
        key = rfc.GetBytes(keySize / 8);
        // The IV is the stream bytes that follow the key, so swapping these two calls changes both
        // values.
        iv = rfc.GetBytes(blockSize / 8);
    }
}
