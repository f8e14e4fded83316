using UnityEngine;


/// <summary>
/// Test behaviour with no logic; textField is set in the inspector.
/// </summary>
public class RichTextTest : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Text textField;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
