using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;

//1. using namespaces
namespace Zalmera
{
    //2.Create Class for save
    [Serializable]
    public sealed class Save
    {
        //4.Create type to save
        public Dictionary<string, int> intDictionary = new Dictionary<string, int>();
        public Dictionary<string, float> floatDictionary = new Dictionary<string, float>();
        public Dictionary<string, string> stringDictionary = new Dictionary<string, string>();
        public Dictionary<string, bool> boolDictionary = new Dictionary<string, bool>();

        //5.For types created, initialize them
        public Save()
        {
            // Each dictionary starts with one default entry. Add throws if the key already exists,
            // so later writes to these keys must use the indexer, not Add.
            intDictionary.Add("intKey", 0);
            floatDictionary.Add("floatKey", 0.0f);
            stringDictionary.Add("stringKey", "empty");
            boolDictionary.Add("boolKey", false);
        }
    }
}
