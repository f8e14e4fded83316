/*
 * Subscribes a set of handlers to ActionController's static game events while enabled, and removes
 * the same set when disabled. Each handler takes the arguments its event passes and has an empty
 * body.
 */
using UnityEngine;

public class EventChaseSample : MonoBehaviour {
    private void OnEnable() {
        ActionController.OnTap += OnTap;
        ActionController.OnAttacked += OnAttacked;
        ActionController.OnMonsterBeKilled += OnMonsterBeKilled;
        ActionController.OnMonsterGenerated += OnMonsterGenerated;
        ActionController.OnActiveSkillUsed += OnActiveSkillUsed;
        ActionController.OnPremiumCurrencyIncreased += OnPremiumCurrencyIncreased;
        ActionController.OnMainCurrencyIncreased += OnMainCurrencyIncreased;
        ActionController.OnRelicsIncreased += OnRelicsIncreased;
        ActionController.OnHeroUpgraded += OnHeroUpgraded;
        ActionController.OnHeroPurchased += OnHeroPurchased;
        ActionController.OnHeroRevived += OnHeroRevived;
        ActionController.OnActiveSkillUpgraded += OnActiveSkillUpgraded;
        ActionController.OnPassiveSkillUpgraded += OnPassiveSkillUpgraded;
        ActionController.OnArtifactUpgraded += OnArtifactUpgraded;
        ActionController.OnArtifactPurchased += OnArtifactPurchased;
        ActionController.OnStorePurchased += OnStorePurchased;
        ActionController.OnStageCompleted += OnStageCompleted;
        ActionController.OnGamePrestiged += OnGamePrestiged;
        ActionController.OnFairyPresentCollected += OnFairyPresentCollected;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable. The events are static, so a handler left
    /// subscribed would keep this component referenced and still be called after it is disabled or
    /// destroyed.
    /// </summary>
    private void OnDisable() {
        ActionController.OnTap -= OnTap;
        ActionController.OnAttacked -= OnAttacked;
        ActionController.OnMonsterBeKilled -= OnMonsterBeKilled;
        ActionController.OnMonsterGenerated -= OnMonsterGenerated;
        ActionController.OnActiveSkillUsed -= OnActiveSkillUsed;
        ActionController.OnPremiumCurrencyIncreased -= OnPremiumCurrencyIncreased;
        ActionController.OnMainCurrencyIncreased -= OnMainCurrencyIncreased;
        ActionController.OnRelicsIncreased -= OnRelicsIncreased;
        ActionController.OnHeroUpgraded -= OnHeroUpgraded;
        ActionController.OnHeroPurchased -= OnHeroPurchased;
        ActionController.OnHeroRevived -= OnHeroRevived;
        ActionController.OnActiveSkillUpgraded -= OnActiveSkillUpgraded;
        ActionController.OnPassiveSkillUpgraded -= OnPassiveSkillUpgraded;
        ActionController.OnArtifactUpgraded -= OnArtifactUpgraded;
        ActionController.OnArtifactPurchased -= OnArtifactPurchased;
        ActionController.OnStorePurchased -= OnStorePurchased;
        ActionController.OnStageCompleted -= OnStageCompleted;
        ActionController.OnGamePrestiged -= OnGamePrestiged;
        ActionController.OnFairyPresentCollected -= OnFairyPresentCollected;
    }

    private void OnTap() {
    }

    /// <summary>
    /// Receives the kind of attack that was made.
    /// </summary>
    private void OnAttacked(AttackType type) {
    }

    /// <summary>
    /// Monster events pass the enemy type, not an id.
    /// </summary>
    private void OnMonsterGenerated(EnemyType type) {
    }

    private void OnMonsterBeKilled(EnemyType type) {
    }

    private void OnActiveSkillUsed(int id) {
    }

    /// <summary>
    /// Premium currency, relics and prestige amounts arrive as long, while main currency arrives as
    /// double.
    /// </summary>
    private void OnPremiumCurrencyIncreased(long amount) {
    }

    private void OnMainCurrencyIncreased(double amount) {
    }

    private void OnRelicsIncreased(long amount) {
    }

    /// <summary>
    /// Takes the hero id and an amount; the other hero, skill, artifact and store handlers take
    /// only an id.
    /// </summary>
    private void OnHeroUpgraded(int id, int amount) {
    }

    private void OnHeroPurchased(int id) {
    }

    private void OnHeroRevived(int id) {
    }

    private void OnActiveSkillUpgraded(int id) {
    }

    private void OnPassiveSkillUpgraded(int id) {
    }

    private void OnArtifactUpgraded(int id) {
    }

    private void OnArtifactPurchased(int id) {
    }

    private void OnStorePurchased(int id) {
    }

    /// <summary>
    /// Receives the completed level rather than an id.
    /// </summary>
    private void OnStageCompleted(int level) {
    }

    private void OnGamePrestiged(long amount) {
    }

    private void OnFairyPresentCollected() {
    }
}
