/// <summary>
/// One monster's sale price, an entry of the sale-gold reply list.
/// </summary>
public class NetworkResultMonsterSaleGold : JsonTable
{
	public long monsterSeqId;

	public int saleGold;
}
