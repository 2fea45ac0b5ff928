/*
 * Obsolete trigger that sends Fight to its parent when a BodyRange collider enters, passing that
 * collider's parent object.
 */
using System;
using UnityEngine;

namespace Keplerth
{
	[System.Obsolete("")]
	public class PlayerAttackRange : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.name == "BodyRange")
            {
                transform.parent.gameObject.SendMessage("Fight", other.transform.parent.gameObject);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
        }
    }
}
