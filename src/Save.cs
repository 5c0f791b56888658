/*
 * A serializable container of four string-keyed dictionaries, one per value type, that
 * BinaryFormatter can write and read whole.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace Zalmera
{
    // The data that is saved.
    [Serializable]
    public sealed class Save
    {
        // The saved values, one dictionary per type.
        public Dictionary<string, int> intDictionary = new Dictionary<string, int>();
        public Dictionary<string, float> floatDictionary = new Dictionary<string, float>();
        public Dictionary<string, string> stringDictionary = new Dictionary<string, string>();
        public Dictionary<string, bool> boolDictionary = new Dictionary<string, bool>();

        /// <summary>
        /// Each dictionary starts with one placeholder entry. Calling Dictionary.Add again with one
        /// of these keys throws, while assigning through the indexer overwrites it.
        /// </summary>
        public Save()
        {
            intDictionary.Add("intKey", 0);
            floatDictionary.Add("floatKey", 0.0f);
            stringDictionary.Add("stringKey", "empty");
            boolDictionary.Add("boolKey", false);
        }
    }
}
