/*
 * Places a timer button in a fixed slot for each active skill that the save shows at level one or
 * more, and shows or hides the time-travel button. Start walks skill ids 0 to count minus one.
 * After that, skill-upgrade events add one button at a time. Hero purchases, and hero upgrade
 * events whose first argument is 0, recheck whether time travel is unlocked. Created timers are
 * kept by id in a dictionary that other code reaches through the static Instance, which Awake
 * sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActiveSkillButtonManager : MonoBehaviour
{
    [SerializeField]
    private GameObject activeSkillPrefab;    
    [SerializeField]
    RectTransform[] skillBoxs;
    public RectTransform[] SkillBoxs
    {
        get { return skillBoxs; }
    }
    
    [SerializeField]
    Button timeTravelSkillButton;

    [SerializeField]
    GameObject pelreraButton;

    [SerializeField]
    GameObject speechButton;

    Dictionary<int, ActiveSkillTimer> activeSkillTimerDic = new Dictionary<int, ActiveSkillTimer>();
    public Dictionary<int, ActiveSkillTimer> ActiveSkillTimerDic
    {
        get { return activeSkillTimerDic; }
    }

    /// <summary>
    /// Set in Awake with no check, so the last one to wake replaces any earlier one.
    /// </summary>
    public static ActiveSkillButtonManager Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        ActionController.OnActiveSkillUpgraded += OnActiveSkillUpgraded;
        ActionController.OnHeroPurchased += OnHeroPurchased;
        ActionController.OnHeroUpgraded += OnHeroUpgraded;
    }

    void OnDisable()
    {
        ActionController.OnActiveSkillUpgraded -= OnActiveSkillUpgraded;
        ActionController.OnHeroPurchased -= OnHeroPurchased;
        ActionController.OnHeroUpgraded -= OnHeroUpgraded;
    }

    private void OnActiveSkillUpgraded(int id)
    {
        GenerateActiveSkillTimer(id);
    }

    private void OnHeroUpgraded(int n, int m)
    {
        if (n == 0)
            RefreshTimeTravelSkill();
    }

    private void OnHeroPurchased(int n)
    {
        RefreshTimeTravelSkill();
    }

    void Start()
    {
        for (int i = 0, length = DataCenter.ActiveSkillDataDic.Count; i < length; i++)
            GenerateActiveSkillTimer(i);

        RefreshTimeTravelSkill();
        speechButton.SetActive(false);
    }
    
    /// <summary>
    /// Ids that already have a timer, so upgrading an owned skill again does not add a second
    /// button.
    /// </summary>
    List<int> skillList = new List<int>();
    public void GenerateActiveSkillTimer(int id)
    {
        // A timer is built only once per id, only for an owned skill (level above zero), and only
        // when a slot exists; with six slots, id 6 or higher is skipped.
        if (!skillList.Contains(id) && GameSave.GetActiveSkillLevel(id) > 0 && id < skillBoxs.Length)
        {
            skillList.Add(id);
            GameObject skillTimer = activeSkillPrefab.ToInstantiate(skillBoxs[id]);
            skillTimer.rectTransform().anchoredPosition = Vector2.zero;
            ActiveSkillTimer skillTimerComponent = skillTimer.GetComponent<ActiveSkillTimer>();
            skillTimerComponent.Icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillIcon, DataCenter.ActiveSkillDataDic[id].IconName);
            skillTimerComponent.Id = id;
            activeSkillTimerDic[id] = skillTimerComponent;
        }
    }

    public void RefreshTimeTravelSkill()
    {        
        timeTravelSkillButton.gameObject.SetActive(DataCenter.Instance.CheckIsTimeTravelUnlocked());
    }

    public void TimeTravelSkill()
    {        
        SceneInstance<ActionController>.Instance.ShowPrestige();
    }
}
