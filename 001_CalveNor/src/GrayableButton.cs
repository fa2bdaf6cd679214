/*
 * Turns a button's interactivity on or off and shows the gray background only while it is off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class GrayableButton : MonoBehaviour
{
    [SerializeField] GameObject normalBackground, grayBackground, content;
    [SerializeField] JButton jButton;

    public void SetActive(bool active)
    {
        jButton.interactable = active;
        grayBackground.SetActive(!active);
    }
}
