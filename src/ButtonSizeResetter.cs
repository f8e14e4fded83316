/*
 * Restores unit scale on every enable, so a scale left over from earlier does not carry over.
 */
using UnityEngine;

public class ButtonSizeResetter : MonoBehaviour
{
    private void OnEnable()
    {
        transform.localScale = Vector3.one;
    }
}
