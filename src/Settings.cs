/*
 * Holds persistent player settings as typed Property objects and stores them all as one JSON
 * string in PlayerPrefs. Field initializers register each property in a static list, and the
 * constructor moves that list into the instance, so every property declared here is both saved and
 * loaded. Awake loads the stored values before publishing the instance as current. After that, any
 * assignment to Value writes all settings back at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Settings : MonoBehaviour {
    public static Settings current;
    
    public interface Saveable {
        void Save(JSONObject dst);
        void Load(JSONObject src);
    }

    /// <summary>
    /// Debug properties return their default while debug mode is off, but they keep the stored
    /// value, which RealValue can still read.
    /// </summary>
    public sealed class Property<T> : Saveable {
        private string name;
        private T value;
        private bool debug;
        public T DefaultValue { get; private set; }

        internal Property(string name, T defaultValue, bool debug) {
            this.name = name;
            this.DefaultValue = defaultValue;
            this.value = defaultValue;
            this.debug = debug;
        }

        public T Value {
            get {
                // isDebug itself is a non-debug property, so this check does not recurse.
                if (debug && !Settings.current.isDebug) {
                    return DefaultValue;
                } else {
                    return value;
                }
            }
            set {
                this.value = value;
                Settings.current.Save();
            }
        }

        public T RealValue { get { return value; } }

        void Saveable.Save(JSONObject dst) {
            dst.put(name, value);
        }

        void Saveable.Load(JSONObject src) {
            // The type is chosen from the current value, so only bool, int, long, double and
            // string are restored. A missing key falls back to the default.
            if (value is bool) {
                this.value = (T)(object)src.optBoolean(name, System.Convert.ToBoolean(DefaultValue));
            } else if (value is int) {
                this.value = (T)(object)src.optInt(name, System.Convert.ToInt32(DefaultValue));
            } else if (value is long) {
                this.value = (T)(object)src.optLong(name, System.Convert.ToInt64(DefaultValue));
            } else if (value is double) {
                this.value = (T)(object)src.optDouble(name, System.Convert.ToDouble(DefaultValue));
            } else if (value is string) {
                this.value = (T)(object)src.optString(name, System.Convert.ToString(DefaultValue));
            }
        }

        /// <summary>
        /// Lets a property stand where a T is expected, going through Value and therefore through
        /// the debug rule.
        /// </summary>
        public static implicit operator T(Property<T> prob) {
            return prob.Value;
        }
    }

    private readonly static string PREF_NAME = "io.brinetor.crusade.settings";
    private static List<Saveable> staticProperties = new List<Saveable>();
    private List<Saveable> properties;
    public Property<bool> isDebug = AddProperty<bool>("is debug", false); 
    public Property<bool> fogOfWar = AddProperty<bool>("fog of war", true); 
    public Property<bool> backgroundMusic = AddProperty<bool>("bg music", true); 
    public Property<bool> autoSave = AddDebugProperty<bool>("auto save", true); 
    public Property<bool> moreIncome = AddDebugProperty<bool>("more income", false); 

    private Settings() {
        // Field initializers run before this body, so the static list already holds this
        // instance's properties. Clearing it stops a later instance from taking them as well.
        properties = new List<Saveable>(staticProperties);
        staticProperties.Clear();
    }

    private static Property<T> AddProperty<T>(string name, T defaultValue) {
        Property<T> property = new Property<T>(name, defaultValue, false);
        staticProperties.Add(property);
        return property;
    }

    private static Property<T> AddDebugProperty<T>(string name, T defaultValue) {
        Property<T> property = new Property<T>(name, defaultValue, true);
        staticProperties.Add(property);
        return property;
    }

    void Awake()
    {
        Load();
        current = this;
    }

    public void Load() {
        string json = PlayerPrefs.GetString(PREF_NAME, "{}");
        Debug.Log(string.Format("Settings: {0}", json));
        JSONObject obj = new JSONObject(json);
        for (int i = 0; i < properties.Count; i++) {
            Saveable prop = properties[i];
            prop.Load(obj);
        }
    }

    public void Save() {
        JSONObject obj = new JSONObject();
        for (int i = 0; i < properties.Count; i++) {
            Saveable prop = properties[i];
            prop.Save(obj);
        }
        Debug.Log(string.Format("Save settings {0}", obj));
        PlayerPrefs.SetString(PREF_NAME, obj.ToString());
    }
}
