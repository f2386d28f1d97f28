/*
 * A fuel gauge made of ten segment objects named "f1" to "f10" under a child named "_fuel".
 * Setting FuelCount activates the first N segments and hides the rest. Build returns null when
 * "_fuel" is missing or has fewer than 10 children.
 */
using Calretro.Game.Singleton;
using UnityEngine;
using Calretro.Game.Gui;

namespace Calretro.Game.Gui
{
    class UIFuelPoints
    {
        private static readonly string FUEL_POINTS = "_fuel";
        //--
        private GameObject[] points;
        private int _fuelCount;

        //--
        public int FuelCount
        {
            get { return _fuelCount; }
            set
            {
                _fuelCount = value;
                int i = 0;
                // Example: a FuelCount of 4 activates indices 0 to 3, and the second loop hides
                // indices 4 to 9.
                for(; i < _fuelCount; i++)
                {
                    points[i].SetActive(true);
                }
                for(; i < points.Length; i++)
                {
                    points[i].SetActive(false);
                }
            }
        }

        public static UIFuelPoints Build(Transform root)
        {
            Transform tFuelPoints = root.FindChild(FUEL_POINTS);
            if (!tFuelPoints)
            {
                return null;
            }
            if (tFuelPoints.childCount < 10)
            {
                return null;
            }
            // Exactly ten slots. "f1" maps to index 0, and children beyond "f10" are never
            // referenced.
            GameObject[] pointsTemp = new GameObject[10];
            for (int i = 1, i_End = pointsTemp.Length; i <= i_End; i++)
            {
                pointsTemp[i - 1] = tFuelPoints.FindChild("f" + i).gameObject;
            }
            return new UIFuelPoints
            {
                points = pointsTemp
            };
        }
    }
}
