using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Makes an object pressable and draggable through InputManager. A released item goes into
    /// the Container under it whose tag is one of targetContainers, or else falls.
    /// </summary>
    public class PickController : MonoBehaviour
    {
        public System.Action OnMouseDown;
        public System.Action OnMouseDrag;
        public System.Action OnMouseUp;
        public System.Action<Container> OnWasAccepted;
        public System.Action<Container> OnWasRemoved;
        public System.Action<Container> OnWasDiscarded;
        public System.Action<Collision2D> OnHitGround;
        public System.Action<Collider2D> OnGround;
        public System.Action OnSelfDestroy;

        /// <summary>
        /// Containers whose tagName this item may be dropped into.
        /// </summary>
        public List<Container> targetContainers = new List<Container>();
        /// <summary>
        /// The item stays where it is while pressed; its events still fire.
        /// </summary>
        public bool disableMove;
        /// <summary>
        /// A drivable car: its own scripts move it and place it on release.
        /// </summary>
        public bool isCar;
        /// <summary>
        /// A round item that rolls (a full tyre).
        /// </summary>
        public bool isBall;
        /// <summary>
        /// The item lies on an L_FREEZE surface and is drawn just in front of it.
        /// </summary>
        public bool onFreezeLayer;
        public LayerMask interactLayers;

        // Back to front; Unity adds new sorting layers in front of Default.
        static readonly string[] sortingLayers = { "Default", "S_PICK", "S_ACTIVE", "S_DRAG", "S_LIGHT", "S_UI" };
        const int dragOrder = 1000;
        const string dragLayer = "S_DRAG";

        Rigidbody2D rigidbodyObj;
        Collider2D polyColliderObj;
        bool homeKnown;
        string homeLayer;
        int homeOrder;
        bool lifted;
        Vector2 grabOffset;

        public Rigidbody2D RigidbodyObj
        {
            get
            {
                if (rigidbodyObj == null)
                    rigidbodyObj = GetComponent<Rigidbody2D>();
                return rigidbodyObj;
            }
        }

        /// <summary>
        /// The item's own collider: its PolygonCollider2D, or else its other collider.
        /// </summary>
        public Collider2D PolyColliderObj
        {
            get
            {
                if (polyColliderObj == null)
                    polyColliderObj = FindCollider();
                return polyColliderObj;
            }
        }

        /// <summary>
        /// Height of the collider's bottom above the pivot (negative when below it).
        /// </summary>
        public float PolyCollBasePoint
        {
            get;
            private set;
        }

        void Awake()
        {
            RememberHomeSorting();
            // In Awake, before any Start (ClothSetup.Wear) can switch the collider off.
            if (PolyColliderObj != null)
                CalculatePolyCollBasePoint();
        }

        void Start()
        {
            RememberHomeSorting();
        }

        /// <summary>
        /// Presses the item. Unless disableMove or isCar, it is lifted: taken out of the Container
        /// or other object that holds it, held still and drawn on the drag layer.
        /// </summary>
        public void MouseDown()
        {
            if (OnMouseDown != null)
                OnMouseDown();

            lifted = !disableMove && !isCar;
            if (!lifted)
                return;

            Container holder = transform.parent != null ? transform.parent.GetComponent<Container>() : null;
            if (holder != null)
                holder.Remove(this);
            else
                transform.SetParent(null);

            if (RigidbodyObj != null)
            {
                RigidbodyObj.isKinematic = true;
                RigidbodyObj.velocity = Vector2.zero;
            }
            SetSortingOrderTo(dragOrder, dragLayer);

            Vector3 mouse = InputManager.Instance.GetMousePosition;
            grabOffset = new Vector2(transform.position.x - mouse.x, transform.position.y - mouse.y);
        }

        /// <summary>
        /// Releases the item. A lifted item goes into a matching Container under it, or falls;
        /// OnMouseUp comes after, so its handlers see where it ended.
        /// </summary>
        public void MouseUp()
        {
            if (InputManager.Instance.TopMost == this)
                InputManager.Instance.TopMost = null;

            if (lifted)
            {
                lifted = false;
                Container target = FindTargetContainer();
                if (target != null)
                    target.Receive(this);
                else
                    Fall();
            }

            if (OnMouseUp != null)
                OnMouseUp();
        }

        public void SelfDestroy()
        {
            if (OnSelfDestroy != null)
                OnSelfDestroy();
            Destroy(gameObject);
        }

        /// <summary>
        /// To call after the collider's size changes.
        /// </summary>
        public void RecalculateBounds()
        {
            polyColliderObj = FindCollider();
            CalculatePolyCollBasePoint();
        }

        /// <summary>
        /// To call after the collider's offset changes.
        /// </summary>
        public void CalculatePolyCollBasePoint()
        {
            PolyCollBasePoint = PolyColliderObj.bounds.min.y - transform.position.y;
        }

        /// <summary>
        /// Gives the item its resting sorting: the order of the OverriderSortOrder above it when
        /// something holds it; on an L_FREEZE surface one in front of that surface; a car by its
        /// depth on the road; anything else the sorting it woke with.
        /// </summary>
        public void SetSpritesSortingOrders()
        {
            OverriderSortOrder holder = transform.parent != null ? transform.parent.GetComponentInParent<OverriderSortOrder>() : null;
            if (holder != null)
            {
                SetSortingOrderTo(holder.sortingOrder + holder.orderOffset, holder.sortingLayerName.ToString());
                return;
            }

            if (onFreezeLayer)
            {
                // With no surface under its base the item keeps the order it has.
                Collider2D surface = Physics2D.OverlapPoint(BasePoint(), LayerMask.GetMask("L_FREEZE"));
                Renderer surfaceRenderer = surface != null ? surface.GetComponent<Renderer>() : null;
                if (surfaceRenderer != null)
                    SetSortingOrderTo(surfaceRenderer.sortingOrder + 1, surfaceRenderer.sortingLayerName);
                return;
            }

            RememberHomeSorting();
            if (isCar)
            {
                // Lower on the road is nearer: 10 orders per world unit of height.
                SetSortingOrderTo(homeOrder - Mathf.RoundToInt(transform.position.y * 10), homeLayer);
            }
            else
            {
                SetSortingOrderTo(homeOrder, homeLayer);
            }
        }

        /// <summary>
        /// Puts every renderer under the item, inactive ones too, on that sorting layer and order.
        /// </summary>
        public void SetSortingOrderTo(int sortingOrder, string sortingLayerName)
        {
            RememberHomeSorting();
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerName = sortingLayerName;
                r.sortingOrder = sortingOrder;
            }
        }

        /// <summary>
        /// One held frame: a lifted item follows the mouse, keeping the point where it was
        /// grabbed, then OnMouseDrag fires (so its handlers can still move it).
        /// </summary>
        internal void Drag(Vector3 mouse)
        {
            if (lifted && !disableMove && !isCar)
                transform.position = new Vector3(mouse.x + grabOffset.x, mouse.y + grabOffset.y, transform.position.z);

            if (OnMouseDrag != null)
                OnMouseDrag();
        }

        /// <summary>
        /// Lets the item drop to the floor.
        /// </summary>
        internal void Fall()
        {
            SetSpritesSortingOrders();
            if (RigidbodyObj != null)
                RigidbodyObj.isKinematic = false;
        }

        /// <summary>
        /// Whether the item is drawn in front of other: by sorting layer, then sorting order of its
        /// own renderers, then the nearer z, then the one held inside the other.
        /// </summary>
        internal bool IsDrawnAbove(PickController other)
        {
            int layer, order, otherLayer, otherOrder;
            GetFrontSorting(out layer, out order);
            other.GetFrontSorting(out otherLayer, out otherOrder);
            if (layer != otherLayer)
                return layer > otherLayer;
            if (order != otherOrder)
                return order > otherOrder;
            if (transform.position.z != other.transform.position.z)
                return transform.position.z < other.transform.position.z;
            return Depth() > other.Depth();
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // Only the body that moved lands; something lying still under it is not hit.
            if (RigidbodyObj == null || RigidbodyObj.isKinematic)
                return;

            if (OnHitGround != null)
                OnHitGround(collision);
            if (OnGround != null)
                OnGround(collision.collider);
        }

        Container FindTargetContainer()
        {
            Container target = ContainerAt(transform.position);
            if (target == null)
                target = ContainerAt(InputManager.Instance.GetMousePosition);
            return target;
        }

        Container ContainerAt(Vector2 point)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(point, Vector2.zero, Mathf.Infinity, -1);
            foreach (RaycastHit2D hit in hits)
            {
                Container con = hit.collider.GetComponent<Container>();
                if (con != null && Accepts(con))
                    return con;
            }
            return null;
        }

        bool Accepts(Container con)
        {
            if (con.DoNotAcceptAnything || !(con.IsEmpty || con.AcceptMultipleObj))
                return false;
            // Never into one of its own containers.
            for (Transform t = con.transform; t != null; t = t.parent)
            {
                if (t == transform)
                    return false;
            }
            foreach (Container target in targetContainers)
            {
                if (target.tagName == con.tagName)
                    return true;
            }
            return false;
        }

        // The frontmost sorting among the enabled renderers that belong to this item and not to
        // an item it holds.
        void GetFrontSorting(out int layer, out int order)
        {
            layer = -1;
            order = int.MinValue;
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                if (!r.enabled || r.GetComponentInParent<PickController>() != this)
                    continue;
                int rank = SortingLayerRank(r.sortingLayerName);
                if (rank > layer || (rank == layer && r.sortingOrder > order))
                {
                    layer = rank;
                    order = r.sortingOrder;
                }
            }
        }

        static int SortingLayerRank(string sortingLayerName)
        {
            for (int i = 0; i < sortingLayers.Length; i++)
            {
                if (string.Equals(sortingLayers[i], sortingLayerName, System.StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return 0;
        }

        int Depth()
        {
            int depth = 0;
            for (Transform t = transform.parent; t != null; t = t.parent)
                depth++;
            return depth;
        }

        Vector2 BasePoint()
        {
            if (PolyColliderObj == null)
                return transform.position;
            Bounds b = PolyColliderObj.bounds;
            return new Vector2(b.center.x, b.min.y);
        }

        Collider2D FindCollider()
        {
            Collider2D poly = GetComponent<PolygonCollider2D>();
            if (poly != null)
                return poly;
            return GetComponent<Collider2D>();
        }

        // The sorting the item woke with, taken from its first renderer; SetSpritesSortingOrders
        // returns to it.
        void RememberHomeSorting()
        {
            if (homeKnown)
                return;
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            if (renderers.Length == 0)
                return;
            homeLayer = renderers[0].sortingLayerName;
            homeOrder = renderers[0].sortingOrder;
            homeKnown = true;
        }
    }
}
