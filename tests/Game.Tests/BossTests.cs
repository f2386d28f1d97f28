using System.Linq;
using Calretro.Game.Bullets;
using Calretro.Game.Guns;
using Calretro.Game.Hit;
using Calretro.Game.Units.Bosses.L7.Guns;
using Calretro.Game.Units.Enemys;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
	public class BossTests : GuyScene
	{
		GameObject bullet;

		/// <summary>
		/// An enemy gun on the Enemy layer with a collider, a "point_shoot" child and a 0.5 s
		/// repeat.
		/// </summary>
		T Gun<T>(string name, GameObject parent) where T : EnemyShoot
		{
			var g = Make(name, parent);
			g.layer = LayerMask.NameToLayer("Enemy");
			g.AddComponent<BoxCollider2D>();
			Make("point_shoot", g);
			var shoot = g.AddComponent<T>();
			shoot.bullet = bullet;
			shoot.repeatTime = 0.5f;
			return shoot;
		}

		/// <summary>
		/// Counts live bullets by the name of the object that fired them.
		/// </summary>
		int Shots(string from)
		{
			return Object.FindObjectsOfType<NormalBullet>().Count(b => b.WhoShoot != null && b.WhoShoot.name == from);
		}

		[Fact]
		public void EachPhaseRaisesTheRackRunsItsWeaponAndLowersIt()
		{
			bullet = Prefab("bullet", "Untagged", typeof(NormalBullet));
			var boss = Make("boss guns");
			// Kept inactive until built, so its components start with every part in place.
			boss.SetActive(false);
			var turrets = Make("turrets", boss);
			var turretL = Gun<EnemyShootRotate>("turretL", Make("turrLeft", turrets));
			var turretR = Gun<EnemyShootRotate>("turretR", Make("turrRight", turrets));
			// Turrets start hidden; only OnShowTurrent brings them out.
			turretL.transform.parent.gameObject.SetActive(false);
			turretR.transform.parent.gameObject.SetActive(false);
			var drop = turrets.AddComponent<BossL7Turrents>();
			drop.fallOutGun = Prefab("gun pickup");
			drop.fallOutRight = new Vector2(0, 1);

			var rack = Make("guns", boss, typeof(Animator)).GetComponent<Animator>();
			var laserUnit = Make("unit", Make("1_laser", rack.gameObject, typeof(BossL7Laser)));
			var laserL = Laser("laserL", laserUnit, Vector3.zero);
			Laser("laserR", laserUnit, Vector3.zero);
			laserUnit.SetActive(false);
			var ballsUnit = Make("unit", Make("1_energyballs", rack.gameObject, typeof(BossL7EnergyBalls)));
			Gun<EnemyShoot>("energyL", ballsUnit).enabled = false;
			Gun<EnemyShoot>("energyR", ballsUnit).enabled = false;
			ballsUnit.SetActive(false);
			var tripleUnit = Make("unit", Make("1_triple", rack.gameObject, typeof(BossL7Triplecannon)));
			Gun<EnemyShoot>("c1", Make("uLeft", tripleUnit));
			Gun<EnemyShoot>("c2", Make("uRight", tripleUnit));
			tripleUnit.SetActive(false);

			var side = Make("side_lasers", boss, typeof(Animator));
			foreach (var name in new[] { "slaserL", "slaserR" }) Laser("gun", Make(name, side, typeof(BoxCollider2D), typeof(EnemySimpleBox)), Vector3.zero);
			var lift = side.AddComponent<BossL7LiftUp>();
			lift.magnet = Make("magnet");
			lift.flor = Make("flor", null, typeof(Animator));
			side.SetActive(false);

			var shockGo = Make("liser shock", boss);
			var shock = shockGo.AddComponent<BossL7LaserShock>();
			shock.laserTop = Make("top", shockGo, typeof(Animator));
			Laser("a", Make("L", shock.laserTop), Vector3.zero);
			Laser("b", Make("R", shock.laserTop), Vector3.zero);
			shock.laserBottom = Make("bottom", shockGo, typeof(BossL7Laser));
			Laser("laserL", Make("unit", shock.laserBottom), Vector3.zero);
			Laser("laserR", shock.laserBottom.transform.Find("unit").gameObject, Vector3.zero);
			shock.laserBottom.transform.Find("unit").gameObject.SetActive(false);
			shock.laserThird = Laser("third", shockGo, Vector3.zero);
			shock.laserThird.gameObject.SetActive(false);
			var guns = boss.AddComponent<BossL7GunsManager>();
			boss.SetActive(true);
			Run(0.1f);

			// Each phase: a show flag raises the rack, the test plays the rack animations, and the
			// weapon unit follows them.
			guns.showLaser = true;
			Run(0.1f);
			Assert.True(rack.GetBool("show") && laserUnit.activeSelf);
			guns.laserShot = true;
			Assert.True(laserL.alwaysShoot);
			guns.showLaser = false;
			Run(0.1f);
			Assert.False(rack.GetBool("show"));
			// Clearing the flag alone keeps the lasers out; the unit goes only once "guns_off"
			// plays.
			Assert.True(laserUnit.activeSelf);
			rack.Play("guns_off");
			Run(0.1f);
			Assert.False(laserUnit.activeSelf);
			Assert.True(guns.isLaserHide);

			guns.showEnergyBalls = true;
			rack.Play("guns_on");
			Run(0.1f);
			guns.energyBallsShot = true;
			// 0.3 s is under the 0.5 s repeat, so both guns must fire without first waiting a
			// repeat.
			Run(0.3f);
			Assert.True(Shots("energyL") > 0 && Shots("energyR") > 0);
			guns.showEnergyBalls = false;
			rack.Play("guns_off");
			Run(0.1f);
			Assert.False(ballsUnit.activeSelf);

			bool tripleEnded = false;
			guns.evtTripleCannonEnd = () => tripleEnded = true;
			guns.showTriplecannon = true;
			rack.Play("guns_rise");
			Run(0.6f);
			// Still rising after 0.6 s: no cannon fires until "guns_on" plays.
			Assert.Equal(0, Shots("c1"));
			rack.Play("guns_on");
			Run(0.3f);
			Assert.True(Shots("c1") > 0 && Shots("c2") > 0);
			guns.showTriplecannon = false;
			rack.Play("guns_off");
			Run(0.1f);
			// The end callback fires once the rack is lowered.
			Assert.True(tripleEnded);
			Assert.False(tripleUnit.activeSelf);

			guns.showLiftUp = true;
			rack.Play("guns_on");
			Run(0.1f);
			Assert.True(side.activeSelf && lift.magnet.activeSelf && side.GetComponent<Animator>().GetBool("open"));
			side.GetComponent<Animator>().Play("sLasers_on");
			Run(0.1f);
			// The floor opens only after the side lasers reach "sLasers_on".
			Assert.True(lift.flor.GetComponent<Animator>().GetBool("open"));
			Assert.True(side.transform.Find("slaserL/gun").GetComponent<GunEnemyLaser>().alwaysShoot);
			guns.showLiftUp = false;
			rack.Play("guns_off");
			Run(0.1f);
			side.GetComponent<Animator>().Play("sLasers_off");
			lift.flor.GetComponent<Animator>().Play("lift_down");
			Run(0.1f);
			// The lift hides only after the side lasers and the floor have both gone down.
			Assert.False(lift.magnet.activeSelf || side.activeSelf);
			Assert.True(guns.isLiftUpHide);

			guns.showLaserShock = true;
			rack.Play("guns_on");
			Run(0.1f);
			Assert.True(shock.laserTop.activeSelf && shock.laserThird.gameObject.activeSelf);
			// The shock shot waits for the top lasers to reach "toplasers_on".
			Assert.False(guns.isLaserShockActiveShot);
			shock.laserTop.GetComponent<Animator>().Play("toplasers_on");
			Run(0.1f);
			Assert.True(guns.isLaserShockActiveShot && shock.laserThird.alwaysShoot);
			guns.showLaserShock = false;
			Run(0.1f);
			shock.laserTop.GetComponent<Animator>().Play("toplasers_off");
			rack.Play("guns_off");
			Run(0.1f);
			Assert.False(shock.laserTop.activeSelf || shock.laserThird.gameObject.activeSelf);
			Assert.True(guns.isLaserShockIdle);

			guns.OnShowTurrent();
			Run(2.1f);
			Assert.True(turretL.gameObject.activeInHierarchy && turretR.gameObject.activeInHierarchy);
			turretL.OnInstancKill(new HitMessage().SetHit(HitType.Deathtouch));
			Run(0.1f);
			// One turret left keeps the phase open; both must die.
			Assert.False(guns.isTurrentDestroy);
			turretR.OnInstancKill(new HitMessage().SetHit(HitType.Deathtouch));
			Run(0.1f);
			Assert.True(guns.isTurrentDestroy);
			// The drop appears at fallOutRight, (0, 1), as the turrets sit at the origin.
			Assert.Equal(new Vector3(0, 1, 0), GameObject.Find("gun pickup(Clone)").transform.position);
		}
	}
}
