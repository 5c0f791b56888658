using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Car door that opens and closes on a tap. A Sticker dropped into its child Container shows
    /// on stickerSr with the sticker's opened or closed sprite, following the door.
    /// </summary>
    public class CarDoor : MonoBehaviour
    {
        public bool open;
        public SpriteRenderer doorSr;
        public Sprite openSprite;
        public SpriteRenderer stickerSr;
        public Sprite openSticker;
        public Sprite closedSticker;

        PickController pc;
        Container con;
        Sprite closedSprite;

        void Start()
        {
            pc = GetComponent<PickController>();
            con = GetComponentInChildren<Container>();
            closedSprite = doorSr.sprite;
            pc.OnMouseDown += HandleMouseDown;

            // stickerSr is optional (CarTest checks it), and with it the sticker slot.
            if (con != null)
            {
                con.OnReceivedObject += HandleReceivedObject;
            }
        }

        public void HandleMouseDown()
        {
            open = !open;
            doorSr.sprite = open ? openSprite : closedSprite;
            ShowSticker();
        }

        void HandleReceivedObject(PickController pc)
        {
            // The received object must carry a Sticker component.
            Sticker sticker = pc.GetComponent<Sticker>();
            openSticker = sticker.openedStickerSprite;
            closedSticker = sticker.closedStickerSprite;
            ShowSticker();
        }

        void ShowSticker()
        {
            if (stickerSr != null)
            {
                stickerSr.sprite = open ? openSticker : closedSticker;
            }
        }

        public void CarWasPurchased()
        {
            if (con != null)
            {
                con.DoNotAcceptAnything = false;
            }
        }

        /// <summary>
        /// Shuts the door, stops the sticker slot accepting and clears the sticker, as
        /// StickerController does for the body sticker.
        /// </summary>
        public void CarWasSentAway()
        {
            if (open)
            {
                HandleMouseDown();
            }

            if (con != null)
            {
                con.DoNotAcceptAnything = true;
            }

            openSticker = null;
            closedSticker = null;
            ShowSticker();
        }
    }
}
