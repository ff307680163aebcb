/*
 * Turns a password into Base64 text holding the SHA-512 digest of its UTF-8 bytes followed by a
 * fixed five-byte salt, with the salt appended. A candidate password is checked by hashing it
 * again and comparing the two strings.
 */
using System.Text;
using System.Net.Sockets;
using System;
using System.Security.Cryptography;


namespace DataBaseTest
{
    static class PassHash
    {
        //hashes a given password and returns (hashed + salt [5 bytes]) in base-64, ascii string format
        public static string HashPass(string password)
        {
            // The salt is identical on every call, so equal passwords always produce equal output,
            // which CheckPass's string comparison relies on.
            byte[] saltByte = { 1, 2, 3, 4, 5 };
            byte[] passByte = Encoding.UTF8.GetBytes(password);
            byte[] toHashBuffer = new byte[passByte.Length + saltByte.Length];
            Array.Copy(passByte, toHashBuffer, passByte.Length);
            for (int i = 0; i < saltByte.Length; i++) toHashBuffer[passByte.Length + i] = saltByte[i];//append salt
            byte[] hashedBuffer = new SHA512Managed().ComputeHash(toHashBuffer);
            // SHA-512 yields 64 bytes, so the result is 69 bytes, which Base64 encodes as 92
            // characters.
            byte[] hashedAndSalted = new byte[hashedBuffer.Length + saltByte.Length];
            Array.Copy(hashedBuffer, hashedAndSalted, hashedBuffer.Length);
            for (int i = 0; i < saltByte.Length; i++) hashedAndSalted[hashedBuffer.Length + i] = saltByte[i];//append salt
            return Convert.ToBase64String(hashedAndSalted);  //encode as base-64 string
        }
        //checks if password hashes to a cipher matching the input cipher
        public static bool CheckPass(string testPass, string hashedPass)
        {
            byte[] allBytes = Convert.FromBase64String(hashedPass);
            int saltSize = 64;
            byte[] hash = new byte[allBytes.Length - saltSize];
            for (int i = 0; i < hash.Length; i++) hash[i] = allBytes[saltSize + i];
            
            // True exactly when hashing testPass reproduces hashedPass character for character.
            return (HashPass(testPass) == hashedPass);
        }
    }
}
