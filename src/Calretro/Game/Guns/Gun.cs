using UnityEngine;
using System.Collections;
using Calretro.Game.Unit;
using Calretro.Game.Sound;
using Calretro.Game.Inputs.MusicSound;
using System.Collections.Generic;
using Calretro.Game.Units.Boxs;
using Calretro.Game.Units.Player.Guns;

namespace Calretro.Game.Guns
{

    public class Gun : MonoBehaviour
    {
        public static readonly string SIDE_LEFT = "left";
        public static readonly string SIDE_RIGH = "right";


        public GameObject bullet;
        public GameObject bulletShell;

        public float repeatTime = .5f;

        public bool randomlyShoot;
        public bool rotateBullet;
        public bool alwaysShoot;

        public SoundUnitGun[] sounds;
        public enum SoundType : int
        {
            fire = 0,
            catchGun = 1,
            throwGun = 2,
        }

        [System.Serializable]
        public class SoundUnitGun : AudioUnit
        {
            public SoundType type;
        }

        /// <summary>
        /// One list per SoundType, indexed by its int value, so the array length must match the
        /// number of enum values; a new SoundType needs a larger array and its list created in
        /// Awake.
        /// </summary>
        protected List<SoundUnitGun>[] unitSounds = new List<SoundUnitGun>[3];

        protected GunDirectionPart gunLeftSide;
        protected GunDirectionPart gunRightSide;

        /// <summary>
        /// AudioSource broni
        /// </summary>
        protected AudioSource source;

        /// <summary>
        /// Czas kiedy broń będzie mogła by użyta np wystrzelić, przed upływem to czasu nie będzie reagować na użycie
        /// </summary>
        protected float currentWaitTime;

        /// <summary>
        /// Przechowuje GameObject ciała które to poruszaj bronią w grze. Może być to 
        /// player albo jakiś box(wsparcie) będzie go używać
        /// </summary>
        public IUnitRoot unitArms { get; set; }

        /// <summary>
        /// Informacja o tym, czy to gun jest aktywny do użytku
        /// </summary>
        protected bool isActive;

        private BoxWeapon _boxGun;
        /// <summary>
        /// Używane do wsparcia
        /// </summary>
        public BoxWeapon boxGun
        {
            get
            {
                return _boxGun;
            }
            set
            {
                _boxGun = value;
            }
        }

        /// <summary>
        /// Zwraca enum najbliżej opisujący typ broni
        /// </summary>
        public virtual GunsList typeOfTag
        {
            get
            {
                return Calretro.Game.SaveDatas.Shop.Xml.Gun.GunFromTagName(gameObject.tag);
            }
        }

        /// <summary>
        /// Jeżeli jest używany w grze do strzelania rakietą, to będzie miała zaznaczonego przeciwnika jakby był to
        /// ten określany jako przeciwnik
        /// </summary>
        /// <value>The target.</value>
        public Transform target { get; set; }

        /// <summary>
        /// Określa kierunek strzelania, można zmodyfikować
        /// </summary>
        /// <value>The direction part.</value>
        protected virtual GunDirectionPart directionPart
        {
            get
            {
                // Prefers the right side when it is enabled and has shoot points, otherwise the
                // left; a unit facing left (x < 0) reverses that preference.
                var directon = ((gunRightSide.enabled && gunRightSide.isShootsPointCount)) ? gunRightSide : gunLeftSide;
                if (unitArms != null)
                {
                    if (unitArms.Direction.x < 0)
                    {
                        directon = ((gunLeftSide.enabled && gunLeftSide.isShootsPointCount)) ? gunLeftSide : gunRightSide;
                    }
                }

                return directon;
            }
        }

        /// <summary>
        /// Kiedy włączony jest ekran że jeden musi inny podnieść gun
        /// </summary>
        public void OnSupportOpenBox()
        {
            StartCoroutine(SupportOpenBox());
        }





        /// <summary>
        /// Fires at once, without the repeatTime wait that Update applies.
        /// </summary>
        public void OnShot()
        {
            DirectionPartShot(directionPart);
        }

        /// <summary>
        /// Skorzystanie z nazwy
        /// </summary>
        /// <param name="pointName">Point name.</param>
        public void OnShotCurrentPointName(string pointName)
        {
            directionPart.OnShootCurrentPointName(pointName, bullet, bulletShell, randomlyShoot, rotateBullet, this);
            PlaySound(SoundType.fire);
        }

