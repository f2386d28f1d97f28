/*
 * Teleports objects between two linked rectangles. Each frame, Update looks for a collider on the
 * listed layers inside the inArea rectangle around this object and moves its transform by
 * appeardTo.position, optionally mirroring its offset on x or y. A UnitBase that is moved also
 * gets OnTeleported. Start builds the layer mask and adds a child trigger with the same rectangle
 * on the screen-offset bullet layer. Gizmos show the source in red and the destination as a box of
 * the same size joined to it by a line.
 */
using UnityEngine;
using Calretro.Game.Unit;

namespace Calretro.Game.Ground
{
    public class ScreenOffset : MonoBehaviour
    {
        [System.Serializable]
        public class InArea
        {
            /// <summary>
            /// offsetCenter is relative to this transform's position, and size is the full width
            /// and height.
            /// </summary>
            public Vector2 offsetCenter;
            public Vector2 size;
        }
        [System.Serializable]
        public class Append
        {
            /// <summary>
            /// position is the destination centre, relative to this transform.
            /// </summary>
            public Vector2 position;
            public bool reverseX;
            public bool reverseY;
        }

        public InArea inArea;
        public Append appeardTo;
        public string[] layers;

        /// <summary>
        /// Layer mask built from layers in Start and used by the overlap query in Update.
        /// </summary>
        private int layerUsed;


        private static readonly Color COLOR_CONNECT= new Color(.5f,.5f,.0f,.45f);
        public void OnDrawGizmos()
        {
            var pos = (Vector2)transform.position;

            if (inArea != null)
            {
                Gizmos.color=Color.red;
                Gizmos.DrawWireCube(pos + inArea.offsetCenter, new Vector3(inArea.size.x, inArea.size.y, .1f));
            }

            if (appeardTo!=null)
            {
                Gizmos.color = COLOR_CONNECT;
                Gizmos.DrawCube(pos + appeardTo.position, new Vector3(inArea.size.x, inArea.size.y, .1f));
                Gizmos.DrawLine(pos,appeardTo.position+pos);
                Gizmos.color=Color.gray;
                Gizmos.DrawWireCube(pos + appeardTo.position, new Vector3(inArea.size.x, inArea.size.y, .1f));
            }
        }

        public void OnTeleport(Transform hit)
        {
            // The offset from the hit object to this object, mirrored per axis when requested.
            var newPos = (Vector2)transform.position-(Vector2)hit.position;
            if (appeardTo.reverseX)
            {
                newPos.x *= -1;
            }
            if (appeardTo.reverseY)
            {
                newPos.y *= -1;
            }
            var endPos = ((Vector2)transform.position + appeardTo.position);
            // Worked example: this object at (0, 0), appeardTo.position (10, 0), hit at (1, 2).
            // Then newPos is (-1, -2) and the hit lands at (11, 2); with reverseX it lands at (9,
            // 2) instead. The hit's z is kept.
            hit.position = (Vector3)(endPos - newPos)
                + new Vector3(0,0,hit.position.z);
            var u = hit.GetComponent<UnitBase>();
            if (u != null)
            {
                u.OnTeleported();
            }
        }

        

        public void Start()
        {
            layerUsed = LayersManager.GetLayerMask(layers);

            var tp = new GameObject("trigger point");
            // The trigger child sits at this object's origin, and its box copies the inArea offset
            // and size.
            tp.layer = LayersManager.LAYER_INDEX_SCREEN_OFFSET_BULLET;
            tp.transform.parent = transform;
            tp.transform.localPosition = Vector3.zero;
            var trigger = tp.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.offset = inArea.offsetCenter;
            trigger.size = inArea.size;
        }

        public void Update()
        {
            var pos = (Vector2)transform.position;
            // The corners are centre minus and plus half the size. Only the first collider
            // returned is moved each frame.
            var coll = Physics2D.OverlapArea(pos + inArea.offsetCenter - inArea.size * .5f,
                        pos + inArea.offsetCenter + inArea.size * .5f, layerUsed);
            if (coll != null)
            {
                OnTeleport(coll.transform);
            }
        }
    }
}
