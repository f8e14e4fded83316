/*
 * Has no members, so the component can only serve as a marker on an object.
 */
using UnityEngine;

public class ObjectReference : MonoBehaviour
{

}
