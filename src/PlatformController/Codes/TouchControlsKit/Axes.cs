/*
 * Holds a named input axis with a float value, flags for inversion and enabling, and a name that
 * is serialized and rejects empty values.
 */
using System;
using UnityEngine;

namespace TouchControlsKit {
	#region Axis

	[Serializable]
	public sealed class Axes {

		#region Variables

		public bool inverse, enabled = true;
		
		[SerializeField]
		private string name = string.Empty;

		#endregion

		//////////////////////////////////////////////

		#region Constructors

		public Axes(string m_Name) { 
			// Keeps a name already set and uses the argument only when the field is still empty.
			name = name == string.Empty ? m_Name : name; 
		}

		#endregion

		//////////////////////////////////////////////

		#region Properties

		public string Name {
			get { 
				return name;
			}
			set {
				// Assigning the same name does nothing, and an empty name logs an error and is
				// ignored.
				if(name == value) {
					return;
				}
				else if(value == string.Empty) {
					Debug.LogError("ERROR: name for this axis cannot be empty!");
					return;
				}
				name = value;
			}
		}
		
		internal float value { get; private set; }

		#endregion

		//////////////////////////////////////////////

		#region Functions

		internal void SetValue(float m_value) {
			value = m_value;
		}

		#endregion

	}

	#endregion

}
