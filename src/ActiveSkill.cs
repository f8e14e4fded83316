/*
 * Holds one active skill's stats as passed to its constructor; Id and UnlockLevel are fixed after
 * construction, while level, price, power, period and cooldown stay publicly writable.
 */
using UnityEngine;

public class ActiveSkill {
	
    public ActiveSkill(int id, int level, double price, float power, float peroid, float coolDown, int unlockLevel) 
    {
        this.Id = id;
        this.Level = level;
        this.Price = price;
        this.Power = power;
        this.Peroid = peroid;
        this.CoolDown = coolDown;
        this.UnlockLevel = unlockLevel;
    }

    public int Id { get; private set; }
    public int Level { get; set; }

    public double Price { get; set; }
    public float Power { get; set; }
    public float Peroid { get; set; }
    public float CoolDown { get; set; }

    public int UnlockLevel { get; private set; }
}
