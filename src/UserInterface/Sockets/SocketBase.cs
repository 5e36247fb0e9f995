using UnityEngine;

namespace Dordevel.UserInterface.Sockets
{
	/// <summary>
	/// Base for a UI slot holding one object; the held object defines IsEmpty.
	/// </summary>
	public abstract class SocketBase<T> : MonoBehaviour
	{
		[Header("General settings")]
		[SerializeField]
		protected GameObject objectInSocket = null;

		public abstract event ActionSocketEventHandler ValueChanged;

		#region Properties
		public abstract T Value { get; }

		/// <summary>
		/// Returns true or false depending on if the object in Socket is null or not
		/// </summary>
		public bool IsEmpty { get { return objectInSocket == null; } }
		#endregion /Properties

		#region Socket Methods
		/// <summary>
		/// It sets the newobject as the object that will be inserted in the socket.
		/// </summary>
		public virtual void Insert(GameObject newObject)
		{
			if (newObject == null)
			{
				return;
			}

			// The previous content is destroyed before the new one is taken.
			Clear();

			objectInSocket = newObject;

			// Reparenting before the reset makes the position relative to the socket.
			objectInSocket.transform.SetParent(transform);
			ResetChildTransform();
		}

		/// <summary>
		/// It destroys the object that is already in the socket
		/// </summary>
		public virtual void Clear()
		{
			// Destroy is deferred to the end of the frame, so the old object still exists briefly.
			if(!IsEmpty)
			{
				Destroy(objectInSocket);
				objectInSocket = null;
			}
		}
		#endregion /Socket Methods

		protected void ResetChildTransform()
		{
			if (IsEmpty)
			{
				return;
			}

			((RectTransform)objectInSocket.transform).anchoredPosition = Vector3.zero;
			objectInSocket.transform.localRotation = Quaternion.identity;
		}

		public delegate void ActionSocketEventHandler(object aSender, T aValue);
	}
}
