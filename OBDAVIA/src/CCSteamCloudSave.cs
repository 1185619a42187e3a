/*
 * Keeps the save game as UTF-8 text in one Steam Cloud file. load sizes a buffer with GetFileSize
 * and decodes only the bytes that FileRead returned, and save encodes the JSON and writes it.
 * Without Steam, load returns an empty string and save does nothing.
 */
using Steamworks;
using System.Text;

public class CCSteamCloudSave : CCCloudSave
{
    public string load()
    {
        if (SteamManager.Initialized)
        {
            var buffer = new byte[SteamRemoteStorage.GetFileSize("ccsavegame.dat")];
            var sz = SteamRemoteStorage.FileRead("ccsavegame.dat", buffer, buffer.Length);
            return  Encoding.UTF8.GetString(buffer, 0, sz);
        }

        return string.Empty;
    }

    public void save(string json)
    {
        if (SteamManager.Initialized)
        {
            var bytes = new byte[Encoding.UTF8.GetByteCount(json)];
            Encoding.UTF8.GetBytes(json, 0, json.Length, bytes, 0);
            SteamRemoteStorage.FileWrite("ccsavegame.dat", bytes, bytes.Length);
        }
    }
}
