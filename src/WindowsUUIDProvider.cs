/*
 * Provides a per-machine ID kept in the Windows registry, stored AES-encrypted under a key built
 * from the machine's MachineGuid. RequestID starts GetKey on the principal path; if that key
 * cannot be opened, GetKey tries the fallback path, and if that also fails it reads MachineGuid
 * and writes a new encrypted ID through WriteKey. When a key is found and HasAccess passes, its ID
 * value is decrypted and sent through DispatchIDRecived, so listeners get the result and RequestID
 * ignores GetKey's return value.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EduUtils.Interface.DRM.Code.IDProviders;
using EduUtils.Interface.DRM.Common;
using UnityEngine;

public class WindowsUUIDProvider : IDProviderBase
{ 
    /// <summary>
    /// Both paths start with the hive name; GetRegistryKey and HasAccess strip everything up to the
    /// first backslash, while Registry.GetValue and SetValue take the full path.
    /// </summary>
    private static readonly string PrincipalRegistryKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\{5ba7d11e-08fb-450c-8af8-8efac04d19bc}";
    private static readonly string FallbackRegistryKey = "HKEY_CURRENT_USER\\Software\\Microsoft\\{5ba7d11e-08fb-450c-8af8-8efac04d19bc}";
    private static readonly string MachineGuidKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Cryptography";
 

    public override void RequestID()
    {
        GetKey(PrincipalRegistryKey);
    }

    /// <summary>
    /// Returns the decrypted ID, an empty string after a new ID was written, or INVALID_ID;
    /// exceptions are logged and rethrown.
    /// </summary>
    private string GetKey(string requestKey)
    {
        try
        {
            if (GetRegistryKey(Microsoft.Win32.RegistryHive.LocalMachine, requestKey, true) == null)
            {
                Debug.Log(requestKey + " is null");
                // Recursion goes at most one level: only the principal path retries, and the
                // fallback path moves on to creating a new ID.
                if (requestKey == PrincipalRegistryKey)
                {
                    return GetKey(FallbackRegistryKey);
                }
                else
                {
                    var machineGuidKey =GetRegistryKey(Microsoft.Win32.RegistryHive.LocalMachine, MachineGuidKey, false);
                    if (machineGuidKey != null)
                    {

                        if(WriteKey(PrincipalRegistryKey, machineGuidKey))
                        {
                            Debug.Log("Principal key created successfully");
                            // The empty string only signals creation; WriteKey has already
                            // dispatched the new ID.
                            return "";
                        }
                        else if (WriteKey(FallbackRegistryKey, machineGuidKey))
                        {
                            Debug.Log("Fallback key created successfully");
                            return "";
                        }
                        else
                        {
                            return INVALID_ID;
                        }
                    }
                    else
                    {
                        return INVALID_ID;
                    }

                }

            }
            if (HasAccess(requestKey))
            {
                Debug.Log(requestKey + " key exists and read/write given");
                // Registry.GetValue returns the INVALID_ID default when the ID value is missing
                // and null when the key does not exist; ?. turns that null into a null string.
                string id = Microsoft.Win32.Registry.GetValue(requestKey, "ID", INVALID_ID)?.ToString();
                if (string.IsNullOrEmpty(id))
                {
                    id = CreateNewUUID();
                }
                string machineGuid = GetMachineGuid();
                // DecryptUsingMachineGuid returns null on any failure, so null can be dispatched
                // and returned here.
                var decryptedID = DecryptUsingMachineGuid(id, machineGuid);
                Debug.Log("Decrypted ID: " + decryptedID);
                DispatchIDRecived(decryptedID);
                return decryptedID;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Read or Write access to the registry key is denied: " + ex.Message);
            throw;
        }
        return INVALID_ID;
    }

    /// <summary>
    /// Encrypts a new random GUID with the MachineGuid read from the opened key and stores the
    /// Base64 text as the ID value; it returns true or rethrows, and GetKey's handler then logs and
    /// rethrows again.
    /// </summary>
    private bool WriteKey(string requestKey, Microsoft.Win32.RegistryKey machineGuidKey)
    {
        try
        {
            string machineGuid = machineGuidKey.GetValue("MachineGuid").ToString();
            string id = Guid.NewGuid().ToString();
            string encryptedID = EncryptUsingMachineGuid(id, machineGuid);
            Microsoft.Win32.Registry.SetValue(requestKey, "ID", encryptedID);
            // Listeners receive the plain ID, as GetKey hands it on for a stored key.
            DispatchIDRecived(id);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Error writing to the registry key: " + e.Message);
            throw;
        }
    }

    /// <summary>
    /// Opens the Cryptography key read-only; a missing key, a missing value or any exception gives
    /// null.
    /// </summary>
    private string GetMachineGuid()
    {
        try
        {
            using (Microsoft.Win32.RegistryKey cryptographyKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Cryptography"))
            {
                if (cryptographyKey != null)
                {
                    object machineGuid = cryptographyKey.GetValue("MachineGuid");
                    if (machineGuid != null)
                    {
                        return machineGuid.ToString();
                    }
                }
            }

            return null;
        }
        catch (Exception e)
        {
            Console.WriteLine("Error retrieving MachineGuid: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Reverses EncryptUsingMachineGuid with the same derived key and IV and the default mode and
    /// padding of Aes.Create; bad Base64, a wrong key, bad padding or a null machineGuid all end in
    /// null through the catch.
    /// </summary>
    private string DecryptUsingMachineGuid(string encryptedValue, string machineGuid)
    {
        try
        {
            byte[] encryptedBytes = Convert.FromBase64String(encryptedValue);

            using (Aes aes = Aes.Create())
            {
                // The GUID is padded with spaces or cut to 32 characters to make a 256-bit key.
                aes.Key = Encoding.UTF8.GetBytes(machineGuid.PadRight(32).Substring(0, 32));
                aes.IV = new byte[16];

                using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                using (MemoryStream memoryStream = new MemoryStream(encryptedBytes))
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                using (StreamReader streamReader = new StreamReader(cryptoStream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error during decryption: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Encrypts the value's UTF-8 bytes and returns Base64; FlushFinalBlock writes the padded last
    /// block before the stream is read, and any failure returns null.
    /// </summary>
    private string EncryptUsingMachineGuid(string valueToEncrypt, string machineGuid)
    {
        try
        {
            byte[] valueBytes = Encoding.UTF8.GetBytes(valueToEncrypt);

            using (Aes aes = Aes.Create())
            {
                // Same derivation as in decryption: a 36-character hyphenated GUID string keeps
                // its first 32 characters, which as ASCII give 32 bytes.
                aes.Key = Encoding.UTF8.GetBytes(machineGuid.PadRight(32).Substring(0, 32));
                aes.IV = new byte[16];

                using (ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                using (MemoryStream memoryStream = new MemoryStream())
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(valueBytes, 0, valueBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error during encryption: " + e.Message);
            return null;
        }
    }



    /// <summary>
    /// Opens the stripped path under CurrentUser or LocalMachine as hive selects; any other hive
    /// gives null, as does OpenSubKey for a key that does not exist.
    /// </summary>
    private static Microsoft.Win32.RegistryKey GetRegistryKey(Microsoft.Win32.RegistryHive hive, string registryKey, bool writable)
    {
        // OpenSubKey takes the path below the hive, without the hive name.
        registryKey = registryKey.Substring(registryKey.IndexOf('\\') + 1);
        switch (hive)
        {
            case Microsoft.Win32.RegistryHive.CurrentUser:
                return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKey, writable);
            case Microsoft.Win32.RegistryHive.LocalMachine:
                return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKey, writable);
        }
        return null;
    }

    /// <summary>
    /// Writes, reads back and deletes a test value under the hive the path names; any exception
    /// counts as no access.
    /// </summary>
    private static bool HasAccess(string registryPath)
    {
        try
        {
            // Any path not starting with HKEY_LOCAL_MACHINE is opened under CurrentUser.
            var hive = registryPath.StartsWith("HKEY_LOCAL_MACHINE") ? Microsoft.Win32.Registry.LocalMachine : Microsoft.Win32.Registry.CurrentUser;
            using (var key = hive.OpenSubKey(registryPath.Substring(registryPath.IndexOf('\\') + 1), true))
            {
                if (key == null)
                    return false;

                key.SetValue("TestAccessValue", "TestData");
                object checkValue = key.GetValue("TestAccessValue");
                key.DeleteValue("TestAccessValue");

                return checkValue != null && checkValue.ToString() == "TestData";
            }
        }
        catch
        {
            return false;
        }
    }

    private string CreateNewUUID()
    {
        return System.Guid.NewGuid().ToString();
    }

    public override PlatformIDType GetIDType()
    {
        return PlatformIDType.Hardware_ID;
    }
}
