/*
 * Manual check of Newtonsoft.Json with nested objects. Start only runs Read, which loads the JSON
 * stored under the PlayerPrefs key "ttt", deserializes it into MyObj3 and logs it. Save writes a
 * freshly built MyObj3 to that key.
 */
using UnityEngine;
using Newtonsoft.Json;

public class JsonTest : MonoBehaviour
{
    public class MyObj1 
    {
        public MyObj1()
        {
            val1 = "val1";
        }

        public string val1 { get; set; }

        public override string ToString()
        {
            return string.Format("[MyObj1: val1={0}]", val1);
        }
    }

    public class MyObj2
    {
        public MyObj2()
        {
            val2 = "val2";
        }

        public string val2 { get; set; }

        public override string ToString()
        {
            return string.Format("[MyObj2: val2={0}]", val2);
        }
    }

    public class MyObj3
    {
        /// <summary>
        /// Json.NET builds instances through these parameterless constructors, so any property
        /// missing from the JSON keeps its default, such as "val3" or a fresh nested object.
        /// </summary>
        public MyObj3()
        {
            val3 = "val3";
            obj1 = new MyObj1();
            obj2 = new MyObj2();
        }

        public string val3 { get; set; }

        public MyObj1 obj1 { get; set; }

        public MyObj2 obj2 { get; set; }

        public override string ToString()
        {
            return string.Format("[MyObj3: val3={0}, obj1={1}, obj1={2}]", val3, obj1, obj2);
        }
    }

    void Start()
    {
        Read();
    }

    void Save()
    {
        MyObj3 obj3 = new MyObj3();
        string json3 = JsonConvert.SerializeObject(obj3);
        Debug.Log("Old= " + obj3 +" -> oldJson = " + json3);
        PlayerPrefs.SetString("ttt", json3);
    }

    void Read()
    {
        string json3 = PlayerPrefs.GetString("ttt");
        Debug.Log("read= " + json3);
        MyObj3 val = JsonConvert.DeserializeObject<MyObj3>(json3);
        Debug.Log("Read val = " + val);
    }
}
