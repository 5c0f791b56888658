using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
namespace Zalmera
{
	/// <summary>
	/// Class that contains several custom methods.
	/// </summary>
	public static class Utilities 
	{
		public static Vector2 MousePosition
		{
			get
			{
				return Camera.main.ScreenToWorldPoint (Input.mousePosition);
			}	
		}
		public static Vector2 MousePositionViewport
		{
			get
			{
				return Camera.main.ScreenToViewportPoint (Input.mousePosition);
			}	
		}

		public static string GetUDID
		{
			get
			{
				Debug.Log ("### DEVICE ID: " + SystemInfo.deviceUniqueIdentifier);
				return SystemInfo.deviceUniqueIdentifier;
			}
		}
		/// <summary>
		/// Get all chlids components type T.
		/// </summary>
		/// <returns>List of components</returns>
		/// <param name="transformForSearch">Transform for search variable.</param>
		/// <typeparam name="T">The 1st type of collection for node.</typeparam>
		public static List<T> GetChildsComponents <T> (Transform transformForSearch)
			where T : Component
		{
			List<T> components = new List<T>();
			foreach (Transform child in transformForSearch)
			{
				// Recurses before adding the child's own component, so descendants appear ahead of
				// their parent; the root transform itself is never checked.
				components.AddRange (GetChildsComponents<T>(child));
				T comp = child.gameObject.GetComponent<T>();
				if (comp != null)
				{
					components.Add (comp);
				}
			}
			return components;
		}
		/// <summary>
		/// Raycast2Ds the on the specified layer.<returns>The on.</returns>
		/// <param name="layer">Layer.</param>
		public static RaycastHit2D Ray2D (LayerMask layer)
		{
			// A zero direction makes this a point test at the mouse world position rather than a
			// cast along a line.
			return Physics2D.Raycast (MousePosition, Vector2.zero, Mathf.Infinity, layer);
		}
		public static RaycastHit2D Ray2DCustom (LayerMask layer, Vector3 position)
		{
			return Physics2D.Raycast (position, Vector2.zero, Mathf.Infinity, layer);
		}
		public static RaycastHit2D Ray2DCustomDown (LayerMask layer, Vector3 position)
		{
			return Physics2D.Raycast (position, -Vector2.up, Mathf.Infinity, layer);
		}
		public static RaycastHit2D Ray2DCustomUp (LayerMask layer, Vector3 position)
		{
			return Physics2D.Raycast (position, Vector2.up, Mathf.Infinity, layer);
		}
		public static RaycastHit2D[] Ray2DAll (LayerMask layer)
		{
			return Physics2D.RaycastAll (MousePosition, Vector2.zero , Mathf.Infinity , layer );
		}
		public static RaycastHit2D[] Ray2DAllCustom (LayerMask layer, Vector3 position)
		{
			return Physics2D.RaycastAll (position, Vector2.zero, Mathf.Infinity, layer);
		}
		/// <summary>
		/// Splits the string comma.<returns>The string comma.</returns>
		/// <param name="text">Text.</param>
		public static string[] SplitStringComma(string text)
		{
			// Keeps empty entries, so "a,,b" gives three items and "" gives one empty string.
			return text.Split(new [] { ',' });
		}
		/// <summary>
		/// Splits the string comma.<returns>The string comma.</returns>
		/// <param name="text">Text.</param>
		public static List<string> SplitStringToList (string text)
		{
			List<string> result = new List<string>();
			string[] arrayString = text.Split(new [] { ',' });
			foreach (var str in arrayString)
			{
				result.Add(str);
			}
			return result;
		}
		public static float RemapInterval (float value, float fromMin, float fromMax, float toMin, float toMax)
		{
			// Linear map without clamping; e.g. 5 from 0..10 to 100..200 gives 150. Equal fromMin
			// and fromMax divides by zero.
			return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
		} 

		public static string SerializeObject<T>(T objectToSerialize)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream memStream = new MemoryStream();
			try
			{
				formatter.Serialize(memStream, objectToSerialize);
				// ToArray ignores Position, so this reset has no effect on the result.
				memStream.Position = 0;
				return Convert.ToBase64String(memStream.ToArray());

			}
			finally
			{
				memStream.Close();
			}

		}
		public static T DeserializeObject<T>(string str) 
		{
			BinaryFormatter formatter = new BinaryFormatter();
			byte[] stringBytes = Convert.FromBase64String(str);
			MemoryStream memStream = new MemoryStream(stringBytes, 0, stringBytes.Length);
			try
			{
				return (T)formatter.Deserialize(memStream);
			}
			finally
			{
				memStream.Close();
			}

		}


		public static bool IsInRange(float val, float minLimit, float maxLimit)
		{
			// Both bounds are exclusive: a value equal to minLimit or maxLimit returns false.
			if (val > minLimit && val < maxLimit)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}




	/// <summary>
	/// Класс для работы со сложными объектами (преобразование из объекта в строку и обратно)
	/// </summary>

	public class Utils
	{
		/// <summary>
		/// Serializes the object to string.
		/// </summary>
		/// <returns>The object to string.</returns>
		/// <param name="obj">Object.</param>
		public static string Serialize(object obj) {
			using (MemoryStream memoryStream = new System.IO.MemoryStream()) {
				using (StreamReader reader = new System.IO.StreamReader(memoryStream)) {
					System.Runtime.Serialization.DataContractSerializer serializer =
						new System.Runtime.Serialization.DataContractSerializer(obj.GetType());
					serializer.WriteObject(memoryStream, obj);
					memoryStream.Position = 0;
					// The reader is created before writing, so its encoding detection happens on
					// the first read after rewinding.
					return reader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Deserializes string to object.
		/// </summary>
		/// <returns>The to object.</returns>
		/// <param name="xmlString">string.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Deserialize<T>(string xmlString)
		{
			// Empty or whitespace-only input returns the type's default instead of throwing; null
			// input throws on Trim.
			if (xmlString.Trim().Length == 0) return default(T);
			using (Stream memoryStream = new System.IO.MemoryStream())
			{
				byte[] data = System.Text.Encoding.UTF8.GetBytes(xmlString);
				memoryStream.Write(data, 0, data.Length);
				memoryStream.Position = 0;
				System.Runtime.Serialization.DataContractSerializer serializer =
					new System.Runtime.Serialization.DataContractSerializer(typeof(T));
				return (T)serializer.ReadObject(memoryStream);
			}
		}

		/// <summary>
		/// Converts a list of int to string
		/// </summary>
		/// <param name="list">The list to convert</param>
		/// <returns>The string that can be stored</returns>
		public static string ConvertIntListToString(List<int> list)
		{
			var resultString = string.Empty;
			for (var i = 0; i < list.Count; i++)
			{
				// Every value is followed by "|", e.g. [1,2] becomes "1|2|"; an empty list becomes
				// an empty string.
				resultString = resultString + list[i] + "|";
			}
			return resultString;
		}

		public static List<int> ConvertStringToIntList(string str)
		{
			var list = new List<int>();
			var arrayString = str.Split('|');
			// Skips the last split part, which is the empty piece after the trailing "|" written
			// by ConvertIntListToString.
			for (var i = 0; i < arrayString.Length - 1; i++)
			{
				list.Add(int.Parse(arrayString[i]));
			}
			return list;
		}

	}
}
