/*
 * Base for components that save through GameSave: Awake adds the object to the shared
 * GameSave.SaveObjectList and then calls the subclass's Load, and OnDestroy removes it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalviNor
{
    public abstract class GameSaveObject : MonoBehaviour, GameSaveInterface
    {
        protected virtual void Awake()
        {
            PushToGameSave();
            Load();
        }

        public virtual void PushToGameSave()
        {
            // The check keeps repeated calls from adding the same object twice.
            if (!GameSave.SaveObjectList.Contains(this))
            {
                GameSave.SaveObjectList.Add(this);
            }
        }

        public virtual void OnDestroy()
        {
            GameSave.SaveObjectList.Remove(this);
        }

        public abstract void Save();

        public abstract void Load();
    }
}
