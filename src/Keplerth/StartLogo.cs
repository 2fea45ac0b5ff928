/*
 * Loads the StartGame scene when LogoEnd is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Keplerth
{
  public class StartLogo : MonoBehaviour
  {
    public void LogoEnd()
    {
     SceneManager.LoadScene("StartGame");
    }
  }
}
