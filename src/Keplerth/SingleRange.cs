/*
 * Shows one range marker. With a flower it uses HaveFlowerSpr and hides Mark, and without one it
 * uses NoFlowerSpr and shows Mark.
 */
using UnityEngine;

namespace Keplerth
{
    public class SingleRange : MonoBehaviour
    {
        public Sprite HaveFlowerSpr, NoFlowerSpr;
        public GameObject Image, Mark;

        void Start()
        {

        }

        void Update()
        {

        }
        public void SetSingleRange(bool haveFlower)
        {
            if (haveFlower)
            {
                Image.GetComponent<SpriteRenderer>().sprite = HaveFlowerSpr;
                Mark.SetActive(false);
            }
            else
            {
                Image.GetComponent<SpriteRenderer>().sprite = NoFlowerSpr;
                Mark.SetActive(true);
            }
        }
    }
}
