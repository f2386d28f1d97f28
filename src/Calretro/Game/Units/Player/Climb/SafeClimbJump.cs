/*
 * Tells ClimbHold whether a grab is allowed: isCanCatch is true when no collider on colliLayers
 * overlaps a circle of colliRay around this transform, shifted by the guy's vertical velocity.
 * Start must run first to cache the transform, find the Guy two levels up and build the mask.
 */
using UnityEngine;

namespace Calretro.Game.Units.Player.Climb
{
	public class SafeClimbJump : MonoBehaviour {

		public string[] colliLayers;
		public float colliRay = 1;
		int layers;
		Transform tme;
		Guy guy;

		public bool isCanCatch
		{
			get {
				return Physics2D.OverlapCircle(tme.position + new Vector3(0, Unit.UnitBase.ConvertVelocityToTransformOffset(guy.body.velocity.y)), 
				                               colliRay,
				                               layers) == null;
			}
		}

		public void OnDrawGizmos()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, colliRay);
		}

		public void Start()
		{
			tme = this.transform;
			guy = tme.parent.parent.GetComponent<Guy>();
			layers = LayersManager.GetLayerMask(colliLayers);
		}
	}
}
