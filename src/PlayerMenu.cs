/*
 * Keeps three engine objects hidden until ActivePlayerShip plays the menu animation and shows
 * them.
 */
using UnityEngine;

public class PlayerMenu : MonoBehaviour
{
    public float animationSpeed = 0.7f;
    public Animation playerMenuAnimation;
    public GameObject engine1;
    public GameObject engine2;
    public GameObject engine3;

    void Awake()
    {
        engine1.SetActive(false);
        engine2.SetActive(false);
        engine3.SetActive(false);
        // Sets the playback rate of clip Take 001; 0.7 plays it at 70 percent speed.
        playerMenuAnimation["Take 001"].speed = animationSpeed;
    }

    public void ActivePlayerShip()
    {
        playerMenuAnimation.Play();
        engine1.SetActive(true);
        engine2.SetActive(true);
        engine3.SetActive(true);
    }
}
