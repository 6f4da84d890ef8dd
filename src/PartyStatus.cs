/*
 * Party attack, defence, hp and bp values; setZero resets all four to zero.
 */
using UnityEngine;

public class PartyStatus
{
	public int atk;
	public int def;
	public int hp;
	public int bp;
	
	public void setZero()
	{
		atk = def = hp = bp = 0;
	}
}
