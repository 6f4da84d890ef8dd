/*
 * Holds one combo row as a JsonTable: an id, a name and description, and hp, attack and defence
 * values.
 */
using UnityEngine;

public class ComboData : JsonTable
{
	public int combo_id;
	public string name;
	public string description;
	public int hp;
	public int attack;
	public int defence;
}
