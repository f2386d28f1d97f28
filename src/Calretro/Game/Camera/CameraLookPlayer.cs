/*
 * Each late frame moves the camera toward the first living Player-tagged guy through the level's
 * ZoneLimitation. The camera keeps its own z. With no zone or no living guy, it stays where it is.
 */
using UnityEngine;
using Calretro.Game.Units.Player;
using Calretro.Game.ZoneLimit;

namespace Calretro.Game.Camera
{
	/// <summary>The camera: it follows the living guy, inside the zones of the level's ZoneLimitation.</summary>
	public class CameraLookPlayer : MonoBehaviour
	{
		public float smooth = 5f;

		ZoneLimitation zone;

		public void Awake()
		{
			zone = FindObjectOfType<ZoneLimitation>();
			if (zone != null)
			{
				zone.SetCammeraLook(this);
			}
		}

		public void LateUpdate()
		{
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
			{
				Guy guy = go.GetComponent<Guy>();
				if (guy != null && !guy.isDie && zone != null)
				{
					Vector2 target = guy.transform.position;
					Vector2 place = zone.Clamp(Vector2.zero);
					place = zone.Clamp((target - place) * Mathf.Clamp01(Time.deltaTime * smooth));
					Vector3 displacement = zone.DisplacementCamera(target);
					transform.position = new Vector3(place.x + displacement.x, place.y + displacement.y, transform.position.z);
					// Later guys are not looked at once one has been followed.
					return;
				}
			}
		}
	}
}
