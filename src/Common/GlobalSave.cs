/*
 * Persists user data and game progress through PlayerPrefs and encrypted files in the cache
 * folder. User data goes to PlayerPrefs as encrypted JSON. Game, battle and character state go to
 * separate files as XML bytes encrypted by PasswordEncrypter, and a SHA-256 hex digest of the game
 * data is kept in PlayerPrefs as a check. SaveGameData first copies the current files and digest
 * to the _1 backup names. LoadGameData tries the primary set, falls back to that backup when the
 * digest does not match or loading throws, and resets to defaults if both fail.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;

namespace Common
{
    public static class GlobalSave
    {
        /// <summary>
        /// Written into userData.m_version on every SaveUserData; LoadUserData does not read it
        /// back.
        /// </summary>
        public const uint CURRENT_SAVE_VERSION = 0x00010000;
      
        /// <summary>
        /// Every encrypt and decrypt call in this class passes this same salt and password pair.
        /// </summary>
        public const string ENC_SAVE_SALT = "SAVE_SALT_PLACEHOLDER";
        public const string ENC_SAVE_PASS = "SAVE_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// USER_DATA_KEY and HASH_DATA_KEY name PlayerPrefs entries, while the comeback, battle and
        /// chara keys name files under SystemIO.GetCacheFolder().
        /// </summary>
        public const string USER_DATA_KEY = "DnejPf5I";
        public const string COMEBACK_DATA_KEY = "6r4lTEK8";
        public const string BATTLE_DATA_KEY = "dmvRI2gr";
        public const string CHARA_DATA_KEY = "I4fxLPxW";
        public const string HASH_DATA_KEY = "jQGyC5mk";

        /// <summary>
        /// The _1 names hold the previous save: BackupGameData copies to them, and RestoreGameData
        /// copies back from them.
        /// </summary>
        public const string COMEBACK_DATA_KEY_1 = "SekM1pr6";
        public const string BATTLE_DATA_KEY_1 = "uBDEl4WN";
        public const string CHARA_DATA_KEY_1 = "3hNuQvzz";
        public const string HASH_DATA_KEY_1 = "YOJub8xW";

        /// <summary>
        /// Only PlayerPrefs entries under the primary names and the _1 hash are blanked; the cache
        /// files are left as they are.
        /// </summary>
        public static void ClearGlobalSave()
        {
            PlayerPrefs.SetString(USER_DATA_KEY, string.Empty);
            PlayerPrefs.SetString(COMEBACK_DATA_KEY, string.Empty);
            PlayerPrefs.SetString(HASH_DATA_KEY, string.Empty);
            PlayerPrefs.SetString(HASH_DATA_KEY_1, string.Empty);

            PlayerPrefs.SetString(BATTLE_DATA_KEY, string.Empty);
            PlayerPrefs.SetString(CHARA_DATA_KEY, string.Empty);

            PlayerPrefs.Save();
        }
        
        public static void SaveUserData()
        {
            try
            {
                GlobalWork.userData.m_version = CURRENT_SAVE_VERSION;
                string text = JsonMapper.ToJson(GlobalWork.userData);
                PlayerPrefs.SetString(USER_DATA_KEY, PasswordEncrypter.EncryptString(text, ENC_SAVE_SALT, ENC_SAVE_PASS));
                PlayerPrefs.Save();
            }
            catch (System.Exception ex)
            {
                // On failure only a log entry is written, and the stored entry stays as it was
                // unless SetString had already run.
                Debug.Log("SaveUserData error");
                Debug.Log(ex.Message);
            }
        }

        public static void LoadUserData()
        {
            string data = PlayerPrefs.GetString(USER_DATA_KEY, string.Empty);
            // A missing entry reads as the empty default, so a first run gets fresh user data.
            if (data == string.Empty)
            {
                GlobalWork.InitUserData();
                return;
            }

            // Decryption sits outside the try, so only a JSON mapping failure is caught and
            // replaced by fresh data; a decryption exception reaches the caller.
            string jsonStr = PasswordEncrypter.DecryptString(data, ENC_SAVE_SALT, ENC_SAVE_PASS);
            try
            {
                GlobalWork.userData = JsonMapper.ToObject<UserData>(jsonStr); 
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
                GlobalWork.InitUserData();
            }
        }

        private static byte[] object2byte<Type>(Type data) 
        {
            byte[] str;
            // The serializer is built from the generic argument, not from the runtime type of
            // data. The same bytes feed both the saved file and the digest.
            XmlSerializer xs = new XmlSerializer(typeof(Type));            
            MemoryStream stream = new MemoryStream();                
                        
            xs.Serialize(stream, data);

            str = stream.ToArray();            
            stream.Close();
            
            return str;
        }

        private static object byte2object<Type>(byte[] byteData)
        {
            object data;
            MemoryStream stream = new MemoryStream();
            stream.Write(byteData, 0, byteData.Length);
            // Rewinds after the write; without this, Deserialize would start at the end of the
            // stream.
            stream.Position = 0;

            XmlSerializer xs = new XmlSerializer(typeof(Type));
            data = (Type)xs.Deserialize(stream);
            stream.Close();

            return data;
        }

        private static void saveByteCode<Type>(string fileName, Type data)
        {
            byte[] str = object2byte<Type>(data);
            str = PasswordEncrypter.EncryptByte(str, ENC_SAVE_SALT, ENC_SAVE_PASS);
            // FileMode.Create truncates an existing file, so each save replaces the previous
            // contents.
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            BinaryWriter w = new BinaryWriter(fs);
            w.Write(str, 0, str.Length);
            w.Close();
            fs.Close();
        }

        private static object loadByteCode<Type>(string fileName)
        {
            // Returns null rather than throwing for a missing file, a zero-length file or a read
            // error, and callers then keep their current value.
            if (!File.Exists(fileName))  
                return null;
            
            byte[] buffer;

            try
            {

                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                
                if (fs.Length > 0)
                {
                    BinaryReader w = new BinaryReader(fs);

                    buffer = new byte[fs.Length];
                    w.Read(buffer, 0, (int)fs.Length);
                    w.Close();
                    fs.Close();
                }
                else
                {
                    fs.Close();
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("loadByteCode() try catch : " + ex.Message);
                return null;
            }
            

            // Decryption and XML deserialization run outside the try, so their exceptions
            // propagate; LoadGameData catches them and treats the set as failed.
            buffer = PasswordEncrypter.DecryptByte(buffer, ENC_SAVE_SALT, ENC_SAVE_PASS);

            return byte2object<Type>(buffer);
        }

        private static void BackupCacheFile(string srcfileName, string dstFileName)
        {
            string srcDataFile = SystemIO.GetCacheFolder() + "/" + srcfileName;
            string dstDataFile = SystemIO.GetCacheFolder() + "/" + dstFileName;

              // With no source file the destination is left as it was, so a backup can keep older
              // contents.
              if( File.Exists(srcDataFile) )
              {
                  try
                  {
                      File.Copy(srcDataFile, dstDataFile, true);                    
                  }
                  catch (System.Exception ex)
                  {
                      Debug.Log(ex.Message);
                  }
              }
        }
        
        private static void EmptyFile(string path)
        {
            try
            {
                // Opening a StreamWriter creates or truncates the file to zero bytes, which
                // loadByteCode reads back as null.
                StreamWriter s = new StreamWriter(path);
                s.Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        private static void BackupGameData()
        {
            BackupCacheFile(COMEBACK_DATA_KEY, COMEBACK_DATA_KEY_1);
            BackupCacheFile(BATTLE_DATA_KEY, BATTLE_DATA_KEY_1);
            BackupCacheFile(CHARA_DATA_KEY, CHARA_DATA_KEY_1);
            // The digest is copied along with the files so the _1 set can pass the same hash
            // check.
            PlayerPrefs.SetString(HASH_DATA_KEY_1, PlayerPrefs.GetString(HASH_DATA_KEY, string.Empty));
        }

        private static void RestoreGameData()
        {
            BackupCacheFile(COMEBACK_DATA_KEY_1, COMEBACK_DATA_KEY);
            BackupCacheFile(BATTLE_DATA_KEY_1, BATTLE_DATA_KEY);
            BackupCacheFile(CHARA_DATA_KEY_1, CHARA_DATA_KEY);
            // Reverses BackupGameData, copying the backup files and digest back over the primary
            // names.
            PlayerPrefs.SetString(HASH_DATA_KEY, PlayerPrefs.GetString(HASH_DATA_KEY_1, string.Empty));
        }

        /// <summary>
        /// ゲームのデータをセーブする。
        /// </summary>
        public static void SaveGameData()
        {
            // Backing up first means that if this save fails partway, the _1 set still holds the
            // last complete save.
            BackupGameData();
            try
            {
                if (GlobalWork.m_battleManagerWork != null)
                {
                    saveByteCode<BattleManagerSaveWork>(SystemIO.GetCacheFolder() + "/" + GlobalSave.BATTLE_DATA_KEY, GlobalWork.m_battleManagerWork);
                }
                else
                {
                    // A null work still empties its file, so a stale file from an earlier save is
                    // not loaded later.
                    EmptyFile(SystemIO.GetCacheFolder() + "/" + GlobalSave.BATTLE_DATA_KEY);
                }

                if (GlobalWork.m_charaManagerWork != null)
                {
                    saveByteCode<CharaManagerSaveWork>(SystemIO.GetCacheFolder() + "/" + GlobalSave.CHARA_DATA_KEY, GlobalWork.m_charaManagerWork);
                }
                else
                {
                    EmptyFile(SystemIO.GetCacheFolder() + "/" + GlobalSave.CHARA_DATA_KEY);
                }

                saveByteCode<GameData>(SystemIO.GetCacheFolder() + "/" + GlobalSave.COMEBACK_DATA_KEY, GlobalWork.gameData);                
                           
                SHA256 sha256 = SHA256.Create();
                // The digest covers only the unencrypted XML of gameData; the battle and character
                // files are not checked. SHA-256 yields 32 bytes, which "x2" turns into 64
                // lowercase hex characters.
                byte[] hash = sha256.ComputeHash(object2byte(GlobalWork.gameData));

                StringBuilder stb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    stb.Append(hash[i].ToString("x2"));
                }
                string hashStr = stb.ToString();

                // Written last: if an earlier step throws, the old digest stays, already copied to
                // HASH_DATA_KEY_1. A newly written game file then fails the check, and loading
                // falls back to the backup.
                PlayerPrefs.SetString(HASH_DATA_KEY, hashStr);
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// ゲームのデータをロードする。
        /// </summary>
        private static bool LoadGameData(string comeBackDataKey, string battleDataKey, string charaDataKey, string hashDataKey)
        {
            // Returns true when the set fails. Each object read is assigned to GlobalWork at once,
            // even if the digest check later fails, and the caller reinitializes in that case.
            bool isError = false;
            try
            {
                object d;
                d = loadByteCode<GameData>(SystemIO.GetCacheFolder() + "/" + comeBackDataKey);
                if ( d!=null )        
                    GlobalWork.gameData = (GameData)d;                
                
                d = loadByteCode<BattleManagerSaveWork>(SystemIO.GetCacheFolder() + "/" + battleDataKey);
                if ( d!=null )        
                    GlobalWork.m_battleManagerWork = (BattleManagerSaveWork)d;

                d = loadByteCode<CharaManagerSaveWork>(SystemIO.GetCacheFolder() + "/" + charaDataKey);
                if (d != null)
                    GlobalWork.m_charaManagerWork  = (CharaManagerSaveWork)d;

                SHA256 sha256 = SHA256.Create();
                // The digest is recomputed from gameData as it now stands. If the game file was
                // missing, whatever gameData held before the call is compared against the stored
                // digest.
                byte[] hash = sha256.ComputeHash(object2byte(GlobalWork.gameData));

                StringBuilder stb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    stb.Append(hash[i].ToString("x2"));
                }
                string hashStr = stb.ToString();
                string hashSaveStr = PlayerPrefs.GetString(hashDataKey, string.Empty);

                // An empty stored digest, as after ClearGlobalSave, can never equal the
                // 64-character hex string, so it always counts as an error.
                if( hashStr != hashSaveStr )
                {
                    Debug.Log("comeback info error " + comeBackDataKey );
                    isError = true;
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
                isError = true;
            }

            return isError;
        }
        public static void LoadGameData()
        {
            bool isError = false;
            // Resetting before each attempt keeps fields loaded by a failed attempt from mixing
            // into the next one.
            GlobalWork.InitGameData();
            isError = LoadGameData(COMEBACK_DATA_KEY, BATTLE_DATA_KEY, CHARA_DATA_KEY, HASH_DATA_KEY);
            if(isError)
            {
                GlobalWork.InitGameData();
                isError = LoadGameData(COMEBACK_DATA_KEY_1, BATTLE_DATA_KEY_1, CHARA_DATA_KEY_1, HASH_DATA_KEY_1);
                if (isError)
                {
                    GlobalWork.InitGameData();
                }
                else
                {
                    // Once the backup loads cleanly, its files and digest are copied over the
                    // primary names and flushed, so the primary set matches it again.
                    RestoreGameData();
                    PlayerPrefs.Save();
                }
            }
        }
    }
}
