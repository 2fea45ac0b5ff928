/*
 * Dialogue choice entry: while the pointer is over it, the image and second text node are shown
 * and the first is hidden, and leaving restores them. Clicking passes NextDialogueId to
 * DialogueScript.StartDialogue to go to the next dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

namespace Keplerth
{
  public class ChooseItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
  {
    public Dialogue DialogueScript;
    /// <summary>
    /// 文本框1
    /// </summary>
    public GameObject DefaultTextNode;
    /// <summary>
    /// 文本框2
    /// </summary>
    public GameObject ChooseTextNode;
    public Text DefaultText;
    public Text ChooseText;
    public Image ItemImage;
    public int NextDialogueId;


    public void OnPointerEnter(PointerEventData eventData)
    {
      ItemImage.enabled = true;
      DefaultTextNode.SetActive(false);
      ChooseTextNode.SetActive(true);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
      ItemImage.enabled = false;
      DefaultTextNode.SetActive(true);
      ChooseTextNode.SetActive(false);
    }
    IEnumerator ReActiveInfo()
    {
      yield return null;
      ChooseTextNode.SetActive(false);
      ChooseTextNode.SetActive(true);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
      DialogueScript.StartDialogue(this.NextDialogueId);
    }
  }
}
