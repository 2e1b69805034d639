using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace PELVIREX
{
    /// <summary>
    /// This is the main class for the settings logic, It contains settings logic in it. 
    /// Elements such as Variants, Integer, Float and InputField inherit this class. 
    /// </summary>
    public abstract class SettingObj
    {
        /// <summary>
        /// A list of all parents pass as parameter the constructor (list of class).
        /// </summary>
        public List<ExpectedParent> parents;
        /// <summary>
        /// The name of the element
        /// </summary>
        public string name;
        /// <summary>
        /// Type (@Settings.Type) used to differentiate the of lot settings objects and to create a previously saved prefereces settings.
        /// </summary>
        public Settings.Type type;
        /// <summary>
        /// This is use when creating a setings object from a preserved json file, this set the vestion used when creating the json.
        /// </summary>
        public int version;
        /// <summary>
        /// Main function that check if element is valid.
        /// </summary>
        public abstract bool CheckExpected(List<string> expecteds);

        /// <summary>
        /// This base constructor is necessary for creating a class via jsonUtility 
        /// </summary>
        public SettingObj()
        {
        }

        /// <summary>
        /// This constructor check if the json has a parent field or not.
        /// </summary>
        public SettingObj(JSONObject json)
        {
            if (json.HasField("parents") && json["parents"].list != null)
            {
                parents = new List<ExpectedParent>();
                foreach (JSONObject element in json["parents"].list)
                {
                    parents.Add(new ExpectedParent(element.ToString()));
                }
            }
        }

        /// <summary>
        /// General constructor to create a parent by name and list of expected values pass to the constructor ignoring the limit in the number f expected values.
        /// </summary>
        public SettingObj(string name, string parentName, params string[] parentValues)
        {
            this.name = name;
            if (!string.IsNullOrEmpty(parentName))
            {
                parents = new List<ExpectedParent>();
                parents.Add(new ExpectedParent(parentName, parentValues));
            }
        }

        /// <summary>
        /// General constructor to create a parent by name and list of parents pass to the constructor as ExpectedParent class object.
        /// </summary>
        public SettingObj(string name, params ExpectedParent[] parents)
        {
            this.name = name;
            this.parents = parents.ToList();
        }

        /// <summary>
        /// Get JSON representation of the enitre class thought out all of child grandchild.
        /// </summary>
        public virtual string GetJson()
        {
            var json = new JSONObject(JsonUtility.ToJson(this));
            JSONObject parentsJson = new JSONObject();

            if (parents != null && parents.Count > 0)
            {
                foreach (ExpectedParent parent in parents)
                {
                    parentsJson.Add(new JSONObject(parent.GetJson()));
                }
                json.AddField("parents", parentsJson);
            }
            return json.ToString();
        }

        /// <summary>
        /// This all the parents of its class containg a parent name and a expected values.  
        /// It's public so it can be use for Json serialization.
        /// </summary>
        public class ExpectedParent
        {
            public string parentName;
            public List<string> parentExpectedValues;
            public ExpectedParent(string parentName, params string[] parentExpectedValues)
            {
                this.parentName = parentName;
                this.parentExpectedValues = parentExpectedValues.ToList();
            }
            public ExpectedParent(string jsonstring)
            {
                JsonUtility.FromJsonOverwrite(jsonstring, this);
            }

            /// <summary>
            /// Get the JSON representation of the class.
            /// </summary>
            public virtual string GetJson()
            {
                return JsonUtility.ToJson(this);
            }
        }
    }
    /// <summary>
    /// An inputfiled class object where you can input text.
    /// </summary>
    public class InputFieldObj : SettingObj
    {
        /// <summary>
        /// The @Language.InputFieldType of inputfield
        /// </summary>
        public InputFieldType inputFieldType;
        /// <summary>
        /// The currennt string present in the element.
        /// </summary>
        public string value;
        /// <summary>
        /// The default placeholder
        /// </summary>
        public string placeholder;
        /// <summary>
        /// The kind of content the inputfield holds.
        /// </summary>
        public enum InputFieldType
        {
            Standard,
            Name,
            Email,
            Integer,
            Float,
            Password,
            Phone
        }

        public InputFieldObj()
        {
            inputFieldType = InputFieldType.Standard;
        }

        /// <summary>
        /// Use this field to create an element from a jsonstring
        /// </summary>
        public InputFieldObj(string jsonstring) : base(new JSONObject(jsonstring))
        {
            JsonUtility.FromJsonOverwrite(jsonstring, this);
        }

        /// <summary>
        /// Constructor that bypass an empty expected values to create the element.
        /// </summary>
        public InputFieldObj(string name, string value, InputFieldType inputFieldType) : base(name)
        {
            type = Settings.Type.InputField;
            placeholder = "enterText";
            this.inputFieldType = inputFieldType;
            SetValue(value);
        }

        /// <summary>
        /// Constructor accepting a list of expected parents.
        /// </summary>
        public InputFieldObj(string name, string value, InputFieldType inputFieldType, string placeholder, params ExpectedParent[] parents) : base(name, parents)
        {
            type = Settings.Type.InputField;

            this.placeholder = placeholder??"enterText";
            this.inputFieldType = inputFieldType;
            SetValue(value);
        }

        /// <summary>
        /// A constructor that bypass the expected parent in an array of string
        /// "parentValue" in the expecteded list is accepted to to essential to add the number of parent limitation.
        /// </summary>
        public InputFieldObj(string name, string value, InputFieldType inputFieldType, string placeholder, string parentName, params string[] parentValue) : base(name, parentName, parentValue)
        {
            type = Settings.Type.InputField;
            this.placeholder = placeholder??"enterText";
            this.inputFieldType = inputFieldType;
            SetValue(value);
        }

        /// <summary>
        /// This set the value to element and if element is a password it checks and encrypts it.
        /// </summary>
        public void SetValue(string value)
        {
            if (inputFieldType == InputFieldType.Password && !string.IsNullOrEmpty(value))
            {
                this.value = Cryptography.Encrypt(value);
            }
            else
            {
                this.value = value;
            }
        }

        /// <summary>
        /// This get the value of inputfield, if inputfield is a Password it decrypts it.
        /// </summary>
        public string GetValue()
        {
            if (inputFieldType == InputFieldType.Password && !string.IsNullOrEmpty(value))
            {
                return Cryptography.Decrypt(value);
            }
            return value;
        }

        /// <summary>
        /// JSON represenation of the element
        /// </summary>
        public override string GetJson()
        {
            return base.GetJson();
        }

        /// <summary>
        /// Function to check if elemnt is vaild param=> expecteds => the list of values expected in the element. 
        /// </summary>
        public override bool CheckExpected(List<string> expecteds)
        {
            return expecteds.Contains(value);
        }
    }

    /// <summary>
    /// An element containing a multimple variants to choose from where onl single variables can be selected
    /// Create a dropdown with a list of variablse that can be selected.
    /// </summary>
    public class VariantsObj : SettingObj
    {
        /// <summary>
        /// List of the variants pass to contructor
        /// </summary>
        public List<string> variants;
        /// <summary>
        /// The current selected variant as int to accese the variants list.
        /// </summary>
        public int current;

        public VariantsObj()
        {
            variants = new List<string>();
        }

        /// <summary>
        /// Create an element from a json
        /// </summary>
        public VariantsObj(string jsonstring) : base(new JSONObject(jsonstring))
        {
            JsonUtility.FromJsonOverwrite(jsonstring, this);
            this.current = Mathf.Clamp(current, 0, variants.Count-1);
        }

        /// <summary>
        /// Create an element by passing an expected list of varaint and integer for the ist of variants with the vairator a of parents.
        /// </summary>
        public VariantsObj(string name, List<string> variants, int current, params ExpectedParent[] parents) : base(name, parents)
        {
            if (variants==null) 
            {
                Debug.LogError("Created variants list "+name+" is null");
            }
            type = Settings.Type.Variants;
            this.variants = variants;
            this.current = Mathf.Clamp(current, 0, variants.Count-1);
        }

        /// <summary>
        /// Constructor with parents alternative where the limit is limit is bypassed by using parentName as prefix name of the parent and parentValue as expected parents
        /// </summary>
        public VariantsObj(string name, List<string> variants, int current, string parentName=null, params string[] parentValue) : base(name, parentName, parentValue)
        {
            if (variants==null) 
            {
                Debug.LogError("Created variants list "+name+" is null");
            }
            type = Settings.Type.Variants;
            this.variants = variants;
            this.current = Mathf.Clamp(current, 0, variants.Count-1);
        }
        
        /// <summary>
        /// Get the selected variant
        /// </summary>
        public string GetCurrentVariant()
        {
            return variants[current];
        }
        
        /// <summary>
        /// This set current by mathod clampting the int param based on the variants list length.
        /// </summary>
        public void Set(int current)
        {
            this.current = Mathf.Clamp(current, 0, variants.Count-1);
        }
        
        /// <summary>
        /// Checking the expected variant is present in the element.
        /// </summary>
        public override bool CheckExpected(List<string> expecteds)
        {   
            return expecteds.Contains(variants[current]);
        }

    }
    /// <summary>
    /// An intger element that contain a min, max and value parameters.
    /// </summary>
    public class IntegerObj : SettingObj
    {
        /// <summary>
        /// the minimum limit of int
        /// </summary>
        public int min;
        /// <summary>
        /// the maximum limit of int
        /// </summary>
        public int max;
        /// <summary>
        /// The int value
        /// </summary>
        public int value;

        /// <summary>
        /// Create an intger object by diretly passing int in json form.
        /// </summary>
        public IntegerObj(string jsonstring) : base(new JSONObject(jsonstring))
        {
            JsonUtility.FromJsonOverwrite(jsonstring, this);
        }

        public IntegerObj()
        {
            min = 0;
            max = 10;
            value = 0;
        }

        /// <summary>
        /// Constructor that accept the  ExpectedParent class. This voids the limit of parents.
        /// </summary>
        public IntegerObj(string name, int min, int max, int value, params ExpectedParent[] parents) : base(name, parents)
        {
            type = Settings.Type.Integer;
            this.min = min;
            this.max = max;
            this.value = value;
        }

        /// <summary>
        /// Constructor accepting parent name and parent values.
        /// </summary>
        public IntegerObj(string name, int min, int max, int value, string parentName=null, params string[] parentValue) : base(name, parentName, parentValue)
        {
            type = Settings.Type.Integer;
            this.min = min;
            this.max = max;
            this.value = value;
        }

        /// <summary>
        /// Set float value
        /// </summary>
        public void Set(float value)
        {
            Set((int)value);
        }
        
        /// <summary>
        /// Set int value and clamp it.
        /// </summary>
        public void Set(int value)
        {
            if (value < min)
            {
                this.value = min;
            }
            else if (value > max)
            {
                this.value = max;
            }
            else
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Check expected value of int.
        /// </summary>
        public override bool CheckExpected(List<string> expecteds)
        {
            return expecteds.Contains(value.ToString());
        }
    }
    /// <summary>
    /// A float element that contain a min, max and value parameters.
    /// </summary>
    public class FloatObj : SettingObj
    {
        /// <summary>
        /// The minimum limit of float
        /// </summary>
        public float min;
        /// <summary>
        /// The maximum limit of float
        /// </summary>
        public float max;
        /// <summary>
        /// The float value.
        /// </summary>
        public float value;
        /// <summary>
        /// The string formatting of the value
        /// </summary>
        public string format;

        /// <summary>
        /// Create an float object by diretly passing float in json form.
        /// </summary>
        public FloatObj(string jsonstring) : base(new JSONObject(jsonstring))
        {
            JsonUtility.FromJsonOverwrite(jsonstring, this);
        }

        /// <summary>
        /// Constructor that accept the  ExpectedParent class. This voids the limit of parents.
        /// </summary>
        public FloatObj(string name, float min, float max, float value, string format, params ExpectedParent[] parents) : base(name, parents)
        {
            type = Settings.Type.Float;
            this.min = min;
            this.max = max;
            this.value = value;
            this.format = format;
        }


        /// <summary>
        /// Constructor accepting parent name and parent values.
        /// </summary>
        public FloatObj(string name, float min, float max, float value, string format, string parentName=null, params string[] parentValue) : base(name, parentName, parentValue)
        {
            type = Settings.Type.Float;
            this.min = min;
            this.max = max;
            this.value = value;
            this.format = format;
        }

        public FloatObj()
        {
            min = 0f;
            max = 10f;
            value = 0f;
            format = "";
        }

        /// <summary>
        /// Set and clamp float value
        /// </summary>
        public void Set(float value)
        {
            if (value < min)
            {
                this.value = min;
            }
            else if (value > max)
            {
                this.value = max;
            }
            else
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Check the float value
        /// </summary>
        public override bool CheckExpected(List<string> expecteds)
        {
            return expecteds.Contains(value.ToString());
        }
    }
    /// <summary>
    /// Unit element containg string value with parameters of FloatObj
    /// </summary>
    public class UnitObj : FloatObj
    {
        /// <summary>
        /// The unit appended to the displayed value
        /// </summary>
        public string unit;
        public UnitObj(string jsonstring) : base(jsonstring)
        {
            JsonUtility.FromJsonOverwrite(jsonstring, this);
        }
        public UnitObj()
        {
        }

        /// <summary>
        /// Constructor that accept the  ExpectedParent class. This voids the limit of parents.
        /// </summary>
        public UnitObj(string name, float min, float max, float value, string format, string unit, params ExpectedParent[] parents) : base(name, min, max, value, format, parents)
        {
            this.unit = unit;
        }
        
        /// <summary>
        /// Constructor accepting parent name and parent values.
        /// </summary>
        public UnitObj(string name, float min, float max, float value, string format, string unit, string parentName=null, params string[] parentValue) : base(name, min, max, value, format, parentName, parentValue)
        {
            this.unit = unit;
        }
    }
    /// <summary>
    /// The setting category class where all the settings are put in category with base order.  categoryName is name displayed at the settings,
    /// list is the list of element name and it's type dsiplayed.
    /// </summary>
	public class SettingsCategory
	{
        public string categoryName;
        public List<SettingsOrder> list = new List<SettingsOrder>();
		public SettingsCategory(string catName)
		{
			categoryName = catName;
		}

        public SettingsCategory(JSONObject json)
        {
            this.categoryName = json["categoryName"].str;            
            if (json.HasField("list"))
            {
                List<JSONObject> list = json["list"].list;
                if (list != null)
                {
                    foreach (JSONObject element in list)
                    {
                        this.list.Add(new SettingsOrder(element.ToString()));
                    }
                }
            }
        }
        /// <summary>
        /// Get the json of the object.
        /// </summary>
        public JSONObject GetJsonString()
        {
            JSONObject json = new JSONObject();
            json.AddField("categoryName", categoryName);
            JSONObject order=new JSONObject();
            for (int i = 0; i < list.Count; i++)
            {
                order.Add(new JSONObject(list[i].GetJson()));
            }
            json.AddField("list", order);
            return json;
        }
        /// <summary>
        /// Remove stts element name from the list 
        /// </summary>
        public bool RemoveSettings(string name)
        {
            for(int i=0; i<list.Count; i++)
            {
                if(list[i].name == name)
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// This class contains defines the sating name and type in the settings.
    /// </summary>
    public class SettingsOrder
    {
        public string name;
        public Settings.Type type;

        public SettingsOrder(string name, Settings.Type type)
        {
            this.name = name;
            this.type = type;
        }
        /// <summary>
        /// Create SettingOrders from json.
        /// </summary>
        public SettingsOrder(string jsonstring)
        {
            try
            {
                JsonUtility.FromJsonOverwrite(jsonstring, this);
            }
            catch(System.ArgumentException e)
            {
                if(jsonstring.Length > 0 && jsonstring[0] == '"' &&jsonstring[jsonstring.Length - 1]=='"')
                {
                    jsonstring = jsonstring.Substring(1, jsonstring.Length - 2);
                    JsonUtility.FromJsonOverwrite(jsonstring, this);
                }
                else
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        /// Get the json
        /// </summary>
        public string GetJson()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// The condition event class, on the confrim button clicked in settings this event is call before the values is set in the settings.
    /// If you want to the valid then do adding function delegate that is valid.
    /// </summary>
    public class ConditionalEvent
    {
        public delegate bool ConditionDelegate(object value);
        public delegate void ConditionAsyncDelegate(object value, VoidMethod method);

        public List<ConditionDelegate> listeners = new List<ConditionDelegate>();
        public ConditionAsyncDelegate asyncListener;
        bool goAhead;

        VoidMethod Callback;

        public void AddCondition(ConditionDelegate method)
        {
            listeners.Add(method);
        }

        public void SetAsyncCondition(ConditionAsyncDelegate method)
        {
            asyncListener = method;
        }

        /// <summary>
        /// Call this event to check all conditionals functions that are listening to condition.
        /// value => value to pass the listener.
        /// callback on all listeners return true.
        /// allOrNothing if is true callback is on all listeners are true.
        /// </summary>
        public void CheckConditions(VoidMethod callback, object value, bool allOrNothing = true)
        {
            Callback = callback;
            if(allOrNothing)
            {
                goAhead = true;
                foreach(var item in listeners)
                {
                    goAhead = goAhead && item(value);
                }
            }
            else
            {
                goAhead = false;
                foreach(var item in listeners)
                {
                    goAhead = goAhead || item(value);
                }
            }

            if (goAhead && callback != null)
            {
                if (asyncListener == null)
                    callback();
                else
                    asyncListener(value, callback);
            }
        }
    }

    /// <summary>
    /// The conditional event passing bool value
    /// </summary>
    [System.Serializable] public class BoolEvent : UnityEngine.Events.UnityEvent<bool> { }
}
