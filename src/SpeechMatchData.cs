/*
 * Pairs a list of match strings with an effect id and value, plus the sprite, speech text, sound
 * file and icon names to show; data only.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeechMatchData
{
	public SpeechMatchData() {}
    public int Id { get; set; }
    public List<string> MatchString { get; set; }
    public int EffectId { get; set; }
    public float EffectValue { get; set; }
    public string SkillSprite { get; set; }
    public string DisplaySpeech { get; set; }
    public string SoundFile { get; set; }
    public string MiniIcon { get; set; }
}
