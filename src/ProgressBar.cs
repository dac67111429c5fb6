using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that shows a progress from 0 to 1 as the fill of an Image.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image fill;

    public float progress
    {
        get { return fill.fillAmount; }
        set { fill.fillAmount = value; }
    }
}
