/// <summary>
/// Implements RC4: the key, repeated across 256 bytes, permutes a 256-byte state, and then each
/// input byte is XORed with one keystream byte. Encrypt and Decrypt are the same operation, so
/// running it twice with one key gives back the input. An empty key throws on the modulo.
/// </summary>
public class RC4
{
	public RC4()
	{
	}
	
	public static byte[] Encrypt(byte[] bytes, byte[] key)
	{
		return rc4(bytes, key);
	}
	
	public static byte[] Decrypt(byte[] bytes, byte[] key)
	{
		return rc4(bytes, key);
	}
	
    private static byte[] rc4(byte[] bytes, byte[] key)
	{
		byte[] s = new byte[256];
		byte[] k = new byte[256];
		byte temp;
		byte[] convRet = new byte[bytes.GetLength(0)];
		
		int i;
		for (i=0; i<256; i++)
		{
			s[i] = (byte)i;
			k[i] = key[i % key.GetLength(0)];
		}
		
		int j=0;
		for (i=0; i<256; i++)
		{
			j = (j + s[i] + k[i]) % 256;
			temp = s[i];
			s[i] = s[j];
			s[j] = temp;
		}
		
		i=j=0;
		for (int x=0; x<bytes.GetLength(0); x++)
		{
			i = (i + 1) % 256;
			j = (j + s[i]) % 256;
			temp = s[i];
			s[i] = s[j];
			s[j] = temp;
			int t = (s[i] + s[j]) % 256;
			convRet[x] = (byte)(bytes[x] ^ s[t]);
		}
		return convRet;
	}
}
