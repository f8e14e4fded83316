using UnityEngine;

/// <summary>
/// The mark on a cell telling the player something can be done there.
/// </summary>
public class NoticeIcon : MonoBehaviour
{
    public void SetStatus(bool isOn)
    {
        gameObject.SetActive(isOn);
    }
}
