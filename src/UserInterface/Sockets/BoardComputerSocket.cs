/*
 * Socket holding one BoardComputer. It accepts only objects that carry that component and keeps
 * the component reference beside the socket's GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Sockets
{
	public class BoardComputerSocket : SocketBase<BoardComputer>
	{
		[SerializeField]
		protected BoardComputer boardComputer = null;

		public override event ActionSocketEventHandler ValueChanged;

		#region Properties
		/// <summary>
		/// Value goes by the socket object, so it is null once the socket is empty even if the
		/// field still holds a reference; the BoardComputer property returns the field as it is.
		/// </summary>
		public override BoardComputer Value { get { if (!IsEmpty) return boardComputer; else return null; } }

		public BoardComputer BoardComputer { get { return boardComputer; } }
		#endregion /Properties

		#region MonoBehaviour
		private void OnValidate()
		{
			if (boardComputer == null)
			{
				boardComputer = GetComponentInChildren<BoardComputer>();
			}

			if (boardComputer != null)
			{
				objectInSocket = boardComputer.gameObject;
			}

			ResetChildTransform();
		}
		#endregion /MonoBehaviour

		#region Socket Methods
		public override void Insert(GameObject newObject)
		{
			BoardComputer newBoardComputer = newObject.GetComponent<BoardComputer>();

			if (newBoardComputer == null)
			{
				return;
			}

			// base.Insert calls the overridden Clear, which destroys the old object and nulls the
			// field, so the new reference is set after it.
			base.Insert(newObject);

			boardComputer = newBoardComputer;
		}

		public override void Clear()
		{
			base.Clear();

			boardComputer = null;
		}
		#endregion /Socket Methods
	}
}
