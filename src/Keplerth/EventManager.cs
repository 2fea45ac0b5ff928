/*
 * Makes an object selectable. A left click, or a right click while the cursor is over it, stores
 * it in GlobalDataManger.lastSelectObject and shows its optional highlight image.
 */
using UnityEngine;

namespace Keplerth
{
public class EventManager : MonoBehaviour
{
    public GameObject selectImage;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void ShowSelectImage(bool isShow)
    {
        if(selectImage)
        {
            selectImage.SetActive(isShow);
        }
    }

    void OnMouseDown()
    {
        GlobalDataManger.lastSelectObject = this.gameObject;
        ShowSelectImage(true);
    }

    void OnMouseOver()
    {
        if(Input.GetMouseButtonDown(1))
        {
            OnMouseDown();
        }
    }
}
}
