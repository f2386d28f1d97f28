/*
 * Finds a grenade HUD widget under a given transform and shows a grenade count on it with a row of
 * point objects and an animator flag. UIGrenade.Build looks up the widget by name, then asks
 * UIGrenadePoints.Build to find the points container inside it and index that container's numbered
 * children. If either lookup fails, Build returns null and no wrapper is made. SetCount passes the
 * count to the points, which activate the first N slots and hide the rest. It then sets one
 * animator bool to true when the count is positive and to false otherwise.
 */
using UnityEngine;
using Calretro.Game.Singleton;
using Calretro.Game.Gui.GameGUI.Grenades;
using Calretro.Game.Units.Player;
using Calretro.Game.State;
using Calretro.Game.Inputs;

namespace Calretro.Game.Gui.GameGUI.Grenades
{
    class UIGrenade
    {
        private static readonly string NAME = "UI_Grenade";
        private static readonly string NAME_SECOND = "UICO_Granade";
        //--
        private GameObject ui;
        private Animator uiAnims;
        private UIGrenadePoints points;

        //--
        public static UIGrenade Build(Transform root, string name = null)
        {
            // A non-null name replaces NAME. If that lookup fails, NAME_SECOND is still tried,
            // whichever name was asked for first.
            Transform tfUi = root.FindChild((name == null ? NAME  : name));
            if(tfUi == null)
            {
                tfUi = root.FindChild(NAME_SECOND);
                if(tfUi == null)
                {
                    return null;
                }
            }
            UIGrenadePoints uiPoints = UIGrenadePoints.Build(tfUi);
            if(uiPoints == null)
            {
                return null;
            }
            UIGrenade uiGrenade = new UIGrenade();
            uiGrenade.ui = tfUi.gameObject;
            uiGrenade.uiAnims = uiGrenade.ui.GetComponent<Animator>();
            uiGrenade.points = uiPoints;
            return uiGrenade;
        }
        public void SetCount(int val)
        {
            // The pointsCount setter turns the point objects on or off, so slot visibility is
            // updated before the animator flag.
            points.pointsCount = val;
            if (points.pointsCount > 0)
            {
                SetAnimBool(true);
            }
            else
            {
                SetAnimBool(false);
            }
        }

        private void SetAnimBool(bool val)
        {
            // Only the first parameter named "isFuel" or "show" is set, and the method returns
            // after that. If the controller has neither parameter, no flag changes.
            foreach (AnimatorControllerParameter acp in uiAnims.parameters)
            {
                if (acp.name == "isFuel" || acp.name == "show")
                {
                    uiAnims.SetBool(acp.name, val);
                    return;
                }
            }
        }
    }
    class UIGrenadePoints
    {
        private static readonly string GRENADE_POINTS = "_granade";
        private static readonly string GRENADE_POINTS_SECOND_NAME = "_granades";
        //--
        private GameObject[] points;
        private int _pointsCount;

        //--
        public int pointsCount
        {
            get { return _pointsCount; }
            set
            {
                _pointsCount = value;
                //--
                int i = 0;
                // The shared index i carries over into the second loop. For example, a count of 3
                // activates slots 0 to 2, and the next loop hides slots 3 to 14. Null slots are
                // skipped in both loops.
                for (; i < _pointsCount; i++)
                {
                    if(points[i] != null)
                    {
                        points[i].SetActive(true);
                    }
                }
                for (; i < points.Length; i++)
                {
                    if (points[i] != null)
                    {
                        points[i].SetActive(false);
                    }
                }
            }
        }

        public static UIGrenadePoints Build(Transform root)
        {
            Transform tGrenadePoints = root.FindChild(GRENADE_POINTS);
            if (tGrenadePoints == null)
            {
                tGrenadePoints = root.FindChild(GRENADE_POINTS_SECOND_NAME);
                if (tGrenadePoints == null)
                {
                    return null;
                }
            }
            // Containers with fewer than 10 children are rejected, and the whole widget build then
            // fails.
            if (tGrenadePoints.childCount < 10)
            {
                return null;
            }
            // The array has 15 slots. Child "f1" or "1" goes to index 0. A number with neither
            // name leaves a null slot, which the pointsCount setter skips.
            GameObject[] pointsTemp = new GameObject[15];
            Transform point = null;
            // Children are looked up by the names 1 to childCount (inclusive), not by their
            // sibling order.
            for (int i = 1, i_End = tGrenadePoints.childCount; i <= i_End; i++)
            {
                    point = tGrenadePoints.FindChild("f" + i);
                if (point == null)
                {
                    point = tGrenadePoints.FindChild(string.Format("{0}", i));
                }
                if (point != null)
                {
                    pointsTemp[i - 1] = point.gameObject;
                }
            }
            return new UIGrenadePoints
            {
                points = pointsTemp
            };
        }
    }
}
