/*
 * Points a tutorial arrow at a world position, facing one of four directions, and can show a hint
 * below it, either as a localization key or as literal text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GeneralTutorialSheet : MonoBehaviour
{
    [SerializeField]
    protected RectTransform indicator;
    [SerializeField]
    protected TextMeshProUGUI description;
    [SerializeField]
    protected CalviNor.TMProLocalize descriptionKey;

    protected IndicatorDirection currentDirection = IndicatorDirection.Right;

    public void SetIndicator(Vector3 pointTo, IndicatorDirection d, Vector3 rectOffset)
    {
        indicator.gameObject.SetActive(true);
        // Scale and rotation are set only when the direction changes. The field starts at Right,
        // the default look. Left mirrors on x, while Up and Down rotate by 90 and -90 degrees.
        if (currentDirection != d)
        {
            currentDirection = d;
            switch (currentDirection)
            {
                case IndicatorDirection.Right:
                    indicator.localScale = Vector3.one;
                    indicator.localEulerAngles = Vector3.zero;
                    break;
                case IndicatorDirection.Left:
                    indicator.localScale = new Vector3(-1, 1, 1);
                    indicator.localEulerAngles = Vector3.zero;
                    break;
                case IndicatorDirection.Up:
                    indicator.localScale = Vector3.one;
                    indicator.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case IndicatorDirection.Down:
                    indicator.localScale = Vector3.one;
                    indicator.localEulerAngles = new Vector3(0, 0, -90);
                    break;
            }
        }
        // The position is set in world space first, then the offset is added to the anchored
        // position.
        indicator.position = pointTo;
        indicator.anchoredPosition3D += rectOffset;
    }
    public void SetIndicator(Vector3 pointTo, IndicatorDirection d, Vector3 rectOffset, string text, bool isKey)
    {
        SetIndicator(pointTo, d, rectOffset);
        description.gameObject.SetActive(true);
        if (isKey)
        {
            descriptionKey.Key = text;
        }
        else
        {
            description.text = text;
        }
        RectTransform r = description.transform as RectTransform;
        // The text sits 130 units below the arrow's anchored y, with x at 0.
        r.anchoredPosition3D = new Vector3(0, indicator.anchoredPosition.y - 130f);
    }
}
