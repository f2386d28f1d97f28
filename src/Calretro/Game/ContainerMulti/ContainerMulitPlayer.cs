using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.Inputs;
using Calretro.Game.Respawn;
using Calretro.Game.Singleton;
using Calretro.Game.Units.Player;
using Calretro.Game.Gui;
using Calretro.Game.Gui.Multiplayer;
using Calretro.Game.Gui.CoOp;
using Calretro.Game.Fx;

namespace Calretro.Game.ContainerMulti
{
    /// <summary>
    /// Holds one chosen player's control, the player number, and instanceID, which indexes
    /// Respawn.multiPlayers when spawning.
    /// </summary>
    public class Container
    {
        public MultiPlayerControl control { get; private set; }
        public int instanceID { get; private set; }
        public int playerNumber { get; private set; }

        public Container(MultiPlayerControl mpc, int instanceId, int number)
        {
            this.control = mpc;
            this.instanceID = instanceId;
            this.playerNumber = number;
        }
    }

    /// <summary>
    /// This object survives scene loads. It collects the players picked in the menus and spawns
    /// them once the multiplayer level is loaded.
    /// </summary>
    public class ContainerMulitPlayer : SingleDontDestroy<ContainerMulitPlayer>
    {
        private string multiLevelName;
        private LinkedList<Container> players = new LinkedList<Container>();
        private object _container;
        private bool lockWasLoaded;

        public object container
        {
            get { return _container; }
            set { _container = value; }
        }

        public string nexSceneName { get; set; }

        /// <summary>
        /// It only reacts to the level set through SetMultiLevel. Loading the main menu destroys
        /// this persistent object instead.
        /// </summary>
        public void OnLevelWasLoaded()
        {
            if (FxLoaderView.currentLevelName == multiLevelName)
            {
                // The lock stops a second load event from starting a parallel spawn run.
                // StartMultiLevel clears it when it finishes.
                if (!lockWasLoaded)
                {
                    lockWasLoaded = true;
                    StartCoroutine(StartMultiLevel());
                }
            }
            else if (FxLoaderView.currentLevelName == "menu_main")
            {
                Destroy(gameObject);
            }
        }

        public override void Awake()
        {
            base.Awake();
            lockWasLoaded = false;
        }

        public void SetMultiLevel(string name)
        {
            multiLevelName = name;
        }

        public string GetMultiLevelName()
        {
            return multiLevelName;
        }

        public bool IsPlayer(int number)
        {
            foreach (Container c in players)
            {
                if (c.playerNumber == number) return true;
            }
            return false;
        }

        /// <summary>
        /// Only players that are both active and done are kept. Entries are appended, so calling
        /// this again adds players on top of earlier ones.
        /// </summary>
        public void Add(LinkedList<UIPlayerChoose> playersChoosen)
        {
            foreach (UIPlayerChoose pc in playersChoosen)
            {
                if (pc.isActive && pc.isDone)
                {
                    players.AddLast(pc.container);
                }
            }
            MenuManager.instance.LoadScene("menu_multiplayer_stage");
        }

        public void Add(List<CoOpPlayerSelected> players, string levelName)
        {
            foreach (CoOpPlayerSelected cops in players)
            {
                if (cops.isReady && cops.container != null)
                {
                    this.players.AddLast(cops.container);
                }
            }

            MenuManager.instance.LoadScene(levelName);
        }

        private IEnumerator StartMultiLevel()
        {
            // Waits before spawning: 0.25 s in co-op and 2 s otherwise.
            yield return new WaitForSeconds((Respawn.Respawn.instance.isCoOp) ? 0.25f : 2.0f);
            RespawnPoint resPos = null;
            foreach (Container c in players)
            {
                // Polls every 0.1 s until Respawn returns a point. If none ever comes, the
                // coroutine never ends and lockWasLoaded stays set.
                do
                {
                    yield return new WaitForSeconds(0.1f);
                    resPos = Respawn.Respawn.instance.RandomPoint(null);
                }
                while (resPos == null);

                // instanceID must be a valid index into Respawn.multiPlayers.
                GameObject playerInstance = Instantiate(Respawn.Respawn.instance.multiPlayers[c.instanceID], resPos.position, Quaternion.identity) as GameObject;
                Guy guy = playerInstance.GetComponent<Guy>();
                guy.mgMultiContainer = c;
                guy.Direction = resPos.direction;
            }

            lockWasLoaded = false;
        }

    }

}
