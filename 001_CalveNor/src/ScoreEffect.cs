/*
 * Tints every listed Image with one color; Show tints first and then activates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScoreEffect : MonoBehaviour
{
    [SerializeField] List<Image> images;

    public void SetColor(Color c)
    {
        foreach (Image image in images)
            image.color = c;
    }

    public void Show(Color c)
    {
        SetColor(c);
        gameObject.SetActive(true);
    }
}
