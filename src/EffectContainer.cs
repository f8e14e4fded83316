/*
 * Points a serialized Spine BoneFollower at another bone by name, then calls its Reset after the
 * name change.
 */
using UnityEngine;
using Spine.Unity.Modules;

public class EffectContainer : MonoBehaviour
{
    [SerializeField] BoneFollower container;

    public void SetContainer(string containerName)
    {
        this.container.boneName = containerName;
        this.container.Reset();
    }
}
