/*
 * Defines one hero's cost, display names, skills and attack and emission settings as properties.
 * Two write-only list setters convert raw values into typed ones, SkillColorArray into SkillColor
 * and GlobalPointVector into GlobalEmitPoint, each falling back to a fixed value when the list has
 * the wrong length.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroData
{
	public HeroData() {}
	
	//Specs
    public int Id { get; set; }
    public double InitCost { get; set; }
    public string Name { get; set; }
    public string Icon { get; set; }
    public string PrefabName { get; set; }
    public string DetailIcon { get; set; }
    public string Description { get; set; }

    public List<int> Skills { get; set; }
    public List<float> SkillValues { get; set; }
    public List<string> SkillName { get; set; }
    
	public List<byte> SkillColorArray 
	{
		set 
		{
			try
			{
				// Three bytes give an opaque color, so [255, 0, 0] is solid red; four bytes use
				// the last as alpha; any other count, or an exception such as from a null list,
				// gives white.
				if (value.Count == 3)
				{
					this.SkillColor = new Color32(value[0], value[1], value[2], (byte)255);
				}
				else if (value.Count == 4)
				{
					this.SkillColor = new Color32(value[0], value[1], value[2], value[3]);
				}
				else
				{
					this.SkillColor = Color.white;
				}
			}
			catch
			{
				this.SkillColor = Color.white;
			}
		}
	}

	public Color32 SkillColor { get; set; }
    
    public int AnimationCount { get; set; }

    public float AttackPeroidOffset { get; set; }

    public float[] AttackFrequency { get; set; }

    public float[] AttackDuration { get; set; }

    public float[] AttackHitTime { get; set; }

    public bool[] IsLongDistanceAttack { get; set; }

    public float[] LongDistanceEffectDuration { get; set; }

    public string[] EffectName { get; set; }
    
    public string[] ExplosionName { get; set; }
    
    public string[] EmitPoint { get; set; }
    
    public float DieTime { get; set; }

    public string UniqueSkillPrefab { get; set; }


    public string ReservePrefab { get; set; }

    public string HitPrefab { get; set; }
    
    public string EmitFrom { get; set; }
    
    public string EmitPointName { get; set; }

    public List<float> GlobalPointVector { set
        {
            // Exactly three floats map to x, y and z in order; any other count gives Vector3.zero.
            if (value.Count == 3)
            {
                this.GlobalEmitPoint = new Vector3
                {
                    x = value[0],
                    y = value[1],
                    z = value[2]
                };
            }
            else
            {
                this.GlobalEmitPoint = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Only this class or a subclass sets it directly; other code goes through GlobalPointVector.
    /// </summary>
    public Vector3 GlobalEmitPoint { get; protected set; }

    public float HitDuration { get; set; }
    
    public float HitTime { get; set; }
    
    public bool ChaseMonster { get; set; }

    public bool ChangeSkinWhenAttack { get; set; }
}