        public void OnEnable()
        {
            // Resets the wait so the gun can fire on the first Update after being enabled.
            currentWaitTime = 0;
        }

        public virtual void Awake()
        {
            // Requires child objects named exactly "left" and "right", each carrying a
            // GunDirectionPart; the other members use these without null checks.
            gunLeftSide = transform.FindChild(SIDE_LEFT).GetComponent<GunDirectionPart>();
            gunRightSide = transform.FindChild(SIDE_RIGH).GetComponent<GunDirectionPart>();
            source = GetComponent<AudioSource>();

            unitSounds[0] = new List<SoundUnitGun>();
            unitSounds[1] = new List<SoundUnitGun>();
            unitSounds[2] = new List<SoundUnitGun>();

            // Groups the inspector sounds by type so PlaySound can pick among them; must run
            // before any PlaySound call.
            foreach (var item in sounds)
            {
                unitSounds[(int)item.type].Add(item);
            }
        }

        public virtual void Start()
        {
            // Both sides start hidden; Direction shows one once the gun has a holder.
            gunLeftSide.Visible = false;
            gunRightSide.Visible = false;
        }

        public virtual void Update()
        {
            if (alwaysShoot || (unitArms != null && unitArms.isShoots))
            {
                // Throttles shooting: with repeatTime .5, a shot at 10.0 allows the next one only
                // after 10.5.
                if (Time.time > currentWaitTime)
                {
                    currentWaitTime = Time.time + repeatTime;
                    DirectionPartShot(directionPart);
                }
            }
        }


        public virtual void FixedUpdate()
        {
            Direction();
        }

        /// <summary>
        /// Oznacza, że jest używany
        /// </summary>
        public void TurnOn()
        {
            // SetActive(true) runs OnEnable, which clears the shot wait; Direction then shows the
            // side matching the holder.
            isActive = true;
            gameObject.SetActive(true);
            Direction();
            PlaySound(SoundType.catchGun);
        }

        /// <summary>
        /// Oznacza, że jest nie aktywny
        /// </summary>
        public void TurnOff()
        {
            // Clearing isActive here and boxGun below ends the SupportOpenBox loop.
            isActive = false;
            gameObject.SetActive(false);
            PlaySound(SoundType.throwGun);
            boxGun = null;
        }











        /// <summary>
        /// Rozpoczyna gun, w którą strone powinien być zwrócony, jest wywoływani w przypadku gdy gracz podnosi gun
        /// </summary>
        protected virtual void Direction()
        {
            // Without a holder both sides keep the visibility they already have.
            if (unitArms == null) { return; }
            if (unitArms.Direction.x < 0)
            {
                gunLeftSide.Visible = true;
                gunRightSide.Visible = false;
            }
            else
            {
                gunLeftSide.Visible = false;
                gunRightSide.Visible = true;
            }
        }

        /// <summary>
        /// Wykonan strzał w określonym kierunku podczas broni
        /// Zaimplementuj w rozszerzeniach 
        /// 
        /// Implement in extended
        /// </summary>
        /// <param name="currenDirectionPart">Curren direction part.</param>
        protected virtual void DirectionPartShot(GunDirectionPart currenDirectionPart)
        {
            currenDirectionPart.Shoot(bullet, bulletShell, randomlyShoot, rotateBullet, this);
            PlaySound(SoundType.fire);
        }



        /// <summary>
        /// Włącza dźwięk dla jednostki zdefiniowany wcześniej w inspektorze
        /// </summary>
        protected virtual void PlaySound(SoundType soundType)
        {
            var sound = unitSounds[(int)soundType];
            if (sound.Count > 0)
            {
                // Picks a random clip of the requested type and a random pitch between its
                // pinchMin and pinchMax; a type with no clips stays silent.
                var item = sound[Utils.RandomRange(0, sound.Count - 1)];
                source.pitch = Utils.RandomRange(item.pinchMin, item.pinchMax);
                source.PlayOneShot(item.clip,Singleton.SingleDontDestroy<Preferency>.instance.volumeFX);
            }
        }

        protected virtual void PlaySoundStop()
        {
            if (source != null)
            {
                source.Stop();
            }
        }

        protected virtual IEnumerator SupportOpenBox()
        {
            // Calls OnStillBeOpen once per second until the gun is turned off or loses its box.
            while (isActive && boxGun != null)
            {
                boxGun.OnStillBeOpen();
                yield return new WaitForSeconds(1);
            }
        }
    }
}
