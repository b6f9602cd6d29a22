using UnityEngine;

//This class is using for the main menu buttons
public class MainManue : MonoBehaviour
{
    public GameObject LoadingImg;
    public GameObject MenuButton;
    public GameObject Buttons;
    public GameObject BackButton;

    public void BackToManu()  //Back from records to maim menu
    {
        // Moves the camera focus back to MenuButton before the main buttons return.
        FollowCam.S.setPoi("300", MenuButton);

        Buttons.SetActive(true);
        BackButton.SetActive(false);
    }
}
