/*
 * Fires a configurable UnityEvent when this object is clicked, either through Unity's mouse-up
 * callback or each frame by raycasting from the viperInput pointer position while pointer button 0
 * is down.
 */
using UnityEngine;
using UnityEngine.Events;
using jalreVel;

namespace viperOSK_Examples
{
	public class viperOSK_SimpleButton : MonoBehaviour
	{
		public UnityEvent	action;


		void OnMouseUp()
		{
			action.Invoke();
		}
		
		//----
		
		public void Enable(bool enabled)
		{
			// Deactivating the object also stops Update, so a disabled button ignores pointer
			// input.
			gameObject.SetActive(enabled);
		}
		
		//----
		
		void InputFromPointerDevice()
		{
			// Pointer input.
			Vector2	pointerPos = viperInput.GetPointerPos();
			
			if(viperInput.PointerDown(0) == true)
			{
				RaycastHit hitData;
				// The ray reports only the nearest collider, so the button triggers only when
				// nothing blocks it.
				if(Physics.Raycast(Camera.main.ScreenPointToRay(pointerPos), out hitData) == true)
				{
					if(hitData.collider.gameObject == this.gameObject)
					{
						OnMouseUp();
					}
				}
			}
		}


		void Update()
		{
			InputFromPointerDevice();
		}
	}
}
