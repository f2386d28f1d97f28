using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calretro.Game.Camera;


namespace Calretro.Game.ZoneLimit
{
    /// <summary>
    /// Picks the active LimitUnit among direct children, clamps camera moves to it and finds the
    /// displacement zone under a position.
    /// </summary>
    public class ZoneLimitation : MonoBehaviour
    {
        public delegate void DelBlinkEvent();
        public string startLimit;

        private List<LimitUnit> units;
        private DisplacementZone[] displacements;
        private DisplacementZone lastDisplacement;

        private CameraLookPlayer camLook;
        private LimitUnit currentLimitUnit;

        public Vector2 positionLockZone
        {
            set
            {
                if (currentLimitUnit != null)
                {
                    currentLimitUnit.positinCameraLockZone = value;
                    // A zero move re-applies the unit's limits to the new lock position.
                    currentLimitUnit.Clamp(Vector2.zero);
                }
            }
        }

        public void OnDrawGizmos()
        {
            if (Application.isPlaying && displacements != null)
            {
                Gizmos.color = new Color(0.0f, 0.4f, 1.0f, 0.1f);
                foreach (DisplacementZone d in displacements)
                {
                    Gizmos.DrawCube(d.position, d.size);
                }
            }
        }

        public void OnTeleport(Vector2 position, string limitName)
        {
            // Units are matched by GameObject name and the first match wins.
            this.currentLimitUnit = null;
            LimitUnit unit = null;
            foreach (LimitUnit tmp in units)
            {
                if (limitName == tmp.name)
                {
                    unit = tmp;
                    break;
                }
            }
            this.currentLimitUnit = unit;
            unit.positinCameraLockZone = position;
            PutCameraToUnitZone();
        }

        public void Awake()
        {
            // Only direct children with a LimitUnit are gathered, in hierarchy order, before Start
            // needs them.
            this.units = GetUnits();
            this.displacements = GetDisplacements(units);
        }

        public void Start()
        {
            // camLook must already be set through SetCammeraLook, because this reads its
            // transform.
            this.SetLimitUnitToCameraMove();
        }

        public void SetCammeraLook(CameraLookPlayer clp)
        {
            this.camLook = clp;
        }

        public void SetLimitUnitToCameraMove()
        {
            // A unit farther than 99999 is never chosen.
            float minDist = 99999;
            float dist = 99999;
            LimitUnit cl = null;

            foreach (LimitUnit lu in units)
            {
                // Distance is measured in XY to the unit position plus its
                // clampObiectFirstPosition offset.
                dist = ((Vector2)camLook.transform.position - ((Vector2)lu.transform.position + lu.clampObiectFirstPosition)).magnitude;
                if (dist < minDist)
                {
                    minDist = dist;
                    cl = lu;
                }
            }

            this.currentLimitUnit = cl;
            PutCameraToUnitZone();
        }

        public void PutCameraToUnitZone()
        {
            Vector3 pos = camLook.transform.position;
            Vector2 cameraMove = currentLimitUnit.positinCameraLockZone;
            // Only x and y move; the camera keeps its depth.
            camLook.transform.position = new Vector3(cameraMove.x, cameraMove.y, pos.z);
        }

        public Vector2 Clamp(Vector2 move)
        {
            if (currentLimitUnit != null)
            {
                return currentLimitUnit.Clamp(move);
            }
            return move;
        }

        public Vector3 DisplacementCamera(Vector2 position)
        {
            // The cached zone is checked first, so where zones overlap it wins over earlier array
            // entries while the position stays inside it.
            if (lastDisplacement != null && lastDisplacement.IsInside(position))
            {
                return lastDisplacement.displacement;
            }

            int i = 0, n = displacements.Length;
            for (; i < n; i++)
            {
                if (displacements[i].IsInside(position))
                {
                    lastDisplacement = displacements[i];
                    return lastDisplacement.displacement;
                }
            }
            // Outside every zone the cache is cleared and the offset is zero.
            lastDisplacement = null;
            return Vector2.zero;
        }


        private List<LimitUnit> GetUnits()
        {
            List<LimitUnit> units = new List<LimitUnit>();
            LimitUnit unit = null;

            foreach (Transform child in transform)
            {
                unit = child.GetComponent<LimitUnit>();
                if (unit != null)
                {
                    units.Add(unit);
                }
            }

            return units;
        }

        private DisplacementZone[] GetDisplacements(List<LimitUnit> allUnits)
        {
            List<DisplacementZone> zones = new List<DisplacementZone>();
            DisplacementZone zone;
            foreach (LimitUnit unit in allUnits)
            {
                // Units without a zone are skipped, so the array can be shorter than the unit
                // list.
                zone = unit.displacementZone;
                if (zone != null)
                {
                    zones.Add(zone);
                }
            }
            return zones.ToArray();
        }
    }
}
