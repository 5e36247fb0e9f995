/*
 * Socket holding a Slider that passes the slider's changes on as ValueChanged with the new float.
 * The forwarding listener is attached in OnEnable and in Insert and detached in Clear, so it
 * follows whichever slider the socket currently holds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Sockets
{
	public class SliderSocket : SocketBase<float>
	{
		[SerializeField]
		protected Slider slider = null;

		public override event ActionSocketEventHandler ValueChanged;

		#region Properties
		public Slider Slider { get { return slider; } }

		/// <summary>
		/// An empty socket reads as 0.
		/// </summary>
		public override float Value { get { if (!IsEmpty) return slider.value; else return 0.0f; } }
		#endregion /Properties
		
		#region MonoBehaviour
		private void OnValidate()
		{
			if (slider == null)
			{
				slider = GetComponentInChildren<Slider>();
			}

			if (slider != null)
			{
				objectInSocket = slider.gameObject;
			}

			ResetChildTransform();
		}

		private void OnEnable()
		{
			if (slider != null)
			{
				// Removed first, so the control forwards once however often the socket is enabled.
				slider.onValueChanged.RemoveListener(ForwardValueChanged);
				slider.onValueChanged.AddListener(ForwardValueChanged);
			}
		}

		private void ForwardValueChanged(float value)
		{
			ValueChanged?.Invoke(this, value);
		}
		#endregion /MonoBehaviour

		#region Socket Methods
		/// <summary>
		/// base.Insert runs the overridden Clear, which detaches the listener from the old slider
		/// and nulls the field, so the new slider is stored and hooked afterwards.
		/// </summary>
		public override void Insert(GameObject newObject)
		{
			Slider newSlider = newObject.GetComponent<Slider>();

			if (newSlider == null)
			{
				return;
			}

			base.Insert(newObject);

			slider = newSlider;
			slider.onValueChanged.AddListener(ForwardValueChanged);
		}

		public override void Clear()
		{
			// The listener is detached before base.Clear destroys the object that holds the
			// slider.
			if (slider != null)
			{
				slider.onValueChanged.RemoveListener(ForwardValueChanged);
			}

			base.Clear();

			slider = null;
		}
		#endregion /Socket Methods
	}
}
