/*
 * While isBuildModeConfig is set, every frame moves the start marker to (startX, startY) and the
 * end marker to (countX, countY), both at z = -20.
 */
using UnityEngine;

namespace Keplerth
{
	public class BuildMode : MonoBehaviour
	{
		private void Start()
		{
		}

		private void Update()
		{
			if (this.isBuildModeConfig)
			{
				this.start.transform.position = new Vector3(this.startX, this.startY, -20f);
				this.end.transform.position = new Vector3(this.countX, this.countY, -20f);
			}
		}

		public GameObject start;

		public GameObject end;

		public float countX = 5f;

		public float countY = 5f;

		public float startX;

		public float startY;

		public bool isBuildModeConfig;
	}
}
