/*
 * Persists string values under named keys, one file per key in Application.persistentDataPath,
 * Base64-encoding the value on write and decoding it on read. SetKey, GetKey and Exists all
 * normalize a key the same way, trimming it and turning spaces into underscores, then check it
 * with IsAlphanumeric before building the path, so a key stored by SetKey is found by the other
 * two.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;
using EduUtils.Common;

public static class AndroidSecondaryStorage
{
    private static string GetStoragePath()
    {
        return Application.persistentDataPath;
    }

    public static void SetKey(string name, string value)
    {
        // For example "  high score " becomes "high_score"; a name that is empty after trimming
        // fails the check below, because the pattern needs at least one character.
        string keyName = name.Trim().Replace(' ', '_');
        if (!IsAlphanumeric(keyName))
        {
            throw new FormatException($"The key name '{keyName}' contains non-alphanumeric characters. " +
                                      "It must only contain A-Z, a-z, 0-9.");
        }
        string filePath = Path.Combine(GetStoragePath(), keyName);
        string base64Value = StringUtils.Base64Encode(value);
        try
        {
            string directoryPath = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directoryPath)) 
            {
                Directory.CreateDirectory(directoryPath);
            }
            File.WriteAllText(filePath, base64Value);
        }
        catch (IOException ex)
        {
            // Only IOException is caught and logged, so the call returns without storing anything;
            // other exceptions such as UnauthorizedAccessException reach the caller.
            Debug.LogError($"Failed to write file {filePath}: {ex.Message}");
        }
    }
    
    public static string GetKey(string name, string defaultValue)
    {
        string keyName = name.Trim().Replace(' ', '_');
        if (!IsAlphanumeric(keyName))
        {
            throw new FormatException($"The key name '{keyName}' contains non-alphanumeric characters. " +
                                      "It must only contain A-Z, a-z, 0-9.");
        }
        string filePath = Path.Combine(GetStoragePath(), keyName);
        // A missing file, a read error or content that fails to decode all fall back to
        // defaultValue, so callers can't tell these cases apart.
        if (File.Exists(filePath))
        {
            try
            {
                string base64Content = File.ReadAllText(filePath);
                string decodedString = StringUtils.Base64Decode(base64Content);
                return decodedString;
            }
            catch (IOException ex)
            {
                Debug.LogError($"Failed to read file {filePath}: {ex.Message}");
            }
            catch (FormatException ex)
            {
                Debug.LogError($"Failed to decode Base64 content from {filePath}: {ex.Message}");
            }
        }
        return defaultValue;
    }
    
    public static bool IsAlphanumeric(string input)
    {
        // Underscore and hyphen are accepted as well as letters and digits, which the
        // space-to-underscore replacement relies on.
        string pattern = @"^[a-zA-Z0-9_-]+$";
        return Regex.IsMatch(input, pattern);
    }
    
    public static bool Exists(string name)
    {
        string keyName = name.Trim().Replace(' ', '_');
        if (!IsAlphanumeric(keyName))
        {
            throw new FormatException($"The key name '{name}' contains non-alphanumeric characters. " +
                                      "It must only contain A-Z, a-z, 0-9.");
        }
        // Only checks that the file is there; its content is neither read nor decoded.
        return File.Exists(Path.Combine(GetStoragePath(), keyName));
    }
}
