/*
 * Plays voice-over clips in response to gameplay events that ActionController raises statically.
 * Clip names are chosen by event, by GameSave journey flags and by saved appearance and defeat
 * counters. Handlers are attached in OnEnable and removed in OnDisable, so lines play only while
 * the component is enabled. Some handlers also advance GameSave counters, so those counts move
 * only while the component is enabled.
 */
using UnityEngine;
using System;

public class InGameVoiceOverController : VoiceOverController
{
	void OnEnable()
	{
		ActionController.OnHeroDead += OnHeroDead;
		ActionController.OnHeroRevived += OnHeroRevived;
		ActionController.OnActiveSkillUsed += OnActiveSkillUsed;
		ActionController.OnMonsterGeneratedMethodEnemy += OnMonsterGeneratedMethodEnemy;
		ActionController.OnMonsterBeKilledMethodEnemy += OnMonsterBeKilledMethodEnemy;
		ActionController.OnArtifactPurchased += OnArtifactPurchased;
		ActionController.OnHeroPurchased += OnHeroPurchased;
	}

	void OnDisable()
	{
		ActionController.OnHeroDead -= OnHeroDead;
		ActionController.OnHeroRevived -= OnHeroRevived;
		ActionController.OnActiveSkillUsed -= OnActiveSkillUsed;
		ActionController.OnMonsterGeneratedMethodEnemy -= OnMonsterGeneratedMethodEnemy;
		ActionController.OnMonsterBeKilledMethodEnemy -= OnMonsterBeKilledMethodEnemy;
		ActionController.OnArtifactPurchased -= OnArtifactPurchased;
		ActionController.OnHeroPurchased -= OnHeroPurchased;
	}

	void OnHeroDead(int n)
	{
		PlayVoiceOverByName("MasterWounded");
	}

	void OnHeroRevived(int n)
	{
		PlayVoiceOverByName("MasterRecovered");
	}

	void OnHeroPurchased(int n)
	{
		if(GameSave.IsSecondJourney)
		{
			// Random.Range with ints excludes the upper bound, so this picks unlock_master_1 or
			// unlock_master_2, and only on the second journey.
			PlayVoiceOverByName("unlock_master_" + UnityEngine.Random.Range(1,3));
		}
	}

	void OnActiveSkillUsed(int n)
	{
		// ShadowClone plays nothing. BounceSlash plays skillActivate1 on the second journey, and
		// otherwise skillActivate1_0 or skillActivate1_1 at random. Any other skill n plays
		// skillActivate(n+1), so n = 2 gives skillActivate3.
		switch(n)
		{
			case ActiveSkillData.ShadowClone:
				break;
			case ActiveSkillData.BounceSlash:
			if(GameSave.IsSecondJourney)
			{
				PlayVoiceOverByName("skillActivate" + (1));
			}
			else
			{
				int randomValue = UnityEngine.Random.Range(0,100) % 2;
				PlayVoiceOverByName("skillActivate1_" + (randomValue));
			}
				break;
			default:
				PlayVoiceOverByName("skillActivate" + (n + 1));
				break;
		}
	}

	void OnMonsterGeneratedMethodEnemy(Enemy e)
	{
		// The counter is read before it is incremented, so it holds the number of earlier
		// appearances: 0 plays the first-encounter line, 1 to 7 play the matching numbered line,
		// and later appearances pick a line at random.
		if(e.IsSkeletor && GameSave.IsFirstJourney)
		{
			if(GameSave.SkeletorAppearCount == 0)
			{
				PlayVoiceOverByName("First Skeletor encounter");
			}
			else if(GameSave.SkeletorAppearCount <= 7)
			{
				PlayVoiceOverByName("Subsequent Skeletor appearances" + (GameSave.SkeletorAppearCount));
			}
			else
			{
				int randomValue = UnityEngine.Random.Range(1, 100) % 8;
				if(randomValue < 1 || randomValue > 7)
				{
					PlayVoiceOverByName("Subsequent Skeletor appearances" + (1));
				}
				else
				{
					PlayVoiceOverByName("Subsequent Skeletor appearances" + (randomValue));
				}
			}
			GameSave.SkeletorAppearCount++;
		}
		else if(e.IsHordak && GameSave.IsSecondJourney)
		{
			if(GameSave.HordakAppearCount == 0)
			{
				PlayVoiceOverByName("hordak_appearance_0");
			}
			else if(GameSave.HordakAppearCount <= 11)
			{
				PlayVoiceOverByName("hordak_appearance_" + (GameSave.HordakAppearCount));
			}
			else
			{
				int randomValue = UnityEngine.Random.Range(1, 100) % 11;
				if(randomValue < 1 || randomValue > 11)
				{
					PlayVoiceOverByName("hordak_appearance_" + (1));
				}
				else
				{
					PlayVoiceOverByName("hordak_appearance_" + (randomValue));
				}
			}
		}
	}

	void OnMonsterBeKilledMethodEnemy(Enemy e)
	{
		if(e.IsSkeletor)
		{
			// Skeletor defeats are counted on any journey, but the line plays only for the first
			// defeat during the first journey.
			if(GameSave.SkeletorDefeatCount == 0 && GameSave.IsFirstJourney)
			{
				PlayVoiceOverByName("First time defeat Skeletor");
			}
			GameSave.SkeletorDefeatCount++;
		}
		else if(e.IsHordak && GameSave.IsSecondJourney)
		{
			if(GameSave.HordakDefeatCount == 0)
			{
				PlayVoiceOverByName("hordak_defeat");
			}
		}
	}

	void OnArtifactPurchased(int n)
	{
		// Only artifacts whose Rarity equals Rarity.R trigger the line and the purchase counter.
		ArtifactData artifact = DataCenter.ArtifactDataDic[n];
		if(artifact.Rarity == (int)Rarity.R)
		{
			PlayVoiceOverByName("RainbowArtifact" + (1));
			GameSave.RainbowArtifactPurchasedCount++;
		}
	}
}
