/*
 * Draws a 100-pixel IMGUI button near the top left that loads the strategy scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Swich : MonoBehaviour
{
    void OnGUI()
    {
        if (GUI.Button(new Rect(15, 15, 100, 100), "Load Level"))
        {
            SceneManager.LoadScene("strategy");
        }
    }
}
