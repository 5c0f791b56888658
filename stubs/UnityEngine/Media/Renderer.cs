// Stand-in for the Unity engine API (not the engine): Renderer (draws nothing; keeps sorting, material, bounds, visibility).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        int m_SortingOrder;
        string m_SortingLayerName = "Default";
        Material m_SharedMaterial;
        [System.NonSerialized] Material m_InstancedMaterial;
        [System.NonSerialized] bool m_IsVisible;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_SharedMaterial != null && m_SharedMaterial != m_InstancedMaterial)
                {
                    m_InstancedMaterial = new Material(m_SharedMaterial);
                    m_SharedMaterial = m_InstancedMaterial;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_InstancedMaterial = value; }
        }

        // World-space bounds; a renderer without a shape is a point at its position.
        public Bounds bounds { get { return GetWorldBounds(); } }

        internal virtual Bounds GetWorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // Sends OnBecameVisible/OnBecameInvisible when a renderer's bounds enter or leave the main camera's view.
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            float left = 0f, right = 0f, bottom = 0f, top = 0f;
            if (cam != null)
            {
                Vector3 c = cam.transform.position;
                float halfHeight = cam.orthographicSize;
                float halfWidth = halfHeight * cam.aspect;
                left = c.x - halfWidth; right = c.x + halfWidth;
                bottom = c.y - halfHeight; top = c.y + halfHeight;
            }
            foreach (GameObject go in new List<GameObject>(Host.AllGameObjects))
            {
                if (go == null) continue;
                foreach (Renderer r in go.GetComponents<Renderer>())
                {
                    if (r == null) continue;
                    bool active = go.activeInHierarchy;
                    bool visible = false;
                    if (cam != null && active && r.m_Enabled)
                    {
                        Bounds b = r.bounds;
                        visible = b.max.x >= left && b.min.x <= right && b.max.y >= bottom && b.min.y <= top;
                    }
                    if (visible == r.m_IsVisible) continue;
                    r.m_IsVisible = visible;
                    if (active)
                        go.SendMessageInternal(visible ? "OnBecameVisible" : "OnBecameInvisible", null);
                }
            }
        }
    }
}
