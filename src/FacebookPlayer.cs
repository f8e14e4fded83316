/*
 * Holds a player's id and name, which only UpdateData or a subclass can set, plus a profile sprite
 * that any caller may assign.
 */
using CalviNor;
using UnityEngine;

public class FacebookPlayer {	
	public FacebookPlayer () {}

	public FacebookPlayer (string id, string name) {
		UpdateData (id, name);
	}
	 
	public string Id
    {
        get;
        protected set;
    }

	public string Name
    {
        get;
        protected set;
    }

	public Sprite ProfilePic
    {
        get;
        set;
    }

	public void UpdateData(string id, string name) {
        Id = id;
        Name = name;
    }
}
