/*
 * Socket holding a Toggle that passes its changes on as ValueChanged with the new state; Value
 * reads false when the socket is empty. The listener is added in OnEnable and Insert and removed
 * in Clear, so it follows the toggle currently held.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Sockets
{
	public class ToggleSocket : SocketBase<bool>
	{
		[SerializeField]
		protected Toggle toggle = null;

		public override event ActionSocketEventHandler ValueChanged;

		#region Properties
		public Toggle Toggle { get { return toggle; } }

		public override bool Value { get { return (IsEmpty) ? false : toggle.isOn; } }
		#endregion /Properties
		
		#region MonoBehaviour
		private void OnValidate()
		{
			if (toggle == null)
			{
				toggle = GetComponentInChildren<Toggle>();
			}

			if (toggle != null)
			{
				objectInSocket = toggle.gameObject;
			}

			ResetChildTransform();
		}

		private void OnEnable()
		{
			if (toggle != null)
			{
				// Removed first, so the control forwards once however often the socket is enabled.
				toggle.onValueChanged.RemoveListener(ForwardValueChanged);
				toggle.onValueChanged.AddListener(ForwardValueChanged);
			}
		}

		private void ForwardValueChanged(bool value)
		{
			ValueChanged?.Invoke(this, value);
		}
		#endregion /MonoBehaviour

		#region Socket Methods
		/// <summary>
		/// Objects without a Toggle are ignored, and the socket keeps its current content.
		/// </summary>
		public override void Insert(GameObject newObject)
		{
			Toggle newToggle = newObject.GetComponent<Toggle>();

			if (newToggle == null)
			{
				return;
			}

			// The overridden Clear, run from base.Insert, unhooks and forgets the old toggle, so
			// the new one is stored and hooked only after this call.
			base.Insert(newObject);

			toggle = newToggle;
			toggle.onValueChanged.AddListener(ForwardValueChanged);
		}

		public override void Clear()
		{
			if (toggle != null)
			{
				toggle.onValueChanged.RemoveListener(ForwardValueChanged);
			}

			base.Clear();

			toggle = null;
		}
		#endregion /Socket Methods
	}
}
