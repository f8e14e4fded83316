/*
 * Shows one artifact as a clickable icon. SetIcon stores the artifact id, takes the frame from the
 * rarity table and takes either the normal sprite or the "_l" large sprite. It shows the lock
 * overlay while the saved level is zero or below. UpdateStatus refreshes only the lock, and
 * OnClick publishes the id to ArtifactListPopup before firing ButtonAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtifactIcon : MonoBehaviour
{
    [SerializeField]
    protected Image icon;
    [SerializeField]
    protected GameObject lockImage;
    [SerializeField]
    protected Image frame;

    /// <summary>
    /// -1 marks an icon that SetIcon has not filled yet, and UpdateStatus skips such icons.
    /// </summary>
    protected int id = -1;

    public UnityEngine.Events.UnityEvent ButtonAction;

    public void SetIcon(ArtifactData data, bool iconLarge = false)
    {
        id = data.Id;
        frame.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, DataCenter.ArtifactRarityDic[data.Rarity].UIFrame);
        if (iconLarge == false)
            icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, data.IconName);
        else
            icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, data.IconName + "_l");
        lockImage.SetActive(GameSave.GetArtifactLevel(id) <= 0);
    }

    public void UpdateStatus()
    {
        if (id != -1)
            lockImage.SetActive(GameSave.GetArtifactLevel(id) <= 0);
    }

    public void OnClick()
    {
        // The id is set before ButtonAction runs, so listeners can already read the clicked
        // artifact.
        ArtifactListPopup.SelectedArtifactId = id;
        if (ButtonAction != null)
        {
            ButtonAction.Invoke();
        }
    }
}
