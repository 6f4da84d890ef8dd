/*
 * A JsonTable row of player state, whose helpers derive current power and bp from the time
 * remaining until each is full.
 */
using UnityEngine;

public class PlayerData : JsonTable
{
	public string nickname;
	public int lv;
	public int exp;
	public int gold;
	public int power;
	public int powerMax;
	public int recoverPowerTime;
	public int recoverPowerMaxRestTime;
	public int bp;
	public int bpMax;
	public int recoverBpTime;
	public int recoverBpMaxRestTime;
	public int remainPoint;
    public int bonusRestTime;

    public void UpdatePower()
    {
        // No time left means the value is fully recovered.
        if( recoverPowerMaxRestTime <= 0)
        {
            power = powerMax;
            return;
        }

        // The missing amount is the pending fraction of a full refill times the maximum, rounded
        // up. For example, powerMax 10, recoverPowerTime 60 and recoverPowerMaxRestTime 150 give
        // rate 0.25 and Ceil(2.5) = 3, so power is 7.
        float rate = recoverPowerMaxRestTime / (float)(powerMax * recoverPowerTime);
        int restpower = powerMax - (int)Mathf.Ceil(powerMax * rate);

        power = restpower;
    }

    public void UpdateBp()
    {
        if (recoverBpMaxRestTime <= 0)
        {
            bp = bpMax;
            return;
        }

        // Same formula as UpdatePower, using the bp fields.
        float rate = recoverBpMaxRestTime / (float)(bpMax * recoverBpTime);
        int restBp = bpMax - (int)Mathf.Ceil(bpMax * rate);

        bp = restBp;
    }
}
