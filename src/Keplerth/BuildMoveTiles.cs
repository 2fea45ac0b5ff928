/*
 * Holding Shift with the right mouse button drags this object. It keeps the offset between the
 * mouse and the object that was recorded when the right button went down.
 */
using UnityEngine;

namespace Keplerth
{
	public class BuildMoveTiles : MonoBehaviour
	{
		private void Start()
		{
		}

		private void Update()
		{
			if (Input.GetMouseButtonDown(1))
			{
				this.lastPos = Input.mousePosition - base.transform.position;
			}
			if (Input.GetMouseButton(1) && Input.GetKey(KeyCode.LeftShift))
			{
				base.transform.position = Input.mousePosition - this.lastPos;
			}
		}

		private Vector3 lastPos = Vector3.zero;
	}
}
