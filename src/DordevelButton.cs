/*
 * Holds one loaded native ad: its texture, texts and click action. GetSprite wraps the whole
 * texture in a sprite with a centred pivot, and UnregisterFromClickable removes a BoxCollider2D
 * from a GameObject at once.
 */
using UnityEngine;

namespace Dordevel {
	public class DordevelButton{
		public UnityEngine.Texture2D Texture;
		public string Text;
		public string Text2;
		public string CallToActionText;
		public System.Action Action;
		public System.Action<GameObject> RegisterIconAsClickable;
		public System.Action<GameObject> RegisterLabelAsClickable;

		public void UnregisterFromClickable (GameObject go) {
			BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
			if (collider!= null) {
				UnityEngine.Object.DestroyImmediate(collider);
			}
		}

		public UnityEngine.Sprite GetSprite () {
			return UnityEngine.Sprite.Create(Texture, new Rect(0,0, Texture.width, Texture.height), UnityEngine.Vector2.one / 2);
		}
	}
}
