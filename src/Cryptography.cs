/*
 * The cipher of the Password settings ("password", "serial"): AES with a key built into the app, so
 * backups restore on another device. The text is Base64 of a random IV followed by the cipher text,
 * so it is safe inside JSON.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class Cryptography
{
    static readonly byte[] key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("PictogramsApp.Settings.Cipher"));

    public static string Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            byte[] all = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
            return Convert.ToBase64String(all);
        }
    }

    public static string Decrypt(string text)
    {
        byte[] all = Convert.FromBase64String(text);
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] iv = new byte[16];
            Buffer.BlockCopy(all, 0, iv, 0, 16);
            aes.IV = iv;
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(all, 16, all.Length - 16));
        }
    }
}
