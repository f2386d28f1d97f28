/*
 * Player movement settings per held item, loaded by XmlSerializer from a "player" root with a
 * "properties" list. Each PropertyGeneral is keyed by its hold string and carries movement and
 * jump values. Setting SelectProperty picks the first entry with that hold, makes it current,
 * recomputes IsNothing and raises ChangeProperty with the new entry, the previous one and this
 * object. An unknown hold logs an error and changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Calretro.Game.Units.Player.Property
{
	using UnityEngine;
	using Calretro.Game.Unit;

	[XmlRoot("player")]
	public class PlayerProperty
	{
		
		/// <summary>
		/// Only HOLD_NAME_NOTHING affects IsNothing.
		/// </summary>
		public static readonly string HOLD_NAME_NOTHING = "nothing";
		public static readonly string HOLD_NAME_GUN = "gun";
		public static readonly string HOLD_NAME_GUN_SECOND = "gun second";
		public static readonly string HOLD_NAME_SUPER_GUN = "super gun";

		[XmlElement("properties")]
		public List<PropertyGeneral> properties = new List<PropertyGeneral>();

		PropertyGeneral currentProp;
		bool isNothing;

		/// <summary>
		/// Arguments are the new property, the previous property and the owner. The bool result is
		/// ignored.
		/// </summary>
		public event Func<PropertyGeneral, PropertyGeneral, PlayerProperty, bool> ChangeProperty;

		public string SelectProperty
		{
			set
			{
				// Find returns the first match, so any later entry with the same hold is never
				// selected.
				var findProp = properties.Find(h => h.hold == value);

				if(findProp == null) 
				{
					Debug.LogError(string.Format("{0}.SelectProperty - can't find property hold[ {1} ]", typeof(PlayerProperty).FullName, value));
					return;
				}

				// The previous entry is null on the first selection.
				var lastProp = currentProp;
				currentProp = findProp;
				isNothing = value == HOLD_NAME_NOTHING;

				// Raised even when the same hold is selected again.
				if(ChangeProperty != null) ChangeProperty(currentProp, lastProp, this);
			}
		}

		public PropertyGeneral CurrentProperty {get{return currentProp;}}

		public bool IsNothing {get {return isNothing;}}
	}


	public class PropertyGeneral
	{
		[XmlAttribute("hold")]
		public string hold;
		[XmlElement("speedMove")]
		public float speedMove;
		[XmlElement("timeStayOnGrip")]
		public float timeStayOnGrip;
		[XmlElement("jump")]
		public PropertyJump jump;
	}

	public class PropertyJump
	{
		[XmlAttribute("force")]
		public float force;
		[XmlAttribute("maxTime")]
		public float maxTime;
		[XmlAttribute("edgeGrip")]
		public float edgeGrip;
		[XmlAttribute("jetJump")]
		public float jetJump;
		[XmlAttribute("jetThrow")]
		public float jetThrow;
	}

}
