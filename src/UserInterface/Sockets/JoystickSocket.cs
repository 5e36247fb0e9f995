/*
 * Socket holding a Joystick. It exposes the stick's two axes as a Vector2 value and accepts only
 * objects that carry a Joystick.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Sockets
{
	public class JoystickSocket : SocketBase<Vector2>
	{
		[SerializeField]
		protected Joystick joystick = null;

		public override event ActionSocketEventHandler ValueChanged;

		#region Properties
		public override Vector2 Value
		{
			get
			{
				if (!IsEmpty)
				{
					return new Vector2(joystick.Horizontal, joystick.Vertical);
				}

				// An empty socket reads as (0, 0).
				return Vector2.zero;
			}
		}

		public Joystick Joystick { get { return joystick; } }
		#endregion /Properties

		#region MonoBehaviour
		private void OnEnable()
		{
			// The last sibling is drawn after the others under the same parent, so the joystick
			// stays on top.
			transform.SetAsLastSibling();
		}

		private void OnValidate()
		{
			if (joystick == null)
			{
				joystick = GetComponentInChildren<Joystick>();
			}

			if (joystick != null)
			{
				objectInSocket = joystick.gameObject;
			}

			ResetChildTransform();
		}
		#endregion /MonoBehaviour

		#region Socket Methods
		public override void Insert(GameObject newObject)
		{
			Joystick newJoystick = newObject.GetComponent<Joystick>();

			if (newJoystick == null)
			{
				return;
			}

			// base.Insert first runs the overridden Clear, which nulls joystick, so the new one is
			// stored afterwards.
			base.Insert(newObject);

			joystick = newJoystick;
		}

		public override void Clear()
		{
			base.Clear();

			joystick = null;
		}
		#endregion /Socket Methods
	}
}
