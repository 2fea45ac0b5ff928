using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Keplerth;

public class ButtonLink : MonoBehaviour
{
    public Text curText;
    public Color NormalColor;
    public Color SelectColor;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Unity sends OnMouseEnter and OnMouseExit only to objects with a Collider.
    /// </summary>
    public void OnMouseEnter()
    {
        
        curText.color = SelectColor;
    }
    public void OnMouseExit() 
    {
        curText.color = NormalColor;
    }

    public void ClickLink()
    {
        // The label text itself is opened, so it must hold the full address.
        Application.OpenURL(curText.text);
    }
}
