/*
 * Obsolete component whose Start does nothing.
 */
using System;
using UnityEngine;

namespace Keplerth
{
	[System.Obsolete("")]
	public class PlayerAction : MonoBehaviour
	{
		void Start()
		{

		}
	}
}
