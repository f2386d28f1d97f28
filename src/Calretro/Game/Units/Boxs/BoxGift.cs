/*
 * Runs a pickup box as a two-state coroutine machine stepped by Update. In StateClose the closed
 * sprite is shown and the box waits for a Player-tagged collider to enter its trigger. StateOpen
 * then hands that collider to the callback given to SetOpenCloseObjects and starts the BoxOpen
 * blink, staying open until OnCloseAgain or OnResurrection asks it to close. IsActive is true
 * while closed and false while open, and derived boxes such as BoxJetPack wire the sprite and
 * callback through SetOpenCloseObjects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Calretro.Game.Unit;

namespace Calretro.Game.Units.Boxs
{
    public class BoxGift : MonoBehaviour, IUnitRoot
    {
        public float blinkTime = 3.0f;
        public float blinkFrameTime = 0.2f;
        public float blinkWaitStartTime = 1.2f;

        Calretro.Game.State.States state;
        /// <summary>
        /// Called with the opening collider when the box opens; when it is null, opening only plays
        /// the sprites.
        /// </summary>
        System.Action<Collider2D> eventCallBoxOpen;
        GameObject sprite;
        SpriteRenderer spriteOpen;
        /// <summary>
        /// The first Player collider to touch the closed box; later ones are ignored until this is
        /// cleared by OnCloseAgain or on leaving StateOpen.
        /// </summary>
        Collider2D guyOpen;

        bool closeAgain;

        #region IUnitRoot
        public bool IsActive { get; protected set; }
        public virtual Vector3 Direction { get { return Vector3.zero; } set { } }
        public virtual bool isJumped { get { return false; } }
        public virtual bool isShoots { get { return false; } }
        public virtual bool IsMoved { get { return false; } }
        public virtual bool IsGrounded { get { return false; } }
        public virtual GameObject gObject { get { return gameObject; } }

        #endregion

        public virtual void Start()
        {
            state = new Calretro.Game.State.States(StateClose);
        }
        public void Update()
        {
            if (state)
                state.Update();
        }

        #region State

        public void SetOpenCloseObjects(GameObject spr, System.Action<Collider2D> evtCallBox)
        {
            eventCallBoxOpen = evtCallBox;

            sprite = spr;
            // The open sprite is looked up as an "open" sibling of the closed sprite; when none
            // exists the box opens without the blink.
            Transform tOpen = sprite.transform.parent.FindChild("open");
            if (tOpen != null)
                spriteOpen = tOpen.GetComponent<SpriteRenderer>();
            else
                spriteOpen = null;
            guyOpen = null;
            closeAgain = false;
            // Replaces any running machine so a rewired box starts closed.
            state = new Calretro.Game.State.States(StateClose);

            IsActive = true;
        }

        protected virtual void ShowSpritesOpenBlink()
        {
            if (eventCallBoxOpen != null)
                eventCallBoxOpen(guyOpen);
            StartCoroutine(BoxOpen());
        }
        protected virtual void ShowSpritesClose()
        {
            sprite.SetActive(true);
        }
        IEnumerator BoxOpen()
        {
            sprite.SetActive(false);
            if (spriteOpen != null)
            {
                spriteOpen.gameObject.SetActive(true);
                spriteOpen.enabled = true;
            }

            // With the defaults the open sprite stays on for 1.2 seconds, then flips every 0.2
            // seconds until about 3 seconds have been counted, roughly fifteen flips, and is then
            // hidden.
            yield return new WaitForSeconds(blinkWaitStartTime);
            float frameTime = 0.0f;
            do
            {
                yield return new WaitForSeconds(blinkFrameTime);
                frameTime += blinkFrameTime;
                if (spriteOpen != null)
                {
                    spriteOpen.enabled = !spriteOpen.enabled;
                }
            } while (frameTime < blinkTime);
            if (spriteOpen != null)
            {
                spriteOpen.enabled = false;
                spriteOpen.gameObject.SetActive(false);
            }
        }
        #endregion

        #region function
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Player" && guyOpen == null)
            {
                guyOpen = other;
            }
        }
        public void OnCloseAgain()
        {
            guyOpen = null;
            closeAgain = true;
            if (spriteOpen != null)
                spriteOpen.enabled = true;
        }
        public virtual void OnResurrection()
        {
            OnCloseAgain();
        }
        #endregion

        #region state machine
        protected virtual IEnumerator<bool> StateClose()
        {
            IsActive = true;
            ShowSpritesClose();
            while (true)
            {
                if (guyOpen != null)
                {
                    state.SetState(StateOpen);
                    break;
                }
                yield return true;
            }
        }
        protected virtual IEnumerator<bool> StateOpen()
        {
            IsActive = false;
            ShowSpritesOpenBlink();
            while (true)
            {
                if (closeAgain)
                {
                    state.SetState(StateClose);
                    break;
                }
                yield return true;
            }
            // Runs right after SetState in the same step, leaving both flags cleared for the next
            // close-open cycle.
            guyOpen = null;
            closeAgain = false;
        }
        #endregion
    }
}
