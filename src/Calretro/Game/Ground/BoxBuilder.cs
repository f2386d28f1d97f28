/*
 * For each child transform with a BoxCollider2D, Start builds a flat textured quad matching the
 * collider's rectangle, and can add a child carrying a 3D BoxCollider with the same width and
 * height but a set depth. OnDrawGizmos draws the same rectangles in the editor. Both passes first
 * write absolute values back into each collider's size, so a negative size set in the inspector
 * becomes positive before anything is drawn or built from it. Start adds a MeshFilter and
 * MeshRenderer when a child lacks them, and does so before it checks for the collider.
 */
using UnityEngine;

namespace Calretro.Game.Ground
{
    public class BoxBuilder : MonoBehaviour
    {
        public Material mat;
        /// <summary>
        /// Semi-transparent green (alpha .2), used only for the editor gizmo cubes.
        /// </summary>
        public Color colorAny = new Color(.1f, 1, 0, .2f);
        public bool buildBox3D;
        public int layerIndex;

        /// <summary>
        /// zPosition is added to the world z of each generated 3D box, and zDepth is that box's
        /// thickness along z.
        /// </summary>
        public float zPosition = 1;
        public float zDepth = 2;

        public void OnDrawGizmos()
        {
            BoxCollider2D boxCollider = null;
            foreach (Transform item in transform)
            {
                boxCollider = item.GetComponent<BoxCollider2D>();
                if (boxCollider == null)
                {
                    continue;
                }
                Vector3 size = boxCollider.size;
                // BoxCollider2D.size is a Vector2, so size.z is zero here and only x and y change;
                // for example (-2, 3) is written back as (2, 3).
                size.x = Mathf.Abs(size.x);
                size.y = Mathf.Abs(size.y);
                size.z = Mathf.Abs(size.z);
                boxCollider.size = size;
                Gizmos.color = colorAny;
                // The child's local-to-world matrix makes the collider offset and size draw in the
                // child's space, following its position, rotation and scale.
                Gizmos.matrix = item.localToWorldMatrix;
                Gizmos.DrawCube(boxCollider.offset, boxCollider.size);
            }
        }

        public void Start()
        {
            int itemGenerated = 0;

            MeshFilter mFilter;
            MeshRenderer mRenderer;
            Mesh mesh;
            foreach (Transform item in transform)
            {
                mFilter = item.gameObject.GetComponent<MeshFilter>();
                if (mFilter == null)
                {
                    mFilter = item.gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
                }
                mRenderer = item.gameObject.GetComponent<MeshRenderer>();
                if (mRenderer == null)
                {
                    mRenderer = item.gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
                }
                // Every child gets the same material, mat.
                mRenderer.material = mat;
                mesh = new Mesh();
                mesh.Clear();
                var boxCollider = item.GetComponent<BoxCollider2D>();
                if (boxCollider == null)
                {
                    Debug.LogError(string.Format("{0}.Start - Child object (name: {1}) don't have BoxCollider2D", typeof(BoxBuilder).FullName, item.name));
                    continue;
                }
                Vector3 size = boxCollider.size;
                size.x = Mathf.Abs(size.x);
                size.y = Mathf.Abs(size.y);
                size.z = Mathf.Abs(size.z);
                boxCollider.size = size;

                // The offset is a Vector2, so center.z is 0.
                Vector3 center = boxCollider.offset;
                size = boxCollider.size;
                if (buildBox3D)
                {
                    BuildBox3D(item, center, size);
                }

                // The corners lie in the child's local space, at z = 0 because size.z and center.z
                // both come from 2D values. For size (2, 1) and center (0, 0), the vertices are
                // (1, -0.5), (1, 0.5), (-1, -0.5) and (-1, 0.5).
                mesh.vertices = new Vector3[]
                {
                    new Vector3(.5f*size.x + center.x,-.5f*size.y + center.y, .5f*size.z + center.z),
                    new Vector3(.5f*size.x + center.x,.5f*size.y+center.y, .5f*size.z+center.z),
                    new Vector3(-.5f*size.x+center.x,-.5f*size.y+center.y, .5f*size.z+center.z),
                    new Vector3(-.5f*size.x+center.x,.5f*size.y+center.y, .5f*size.z+center.z),
                };
                // Triangles 2-1-0 and 3-1-2 share the diagonal between vertices 1 and 2 and
                // together cover the rectangle; their winding decides which side faces the camera.
                mesh.triangles = new int[] { 2, 1, 0, 3, 1, 2 };
                // Bottom corners get v = 1 and top corners get v = 0, so the texture's v axis runs
                // opposite to local y.
                mesh.uv = new Vector2[]
                {
                    new Vector2(1.0f, 1.0f),
                    new Vector2(1.0f, 0f),
                    new Vector2(0f, 1.0f),
                    new Vector2(0f, 0f),
                };
                // Bounds must be recalculated after the vertices are assigned, because culling
                // uses them.
                mesh.RecalculateBounds();
                mesh.RecalculateNormals();
                mesh.Optimize();

                mFilter.mesh = mesh;

                itemGenerated++;
            }

        }

        /// <summary>
        /// Places the box at the child's world position plus the unrotated collider offset plus
        /// zPosition on z. For a child at (5, 0, 0), offset (1, 2) and zPosition 1, the box sits at
        /// (6, 2, 1) with size (size.x, size.y, zDepth).
        /// </summary>
        void BuildBox3D(Transform t, Vector3 center, Vector3 size)
        {
            var boxPosition = t.position + center + new Vector3(0, 0, zPosition);
            var boxSize = new Vector3(size.x, size.y, zDepth);

            var box3d = new GameObject("BoxBuilder[Box 3d] - " + t.name);
            box3d.transform.position = boxPosition;
            box3d.transform.rotation = t.rotation;
            // layerIndex lets physics queries pick these boxes out by layer.
            box3d.layer = layerIndex;
            box3d.transform.parent = t;

            var boxCollider = box3d.AddComponent<BoxCollider>();
            // The center is zero because the box position already includes the collider offset.
            boxCollider.center = Vector3.zero;
            boxCollider.size = boxSize;
        }
    }
}
