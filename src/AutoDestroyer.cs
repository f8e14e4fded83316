using UnityEngine;

/// <summary>
/// Destroys its object a while after it is added, so a left effect can fade out first.
/// </summary>
public class AutoDestroyer : MonoBehaviour
{
    [SerializeField] private float lifeTime = 1f;

    private void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
