/*
 * Turns a fixed list of PlayerPrefs keys into an encrypted Base64 save code and back. Awake loads
 * the allowed keys from the PlayerPrefsKeys text resource; SerializePlayerPrefs writes the keys
 * that are present to JSON and Encrypt protects that text, while Decrypt and
 * DeserializePlayerPrefs reverse the path and write back only allowed keys. Encrypt and Decrypt
 * derive the same AES key and IV from the passphrase, and a code is a 32-byte HMAC-SHA256 tag
 * followed by the AES ciphertext. Both directions rely on Awake having loaded the key list first.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PlayerPrefsEncryption : MonoBehaviour
{
    private const string Salt = "SAVE_SALT_PLACEHOLDER";
    private List<string> _playerPrefsKeys = new List<string>();

    private void Awake()
    {
        // Load the list of PlayerPrefs keys from the text file.
        LoadKeys();
    }

private void LoadKeys()
{
    // Simply load the file.  Don't use AssetDatabase here.
    TextAsset keyFile = Resources.Load<TextAsset>("PlayerPrefsKeys");

    if (keyFile != null)
    {
        // Splitting on both CR and LF handles either line-ending style; the empty pieces between
        // CR and LF are dropped, and each key is trimmed.
        _playerPrefsKeys = keyFile.text.Split(new[] { '\r', '\n' },
            StringSplitOptions.RemoveEmptyEntries)
            .Select(key => key.Trim()).ToList();
    }
    else
    {
        // Without the resource the list stays empty, so serializing yields {} and every imported
        // key is ignored.
        Debug.LogError("PlayerPrefsKeys.txt not found in Resources!");
    }
}


    /// <summary>
    /// Only listed keys that exist are exported; Health 75 and livesCount 1, if both are listed,
    /// become {"Health":75,"livesCount":1}.
    /// </summary>
    public string SerializePlayerPrefs()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        foreach (string key in _playerPrefsKeys)
        {
            if (PlayerPrefs.HasKey(key))
            {
                // PlayerPrefs has no type query, so getting the sentinel default back marks a key
                // with no string stored, and that key is read with GetInt instead.
                string value = PlayerPrefs.GetString(key, "__THIS_KEY_DOES_NOT_EXIST__"); // Get the value
                if(value =="__THIS_KEY_DOES_NOT_EXIST__")
                    data.Add(key, PlayerPrefs.GetInt(key));
                else if (value == "")
                {
                    data.Add(key, "");
                }
                else
                    data.Add(key, value);
            }
        }
        return JsonConvert.SerializeObject(data);
    }

    public void DeserializePlayerPrefs(string jsonData)
    {
        try
        {
            JObject json = JObject.Parse(jsonData);

            foreach (var pair in json)
            {
                string key = pair.Key;
                JToken value = pair.Value;

                if (_playerPrefsKeys.Contains(key))
                {
                    // Whole numbers arrive as JSON integers; reading them as long lets values
                    // outside int range, such as 3000000000, be logged and skipped instead of
                    // wrapped.
                    if (value.Type == JTokenType.Integer)
                    {
                        long longValue = value.Value<long>();
                        if (longValue >= int.MinValue && longValue <= int.MaxValue)
                        {
                            PlayerPrefs.SetInt(key, (int)longValue);
                        }
                        else
                        {
                            Debug.LogError($"Integer overflow for key '{key}'.");
                        }
                    }
                    else if (value.Type == JTokenType.String)
                    {
                        PlayerPrefs.SetString(key, value.Value<string>());
                    }
                }
                else
                {
                    Debug.LogWarning($"Ignoring unknown PlayerPrefs key: {pair.Key}");
                }
            }

            // Any exception, malformed JSON included, jumps to the catch and logs, so this flush
            // is reached only after a full pass.
            PlayerPrefs.Save();
        }
        catch (Exception e)
        {
            Debug.LogError("Error deserializing PlayerPrefs: " + e.Message);
        }
    }

    /// <summary>
    /// Returns Base64 of the HMAC tag followed by the ciphertext, or null on any failure, which
    /// callers check.
    /// </summary>
    public string Encrypt(string data, string passphrase)
    {
        try
        {
            DeriveKeyAndIV(passphrase, out byte[] key, out byte[] iv);

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer and then the CryptoStream flushes the text and
                        // writes the final padded block, so the bytes are read only after both
                        // using blocks close.
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(data);
                        }
                    }

                    // AES in its default CBC mode with PKCS7 padding fills 16-byte blocks: 20
                    // bytes of UTF-8 text become 32 ciphertext bytes, 64 bytes with the tag, and
                    // 88 Base64 characters.
                    byte[] encryptedBytes = msEncrypt.ToArray();
                    // The tag covers only the ciphertext and is keyed with the same 32-byte key as
                    // AES.
                    byte[] hmac = CalculateHMAC(key, encryptedBytes);

                    byte[] combined = new byte[hmac.Length + encryptedBytes.Length];
                    Buffer.BlockCopy(hmac, 0, combined, 0, hmac.Length);
                    Buffer.BlockCopy(encryptedBytes, 0, combined, hmac.Length, encryptedBytes.Length);

                    return Convert.ToBase64String(combined);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Encryption error: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Returns the decrypted JSON text, or null when the Base64 is invalid, the tag does not match,
    /// or decryption throws.
    /// </summary>
    public string Decrypt(string encryptedData, string passphrase)
    {
        try
        {
            DeriveKeyAndIV(passphrase, out byte[] key, out byte[] iv);

            byte[] encryptedBytesWithHmac = Convert.FromBase64String(encryptedData);

            // 32 bytes is the HMAC-SHA256 length; input shorter than that makes the array size
            // negative, which throws and leads to the null return.
            byte[] hmac = new byte[32];
            byte[] encryptedBytes = new byte[encryptedBytesWithHmac.Length - hmac.Length];

            Buffer.BlockCopy(encryptedBytesWithHmac, 0, hmac, 0, hmac.Length);
            Buffer.BlockCopy(encryptedBytesWithHmac, hmac.Length, encryptedBytes, 0, encryptedBytes.Length);

            // The tag is checked before decrypting, so a code made with another passphrase or
            // altered after export is rejected here and yields no text.
            if (!VerifyHMAC(key, encryptedBytes, hmac))
            {
                Debug.LogError("HMAC verification failed. Data may be corrupted or tampered with.");
                return null;
            }

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(encryptedBytes))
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
        catch (Exception e)
        {
            Debug.LogError("Decryption error: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Key and IV come from one PBKDF2 stream, the first 32 bytes and then the next 16; changing
    /// the salt, iteration count, hash or this order makes every existing save code undecryptable.
    /// </summary>
    private void DeriveKeyAndIV(string passphrase, out byte[] key, out byte[] iv)
    {
        var deriveBytes = new Rfc2898DeriveBytes(passphrase, Encoding.UTF8.GetBytes(Salt), 10000, HashAlgorithmName.SHA256);
        key = deriveBytes.GetBytes(32);
        iv = deriveBytes.GetBytes(16);
    }

    private byte[] CalculateHMAC(byte[] key, byte[] data)
    {
        using (var hmac = new HMACSHA256(key))
        {
            return hmac.ComputeHash(data);
        }
    }

    private bool VerifyHMAC(byte[] key, byte[] data, byte[] receivedHmac)
    {
        byte[] calculatedHmac = CalculateHMAC(key, data);
        // FixedTimeEquals also returns false when the lengths differ.
        return CryptographicOperations.FixedTimeEquals(calculatedHmac, receivedHmac);
    }
}
