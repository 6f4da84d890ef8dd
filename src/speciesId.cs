/// <summary>
/// Names fifteen identifiers with contiguous values from 0 through 14.
/// </summary>
public enum speciesId
{
	Devil = 0,
	None2 = 1,
	None3 = 2,
	None4 = 3,
	None5 = 4,
	None6 = 5,
	None7 = 6,
	StructureDevil = 7,
	Immortality = 8,
	Beast = 9,
	Fairy = 10,
	None12 = 11,
	Dragon = 12,
	Insect = 13,
	SubPeople = 14
}
