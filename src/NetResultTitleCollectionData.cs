/*
 * Holds one title collection entry with its progress values and reward text.
 */
using UnityEngine;

public class NetResultTitleCollectionData : JsonTable
{
	public	string	name;
	public	int		achieveCount;
	public	int		nowValue;
	public	int		targetValue;
	public	string	conditions;
	public	string	reward;
}
