/// <summary>
/// Lists command target kinds from zero: stats, status ailments and their damage, revival,
/// avoidance.
/// </summary>
public enum CommandOderTargetType
{
	Hp,
	Attack,
	Deffense,
	Speed,
	Hit,
	InstaKill,
	StatusRecover,
	StatusPoison,
	StatusSleep,
	StatusParalysis,
	Revival,
	StatusPoisonDamage,
	StatusSleepDamage,
	StatusParalysisDamage,
	NextAvoidance
}
