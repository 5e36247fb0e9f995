/*
 * Socket that adopts its first child in the editor and has no value: reading Value throws
 * NotSupportedException.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Sockets
{
	public class SensorsSocket : SocketBase<int>
	{
		public override event ActionSocketEventHandler ValueChanged;

		public override int Value { get { throw new NotSupportedException(); } }

		#region MonoBehaviour
		private void OnValidate()
		{
			// GetChild(0) throws on a transform without children, hence the early return.
			if (transform.childCount == 0)
			{
				return;
			}

			GameObject newObject = transform.GetChild(0).gameObject;

			if (newObject != null)
			{
				objectInSocket = newObject;
			}

			ResetChildTransform();
		}
		#endregion /MonoBehaviour
	}
}
