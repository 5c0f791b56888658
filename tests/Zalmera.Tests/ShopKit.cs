using UnityEngine;
using Zalmera;

namespace Zalmera.Tests
{
	public abstract partial class SceneTest
	{
		/// <summary>Wakes an object and everything under it.</summary>
		protected static void WakeTree(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				if (t != root.transform)
					t.gameObject.SetActive(true);
			Wake(root);
		}

		/// <summary>
		/// A prefab as the scene's asset would be: an awake object parked far off screen, so its
		/// copies come out awake.
		/// </summary>
		protected static T Prefab<T>(T original) where T : Component
		{
			original.transform.position = new Vector3(1000, 1000, 0);
			WakeTree(original.gameObject);
			return original;
		}

		/// <summary>An ObjectSpawner of prefab, pressed only through its own collider if it gets one.</summary>
		protected static ObjectSpawner Spawner(string name, Vector3 position, Transform parent, params PickController[] prefabs)
		{
			var go = Obj(name, position, parent);
			go.layer = LayerMask.NameToLayer("L_PICK");
			go.AddComponent<PickController>().disableMove = true;
			go.AddComponent<OverriderSortOrder>();
			var os = go.AddComponent<ObjectSpawner>();
			os.prefabToSpawn = prefabs;
			return os;
		}
	}
}
