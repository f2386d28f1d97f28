/*
 * Handles one facing side of a gun. Awake finds the side's sprite, shell ejection point and shoot
 * points among its children, and Shoot spawns pooled bullets and a shell when Gun calls it. The
 * shoot points are the point_shoot child followed by its direct children, and each fires along its
 * own local +x axis. A call fires from every point, from one random point, or from one named point
 * set by OnShootCurrentPointName for that call only. For laser guns, OnDrawLaser raycasts from the
 * same points to place the beam sprite and the GunLaser fx, and OnHideLaser clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using Calretro.Game.Inputs;
using Calretro.Game.Bullets;
using Calretro.Game.Bullets.Helper;
using Calretro.Game.Respawn;

namespace Calretro.Game.Guns
{
    public class GunDirectionPart : MonoBehaviour
    {
        /// <summary>
        /// Names of the child transforms looked up with FindChild.
        /// </summary>
        public static readonly string GUN_SPRITE = "sprite_gun";
        public static readonly string GUN_FIRE_POINT = "point_shoot";
        public static readonly string GUN_SHELL_OUT = "point_out";


        /// <summary>
        /// Returns false when there is no sprite, and ignores writes in that case.
        /// </summary>
        public bool Visible
        {
            get
            {
                return sprite != null ? sprite.Visible : false;
            }
            set
            {
                if (sprite != null) sprite.Visible = value;
            }
        }

        /// <summary>
        /// Its position is where shells spawn, and its local rotation sets the throw direction.
        /// </summary>
        protected Transform pointBulletShells;
        /// <summary>
        /// Przechowuje wszystkie punkty strzału
        /// </summary>
        protected List<Transform> pointsShoot = new List<Transform>();
        /// <summary>
        /// Pochodzi taka wartość, w przypadku gdy broń jest losowa, ma na celu uniknięcie powrót 2razy do tego samego punktu
        /// </summary>
        protected int? lastRandomNumber;
        /// <summary>
        /// Przechowuje nazwę aktualnego punktu z której ma zostać przeprowadzony przez broń transformację
        /// Jeżeli jest empty to wszystkie punkty wystrzeliwują bullet 
        /// </summary>
        protected string currentShotPointName;


        /// <summary>
        /// Set in Awake from the sprite_gun child.
        /// </summary>
        public GunSprite sprite { get; private set; }

        /// <summary>
        /// Określa czy jest dostępny choć jeden punkt strzału broni
        /// </summary>
        /// <value><c>true</c> if is shoots point count; otherwise, <c>false</c>.</value>
        public bool isShootsPointCount
        {
            get
            {
                return pointsShoot != null && pointsShoot.Count > 0;
            }
        }

        /// <summary>
        /// World position of the point_shoot child, or zero when that child is missing; GunLaser
        /// draws its editor ray from it.
        /// </summary>
        public Vector2 shotPointFirst
        {
            get
            {
                var point = transform.FindChild(GUN_FIRE_POINT);
                if (point != null)
                {
                    return point.position;
                }
                return Vector2.zero;
            }
        }

        public virtual void OnDrawLaser(GunLaser gunLaser)
        {
            RaycastHit2D hit;
            // The gun's mask is ANDed with the player-friendly mask in co-op, or with the
            // non-friendly mask otherwise. With no Respawn instance, the non-co-op mask is used.
            var layerMask = gunLaser.layerMask
                & ((Singleton.SingleTemp<Respawn.Respawn>.instance != null ? Singleton.SingleTemp<Respawn.Respawn>.instance.isCoOp : false) ? LayersManager.LAYER_MASK_PLAYER_FRIENDLY : LayersManager.LAYER_MASK_NO_PLAYER_FRIENDLY);
            if (!gunLaser.randomlyShoot)
            {
                // Casts one ray per shoot point. On a hit, the beam ends at the hit point and the
                // start and stop fx are shown. On a miss, the beam runs distanceRay along the
                // direction and the end fx sits there; for example, point (0, 0), direction (1, 0)
                // and distanceRay 2 give an end at (2, 0).
                for (int i = 0, count = pointsShoot.Count; i < count; i++)
                {
                    var direction = (Vector2)GetChildShotPointDirection(i);

                    hit = Physics2D.Raycast(pointsShoot[i].position, direction, gunLaser.distanceRay, layerMask);
                    if (hit.collider != null)
                    {
                        sprite.OnDrawLaser(pointsShoot[i].position, hit.point);
                        gunLaser.OnFxPosition(pointsShoot[i].position, hit.point, hit.point, true,true,false);
                    }
                    else
                    {
                        direction = direction * gunLaser.distanceRay + (Vector2)pointsShoot[i].position;
                        sprite.OnDrawLaser(pointsShoot[i].position, direction);
                        gunLaser.OnFxPosition(pointsShoot[i].position, pointsShoot[i].position, direction,true,false,true);
                    }
                }
            }
            else
            {
                // In random mode the beam starts from the point used by the last random shot, or
                // from point 0 before any random shot has been fired.
                var startLaserPoint = ((Vector2)pointsShoot[0].position);
                var direction = (Vector2)GetChildShotPointDirection(0);
                if (lastRandomNumber != null)
                {
                    startLaserPoint = ((Vector2)pointsShoot[lastRandomNumber.Value].position);
                    direction = (Vector2)GetChildShotPointDirection(lastRandomNumber.Value);
                }
                hit = Physics2D.Raycast(startLaserPoint, direction, gunLaser.distanceRay, layerMask);
                if (hit.collider != null)
                {
                    sprite.OnDrawLaser(startLaserPoint, hit.point);
                    gunLaser.OnFxPosition(startLaserPoint, hit.point, hit.point, true, true, false);
                }
                else
                {
                    direction = direction * gunLaser.distanceRay + startLaserPoint;
                    sprite.OnDrawLaser(startLaserPoint, direction);
                    gunLaser.OnFxPosition(startLaserPoint, startLaserPoint, direction, true, false, true);
                }
            }
        }

        /// <summary>
        /// Hides the beam sprite and turns all three fx off, parking them at the first shoot point.
        /// </summary>
        public void OnHideLaser(GunLaser gunLaser)
        {
            if (sprite != null)
            {
                sprite.OnHideLaser();
            }

            if (pointsShoot != null && pointsShoot.Count > 0)
            {
                gunLaser.OnFxPosition(pointsShoot[0].position, pointsShoot[0].position, pointsShoot[0].position, false, false, false);
            }
        }




        /// <summary>
        /// Ta konkretna broń będzie posiadała swoje punkty startowe do strzelania
        /// </summary>
        /// <param name="namePoint">Name point.</param>
        public void OnShootCurrentPointName(string namePoint, GameObject bullet, GameObject shell, bool randomShoot, bool isRotate, Gun gun)
        {
            // The name applies to this one Shoot call and is cleared right after it; Shot also
            // clears it.
            currentShotPointName = namePoint;
            Shoot(bullet, shell, randomShoot, isRotate, gun);
            currentShotPointName = null;
        }

        /// <summary>
        /// FindAllShootPoints needs the point_shoot child to exist, and Shoot later needs both
        /// sprite_gun and point_out.
        /// </summary>
        public void Awake()
        {
            pointBulletShells = transform.FindChild(GUN_SHELL_OUT);

            sprite = transform.FindChild(GUN_SPRITE).GetComponent<GunSprite>();
            FindAllShootPoints();
        }

        public virtual  void Shoot(GameObject bullet, GameObject shell, bool randomShoot, bool isRotate, Gun gun)
        {
            //Jeżeli sprite jest włączony robi switch jeżeli false to nie ma użycia robienia wystrzału
            if (sprite.isActiveAndEnabled)
            {
                // Only an active sprite fires. On an inactive side, Shoot returns without spawning
                // any bullet or shell.
                sprite.OnSwich();
            }
            else
            {
                return;
            }

            //wylosowanie wyboru missile, ( w zależności czy ma podaną dodatkową wartość name, to w tedy wystrzeliwować z ustalonego punktu
            if (!randomShoot)
            {
                if (currentShotPointName != null)
                {
                    // Exact name match among the shoot points. If no point matches, a warning is
                    // logged and no bullet is fired, but a shell is still thrown below.
                    var find = pointsShoot.Find(x => x.name == currentShotPointName);
                    if (find != null)
                    {
                        Shot(find.position, GetChildShotPointDirection(find), bullet, isRotate, gun);
                    }
                    else
                    {
                        Debug.LogWarningFormat("Nie znalazłem shtot point: {0}", currentShotPointName);
                    }
                }
                else
                {
                    // Each shoot point fires once per call.
                    for (int i = 0, max = pointsShoot.Count; i < max; i++)
                    {
                        Shot(pointsShoot[i].position, GetChildShotPointDirection(i), bullet, isRotate, gun);
                    }
                }
            }
            else
            {
                //Ilość dostępnych do strzelania missile(w losowej przypadku jak jest 2 a są 4 możliwe punkty do strzelania,
                //mogą się powtórzyć)
                var index = Utils.RandomRange(0, pointsShoot.Count - 1);
                // The index is stored so OnDrawLaser can start the beam from the same point.
                Shot(pointsShoot[index].position, GetChildShotPointDirection(index), bullet, isRotate, gun);
                lastRandomNumber = index;
            }

            //wyrzucenie shells
            var shellClone = PoolManager.Instance.Pull(shell, pointBulletShells.position, Quaternion.identity);
            // The pool may return null, and a clone without a BulletShell is left as it is;
            // otherwise the shell is thrown along the out point's local up.
            if (shellClone != null)
            {
                var bulletShells = shellClone.GetComponent<BulletShell>();
                if (bulletShells != null)
                {
                    bulletShells.Throw(pointBulletShells.position, pointBulletShells.localRotation * Vector2.up);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list with point_shoot at index 0, followed by its direct children in order;
        /// point_shoot with two children gives three points.
        /// </summary>
        protected void FindAllShootPoints()
        {
            var pointBullet = transform.FindChild(GUN_FIRE_POINT);

            pointsShoot.Clear();
            pointsShoot.Add(pointBullet);
            if (pointBullet.childCount > 0)
            {
                for (int i = 0, max = pointBullet.childCount; i < max; i++)
                {
                    pointsShoot.Add(pointBullet.GetChild(i));
                }
            }
        }

        protected virtual void Shot(Vector3 position, Vector3 direction, GameObject bullet, bool isRotate, Gun gun)
        {
            var clone = PoolManager.Instance.Pull(bullet, position, Quaternion.identity);
            BulletBase bulletBase = clone.GetComponent<BulletBase>();
			// The shooter is the holding unit's GameObject, or null when no unit holds the gun.
			bulletBase.WhoShoot = gun.unitArms != null ? gun.unitArms.gObject : null;

			bulletBase.GunShoot = gun;
            // Bullets are marked player-friendly only when a Respawn instance exists and reports
            // co-op.
            bulletBase.isPlayersFriendly = Singleton.SingleTemp<Respawn.Respawn>.instance!=null?Singleton.SingleTemp<Respawn.Respawn>.instance.isCoOp:false;
            if (isRotate)
                bulletBase.RotateToDirectionMove = direction;
            else
                bulletBase.Direction = direction;
            currentShotPointName = null;
        }

        /// <summary>
        /// Rotates local +x into world space; a point rotated 90 degrees about z fires along (0, 1,
        /// 0).
        /// </summary>
        protected Vector3 GetChildShotPointDirection(int index)
        {
            return pointsShoot[index].rotation * Vector3.right;
        }
        protected Vector3 GetChildShotPointDirection(Transform t)
        {
            return t.rotation * Vector3.right;
        }
    }
}
