/*
 * Groups the four Text labels and the join Button of a server status slot.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

public class UIServerStatusSlot : MonoBehaviour
{
    public Text titleText;
    public Text playersText;
    public Text latencyText;
    public Text addressText;
    public Button joinButton;
}
