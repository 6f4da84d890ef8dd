// Stands in for the id SDK's Person (the signed-in user): its id and the signed JSON it came in.
namespace jp.co.a_tm.unity.ateamid
{
	public class Person
	{
		public string id;
		public string originalJson;
	}
}
