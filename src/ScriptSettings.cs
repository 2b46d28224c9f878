/*
 * Stores string settings as key/value pairs plus a favorite vehicle list, persisted to SPG.ini
 * through GameHelper. Instance loads the file on first access, and every value or favorite change
 * saves the whole file at once. Typed getters parse the stored string and return 0 or false when
 * the key is missing or unparsable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valsatro
{
    [Serializable]
    public class ScriptSettings
    {
        /// <summary>
        /// Keys match by exact, case-sensitive equality, and SetValue keeps one entry per key.
        /// </summary>
        public List<ScriptSettingsOption> Options = new List<ScriptSettingsOption>();

        [Serializable]
        public class ScriptSettingsOption
        {
            public string Key;
            public string Value;
        }

        public List<string> FavoriteVehicleList = new List<string>();

        /// <summary>
        /// Public, so assigning it directly skips the lazy load done by Instance.
        /// </summary>
        public static ScriptSettings _instance;

        public static ScriptSettings Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = LoadSettings();
                }

                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        public static ScriptSettings LoadSettings()
        {
            return GameHelper.LoadClassFromFile<ScriptSettings>("SPG.ini", new ScriptSettings(), true);
        }

        public void SaveSettings()
        {
            GameHelper.SaveClassToFile<ScriptSettings>(this, "SPG.ini");
        }
        
        /// <summary>
        /// True only for a stored 'true' or 'false' in any case; a missing key becomes an empty
        /// string and yields false.
        /// </summary>
        public bool IsSettingBoolean(string param)
        {
            string value = (GetValue(param) ?? "").ToLower();
            if(value == "false" || value == "true") { return true; }
            return false;
        }

        public void SetValue(string param, string value)
        {
            if (Options.Exists(x => x.Key == param))
            {
                Options.Find(x => x.Key == param).Value = value;
            }
            else
            {
                Options.Add(new ScriptSettingsOption { Key = param, Value = value });
            }

            SaveSettings();
        }

        public string GetValue(string param)
        {
            if (Options.Exists(x => x.Key == param))
            {
                return Options.Find(x => x.Key == param).Value;
            }

            return null;
        }

        public void SetFloat(string param, float value)
        {
            // ToString and float.TryParse both use the current culture, so values round-trip only
            // under the same culture.
            SetValue(param, value.ToString());
        }

        public void SetInt(string param, int value)
        {
            SetValue(param, value.ToString());
        }

        public void SetBoolean(string param, bool value)
        {
            SetValue(param, value.ToString());
        }

        public float GetFloat(string param)
        {
            float a = 0f;
            if(float.TryParse(GetValue(param), out a))
            {
                return a;
            }

            return 0f;
        }

        /// <summary>
        /// Parses an integer but returns float: '12' gives 12, while '1.5' or a missing key gives
        /// 0.
        /// </summary>
        public float GetInt(string param)
        {
            int s = 0;
            if(int.TryParse(GetValue(param), out s))
            {
                return s;
            }

            return 0f;
        }

        public bool Exists(string param)
        {
            return Options.Exists(x => x.Key == param);
        }

        public bool GetBoolean(string param)
        {
            // Reading a missing flag stores false and saves the file, so every queried key ends up
            // in SPG.ini.
            if (Exists(param) == false)
            {
                SetBoolean(param, false); 
            }

            bool a = false;
            if(bool.TryParse(GetValue(param), out a))
            {
                return a;
            }

            return false;
        }


        public void AddVehicleFavorite(string s)
        {
            if(IsVehicleFavorite(s) == false)
            {
                FavoriteVehicleList.Add(s);
            }

            // Saves even when the vehicle was already listed; duplicates are never added.
            SaveSettings();
        }

        public void RemoveVehicleFavorite(string s)
        {
            FavoriteVehicleList.Remove(s);
            SaveSettings();
        }

        public bool IsVehicleFavorite(string s)
        {
            // Case-sensitive exact comparison.
            foreach(string crr in FavoriteVehicleList)
            {
                if (s == crr) { return true; }
            }

            return false;
        }
        
    }
}
