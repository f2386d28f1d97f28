/*
 * A gift box that, when opened by a player, gives that player's Guy this box as its jet through
 * mgJet.GetJet, and overrides the jet fuel when OnTrigger supplied a positive count.
 */
using UnityEngine;

using Calretro.Game.Units.Player;

namespace Calretro.Game.Units.Boxs
{
    public class BoxJetPack : BoxGift
    {
        public int fuelCount = 5;
        public string spriteName = "i_jetpack";
        public GameObject throwJet;
        public GameObject smoke;
        public bool isNoRespawn;

        /// <summary>
        /// -1 means no override; any count of zero or below is ignored, and a stored count stays
        /// for later openings.
        /// </summary>
        int newFuelCount = -1;

        #region Method MonoBehaviour

        public void Awake()
        {
            SetOpenCloseObjects(transform.FindChild(spriteName).gameObject, (Collider2D other) =>
            {
                if (other != null && other.tag == "Player")
                {
                    Guy g = other.GetComponent<Guy>();
                    g.mgJet.GetJet = this;
                    if (newFuelCount > 0)
                        g.mgJet.fuelCount = newFuelCount;
                }
            });
        }

        #endregion

        public void OnTrigger(Collider2D coli, int count)
        {
            OnTriggerEnter2D(coli);
            newFuelCount = count;
        }
    }
}
