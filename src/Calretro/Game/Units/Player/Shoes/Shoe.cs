/*
 * Stomping boots power-up on a child of the Guy. The IsActive setter switches the fx child, GUI
 * icon and guy material and refills the hit charges. Deactivating also spawns the out effect
 * through a PoolManager coroutine. IsHitSomething checks a box below the guy, pushed down by this
 * frame's fall, and sends each unit found one Deathtouch hit. It plays effects, spends one charge
 * per hit and turns the boots off at zero. It also sets isJumpMore when jump is held.
 */
namespace Calretro.Game.Units.Player.Shoes
{
	using UnityEngine;
	using Game;
	using Game.Inputs;
	using Game.State;
	using Game.Unit;
	using Game.Hit;
	using Game.Gui;
	using Game.Singleton;
	using System.Collections;
	using Game.Units.Enemys;
	using System.Collections.Generic;
	using Game.Units.Enemys.Box;

	public class Shoe : MonoBehaviour
	{
		/// <summary>
		/// Charges given on each activation.
		/// </summary>
		public int hitCount = 10;
		public int hitPower;
		public Vector2 size;
		public string[] layers;
		public float oyHight = 6;
		public Effect effect;
		public Material shoeMaterial;
		public GameObject outObject;

		[System.Serializable]
		public struct Effect 
		{
			public GameObject particle;
			public float time;
			public Vector2 position;
		}
		

		public Shoe.HitShow hitShow;

		int layerMask;

		Transform tme;
		int currentHitCount;

		Guy guy;
		GameObject fx;

		/// <summary>
		/// Set when a hit lands with jump held, and cleared only by a call that hits nothing.
		/// </summary>
		public bool isJumpMore{get; private set;}

		/// <summary>
		/// Records that IsActive was set before Start, so Start does not switch off boots activated
		/// earlier.
		/// </summary>
		bool isInitiate;

		bool _isActive;
		public bool IsActive 
		{
			get {return _isActive;} 
			set 
			{
				isInitiate = true;
				if(_isActive && !value) 
				{
					// Runs on PoolManager.Instance so the out object is still pushed back after
					// this object changes.
					PoolManager.Instance.StartCoroutine(OutEfect());
					fx.SetActive(false);
					if(GUIManager.instance) GUIManager.instance.SetShoesShow(guy, false);
				}

				if(!_isActive && value) 
				{
					fx.SetActive(true);
					if(GUIManager.instance) GUIManager.instance.SetShoes(guy, true, hitCount);
				}

				_isActive = value;
				
				// Setting true again refills the charges even when already active.
				if(_isActive) 
				{
					guy.mgAnims.currentMaterial = shoeMaterial;
					OnLoadHitCount();
				}
				else 
				{
					guy.mgAnims.currentMaterial = null;
				}
			}

		}

#region Unity

		public void OnDrawGizmos()
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(transform.position, size);
		}

		public void OnLoadHitCount()
		{
			currentHitCount = hitCount;
			if(GUIManager.instance) GUIManager.instance.SetShoesJumpCount(guy, currentHitCount);
		}

		public void Awake()
		{
			tme = transform; 
			fx = tme.FindChild("fx").gameObject;
			guy = tme.parent.GetComponent<Guy>();

			layerMask = LayersManager.GetLayerMask(layers);
		}

		public void Start()
		{
			if(!isInitiate) IsActive = false;
		}
		#endregion

#region Logic

		public bool IsHitSomething()
		{
			var demiSize = size * 0.5f;



			var origin = base.transform.position;
			var direction = Vector3.down;

			var distance = size.y;

			var velocity = guy.body.velocity;

			// The box centre sits size.y below the origin plus this frame's vertical offset from
			// velocity, so a fast fall is caught early. With size (1, 0.5) and offset 0.2 the
			// centre is 0.7 below, and the box spans 0.95 to 0.45 below.
			var position = (Vector2)(origin + (direction * (distance + Mathf.Abs(Unit.UnitBase.ConvertVelocityToTransformOffset(velocity.y)))));

			var isHit = false;
			var hits = Physics2D.OverlapAreaAll(position - demiSize, position + demiSize, layerMask );
	
			// Prevents a unit with several colliders from being hit more than once per call.
			var listHitUnits = new List<UnitBase>(5);
			for(int i = 0, max = hits.Length; i < max; i++) 
			{	
				var currentHit = hits[i];
				if(currentHit == null) continue;

				if(currentHit.gameObject == guy.gameObject) 
				{
					continue;
				}
				


				var currentUnitHit = currentHit.GetComponent<UnitBase>();

				var box = currentUnitHit as Box;
				var stat = currentUnitHit as EnemyStatic;

				// Shoe-immune boxes and statics are skipped without spending a charge.
				if(box && box.notAffect.shoes || stat && stat.ignoreBoots) continue;


				// A collider without a UnitBase skips this block. It still plays effects, spends a
				// charge and counts as a hit.
				if(currentUnitHit && ! listHitUnits.Exists(x=> x == currentUnitHit)) 
				{
					var guyHit = currentUnitHit as Guy;
					// Another guy credits the wearer unless helmeted or blinking, but receives the
					// hit either way.
					if(guyHit != null && (!guyHit.mgHelmet.IsActive &&  !guyHit.isBlinking))
					{
						guy.OnBulletHItSomething(guyHit); 
					}

					var hitMessage = new HitMessage(Vector2.zero, Vector2.zero, hitPower, gameObject, 0f, HitType.Deathtouch);
					hitMessage.unitObject = this;
					currentUnitHit.OnHit(hitMessage);				
					listHitUnits.Add(currentUnitHit);
				}
				else if(currentUnitHit) continue;


				if(effect.particle) StartCoroutine(ShowEfect()) ;	
				if(hitShow.hit != null) 
				{
					StartCoroutine(ShowHit((Vector2)tme.position+ hitShow.offsetPosition));
				}


				// Pre-decrement: with hitCount 10 the tenth hit reaches 0 and deactivates. Two
				// units in one stomp spend two charges.
				if(-- currentHitCount <= 0) IsActive = false;



				if(GUIManager.instance) GUIManager.instance.SetShoesJumpCount(guy, currentHitCount);

				if(guy.IsControlJump) isJumpMore = true;
				isHit = true;
			}

			if(!isHit) isJumpMore = false;
			return isHit;
		}

		IEnumerator ShowEfect()
		{
			var go = PoolManager.Instance.Pull(effect.particle, (Vector2)base.transform.position+ effect.position, Quaternion.identity);	
			yield return new WaitForSeconds(effect.time);

			
			PoolManager.Instance.Push(go);
		}
		



		IEnumerator OutEfect()
		{
			var go = PoolManager.Instance.Pull(outObject, (Vector2)base.transform.position, Quaternion.identity);	
			// The out object is returned after a fixed 4 seconds.
			yield return new WaitForSeconds(4);
			
			PoolManager.Instance.Push(go);
		}

	

		IEnumerator ShowHit(Vector2 position)
		{
			var go = PoolManager.Instance.Pull(hitShow.hit, position, Quaternion.identity);	
			yield return new WaitForSeconds(hitShow.time);
			
			PoolManager.Instance.Push(go);
		}
#endregion



#region Utils

		[System.Serializable]
		public struct HitShow 
		{
			public GameObject hit;
			public float time;
			public Vector2 offsetPosition;
		}


#endregion
	}


	

}
