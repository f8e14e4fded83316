/*
 * Presents the result of an artifact spin. ShowSpotLight, ShowLighting and ShowResult turn on the
 * spotlight, spawn effect prefabs chosen by the artifact's rarity, and fill in the frame, icon,
 * name and description. Close hides the menus and destroys every effect spawned since the last
 * Close. Rarity data comes from DataCenter.ArtifactRarityDic, and effect prefabs load from
 * "Prefab/Effect/SpinEffect/". Comfirm raises OnSpinEnd for listeners.
 */
using CalviNor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinResultHandler : SceneInstance<SpinResultHandler>
{
    [SerializeField]
    private GameObject spotLight;
    [SerializeField]
    private GameObject resultMenu;
    [SerializeField]
    private CalviNor.UIAnimation.UITweenFadeCrossAnimation resultIconEffect;
    [SerializeField]
    protected Image resultIcon;
    [SerializeField]
    private TMPro.TextMeshProUGUI name;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Transform spinAnimationContainer;
    [SerializeField]
    protected Transform resultEffectContainer;
    [SerializeField]
    private Image frame;
    [SerializeField]
    protected GameObject weaponResultMenu;

    /// <summary>
    /// Every spawned effect is added here so that Close can destroy it.
    /// </summary>
    protected List<GameObject> effectList = new List<GameObject>();

    public event MethodVoid OnSpinEnd;

    private void Awake()
    {
        instance = this;
    }

    public Transform SpinAnimationContainer
    {
        get
        {
            return spinAnimationContainer;
        }
    }

    public void ShowSpotLight()
    {
        spotLight.SetActive(true);
    }

    public virtual void Close()
    {
        spotLight.SetActive(false);
        resultMenu.SetActive(false);
        resultIconEffect.gameObject.SetActive(false);
        weaponResultMenu.SetActive(false);

        // Destroys every tracked effect and empties the list for the next spin.
        foreach (var fx in effectList)
        {
            Destroy(fx);
        }
        effectList.Clear();
    }

    public virtual void ShowLighting(ArtifactData data)
    {
        // Indexing throws KeyNotFoundException if the rarity has no entry in the dictionary.
        var rarityData = DataCenter.ArtifactRarityDic[data.Rarity];

        GameObject fx = ReuseableObjectManager.Instantiate("Prefab/Effect/SpinEffect/" + rarityData.LightingEffect, transform);

        effectList.Add(fx);
        // The effect is parented to this object but placed at the result icon's world position.
        fx.transform.position = resultIcon.transform.position;
    }

    public virtual void ShowResult(ArtifactData data)
    {
        var rarityData = DataCenter.ArtifactRarityDic[data.Rarity];

        frame.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, rarityData.SpinFrame);
        // Both rarity effects go under resultEffectContainer and are tracked in effectList for
        // Close.
        effectList.Add(ReuseableObjectManager.Instantiate("Prefab/Effect/SpinEffect/" + rarityData.ItemEffect, resultEffectContainer.transform));
        effectList.Add(ReuseableObjectManager.Instantiate("Prefab/Effect/SpinEffect/" + rarityData.ItemBgEffect, resultEffectContainer.transform));

        resultIcon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, data.SpinIconName);
        // Resizes the image to the new sprite's native size.
        resultIcon.SetNativeSize();
        name.text = Localization.Get(data.Name);
        // Percentage values are multiplied by 100 before formatting. For example, an InitValue of
        // 0.25 fills the placeholder with 25.
        description.text = string.Format(Localization.Get(data.Description), data.InitValue * (data.VariableFormat.Equals("Percentage") ? 100 : 1));
        // Appends a second line with the artifact's damage bonus from ArtifactEffect, formatted by
        // ToPercentage.
        description.text += "\n" + Localization.Get("txt_plus_all_damage") + " " + DataCenter.Instance.ArtifactEffect.GetArtifactEffect(data.Id).DamageEffect.ToPercentage();

        resultIconEffect.gameObject.SetActive(true);
        resultIconEffect.FadeIn();
    }

    public virtual void Comfirm()
    {
        if (OnSpinEnd != null)
        {
            OnSpinEnd.Invoke();
        }
    }
}
