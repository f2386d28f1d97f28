/*
 * Shows one shop category panel from the children named "c_…" and steps up or down through them in
 * hierarchy order. A States machine, advanced from Update, runs StFirstItem once and then waits in
 * StIdle until a guy is set. It then reads the guy's up/down controls and the button flags in
 * StGuyInShop. Each move reports the new name to UIShopManager, which forwards it to UIShopItems,
 * and pulses the matching arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calretro.Game.State;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui.Shop
{
	public class UIShopCategory : MonoBehaviour
	{
		class Category
		{
			public GameObject gObject;

			/// <summary>
			/// The name is the third underscore-separated part of the transform name, so
			/// "c_01_guns" gives "guns". A name with fewer than two underscores throws here.
			/// </summary>
			public Category (Transform tm)
			{
				gObject = tm.gameObject;
				Name = tm.name.Split('_')[2];
			}

			public bool IsActive {
				get {
					return gObject.activeSelf;
				}
				set {
					gObject.SetActive (value);
				}
			}

			public string Name {
				get;
				private set;
			}
		}

		public ArrowClick clickProperty;

		List<Category> categories = new List<Category> ();
		Calretro.Game.State.States states;

		Transform arrowUp, arrowDown;
		Image arrowUpImg, arrowDownImg;
		Color arrowUpBackupColor, arrowDownBackupColor;
		bool isArrowBig = false;

		public Calretro.Game.Units.Player.Guy CurrentGuy {
			get;
			private set;
		}

		int _currentCategoriesIndex = 0;

		/// <summary>
		/// Setting the index hides the old panel before showing the new one. There is no range
		/// check, so callers keep the value between 0 and the last index.
		/// </summary>
		int currentCategoriesIndex {
			get {
				return _currentCategoriesIndex;
			}
			set {
				categories [_currentCategoriesIndex].IsActive = false;
				_currentCategoriesIndex = value;
				categories [_currentCategoriesIndex].IsActive = true;
			}
		}

		/// <summary>
		/// The public callbacks set these flags, and StGuyInShop reads and clears them on a later
		/// frame, so a button press is handled inside the state loop.
		/// </summary>
		bool msgGuyOut = false;
		bool msgClickUp = false;
		bool msgClickDonwn = false;

		#region Public Methods
		public void OnGuyInShop (Calretro.Game.Units.Player.Guy guy)
		{
			CurrentGuy = guy;
		}

		public void OnGuyOut ()
		{
			msgGuyOut = true;
		}

		public void OnButtonClickUp ()
		{
			msgClickUp = true;
		}

		public void OnButtonClickDown ()
		{
			msgClickDonwn = true;
		}
		#endregion

		#region Events
		public void Start ()
		{
			// Hierarchy order of the "c_" children sets the up/down order, with index 0 at the
			// top.
			foreach (Transform tm in this.transform) {
				if (tm.name.StartsWith ("c_")) {
					categories.Add (new Category (tm));
				}
			}

			CurrentGuy = null;

            arrowUp = this.transform.FindChild("arrow_up");
            arrowDown = this.transform.FindChild("arrow_down");

			arrowUpImg = arrowUp.GetComponent<Image> ();
			arrowDownImg = arrowDown.GetComponent<Image> ();

			arrowUpBackupColor = arrowUpImg.color;
			arrowDownBackupColor = arrowDownImg.color;

			states = new States (StFirstItem, true);
			HideShowArrow ();
		}

		public void Update ()
		{
			if (states)
				states.Update ();
		}
		#endregion

		#region Helper Methods
		void ShowCurrentItem ()
		{
			UIShopManager.instance.OnCategorySelected (categories [currentCategoriesIndex].Name);
		}

		/// <summary>
		/// Scales and tints the arrow for clickProperty.time seconds, then restores scale one and
		/// the colour saved in Start. isArrowBig stays true meanwhile, so callers skip a new pulse
		/// while one runs.
		/// </summary>
		IEnumerator ShowArrowBig (Transform tm, Image img, Color backup)
		{
			isArrowBig = true;

			if (clickProperty.sound != null)
				clickProperty.sound.Play ();

			tm.localScale = new Vector3 (clickProperty.scale, clickProperty.scale, 1f);
			img.color = clickProperty.color;
			yield return new WaitForSeconds (clickProperty.time);

			tm.localScale = Vector3.one;
			img.color = backup;

			isArrowBig = false;

			yield break;
		}

		/// <summary>
		/// With three categories, index 0 hides only the up arrow and index 2 hides only the down
		/// arrow. With one category, both arrows are hidden.
		/// </summary>
		void HideShowArrow ()
		{
			if (currentCategoriesIndex < 1) {
				arrowUp.gameObject.SetActive (false);
			} else if (!arrowUp.gameObject.activeSelf) {
				arrowUp.gameObject.SetActive (true);
			}
			if (currentCategoriesIndex >= categories.Count - 1) {
				arrowDown.gameObject.SetActive (false);
			} else if (!arrowDown.gameObject.activeSelf) {
				arrowDown.gameObject.SetActive (true);
			}
		}

		#endregion 

		#region States
		IEnumerator<bool> StFirstItem ()
		{
			ShowCurrentItem ();
			states.SetState (StIdle);

			yield return true;
		}

		IEnumerator<bool> StIdle ()
		{
			HideShowArrow();
			while (true) {
				if (CurrentGuy != null) {
					states.SetState (StGuyInShop);
					break;
				}
				yield return true;
			}
			yield break;
		}

		/// <summary>
		/// Leaving is checked first, so it wins over an up or down request in the same frame.
		/// </summary>
		IEnumerator<bool> StGuyInShop ()
		{
			HideShowArrow();
			while (true) {
				if (msgGuyOut) {
					msgGuyOut = false;
					CurrentGuy = null;
					states.SetState (StIdle);
					break;
				}
				if (CurrentGuy.IsControlUp || msgClickUp) {
					msgClickUp = false;
					states.SetState (StGoUp);
					break;
				}
				if (CurrentGuy.IsControlDown || msgClickDonwn) {
					msgClickDonwn = false;
					states.SetState (StGoDown);
					break;
				}
				yield return true;
			}
			yield break;
		}

		/// <summary>
		/// At the top the index stays put, but the state still waits. The loop yields at least one
		/// frame and keeps waiting while up is held, so one press moves one category.
		/// </summary>
		IEnumerator<bool> StGoUp ()
		{
			if (currentCategoriesIndex > 0) {
				currentCategoriesIndex--;
				ShowCurrentItem ();
				if (!isArrowBig)
					StartCoroutine (ShowArrowBig (arrowUp, arrowUpImg, arrowUpBackupColor));
			}

			do {
				yield return true;
			} while (CurrentGuy.IsControlUp);
			states.SetState (StGuyInShop);

			yield break;
		}

		/// <summary>
		/// Mirror of StGoUp, bounded by the last index.
		/// </summary>
		IEnumerator<bool> StGoDown ()
		{

			if (currentCategoriesIndex < categories.Count - 1) {
				currentCategoriesIndex++;
				ShowCurrentItem ();
				if (!isArrowBig)
					StartCoroutine (ShowArrowBig (arrowDown, arrowDownImg, arrowDownBackupColor));
			}

			do {
				yield return true;
			} while (CurrentGuy.IsControlDown);
			states.SetState (StGuyInShop);

			yield break;
		}
		#endregion
	}
}
