using UnityEngine;

namespace Calretro.Game.Guns
{
	public class GunEnemyLaser : GunLaser
	{
		/// <summary>
		/// Zatrzyma gracza i jednostkę w momencie trafienia w nie, zmniejszy też tylko licznik życia bez efektów wybuchu, itp
		/// </summary>
		public bool dotStopUnitAndPlayer;
		public string[] layers;

		public int power = 1;
		public float hitEnergy = 1;

		public float laserWidth = .1f;

		/// <summary>
		/// Replaces Gun.Awake entirely; only the effects and the layer mask of the listed layers
		/// are prepared.
		/// </summary>
		public override void Awake ()
		{
			InitFx ();
			layerMask = LayersManager.GetLayerMask(layers);
		}


		/// <summary>
		/// The direction part must be a GunLaserDirectionPart, or the cast throws; no fire sound is
		/// played here.
		/// </summary>
		protected override void DirectionPartShot (GunDirectionPart currentDirectionPart)
		{
			((GunLaserDirectionPart)currentDirectionPart).Shoot (this);
		}
	}
}
