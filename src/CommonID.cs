/*
 * Wraps one 64-bit id whose bits hold packed fields: kind in bits 56–63, world number in 40–55,
 * area in 24–39 and labyrinth number in 0–23. For example, world 2, area 3 and labyrinth 5 give
 * 2<<40 | 3<<24 | 5 = 2199073587205. The world, area and labyrinth setters clear only their own
 * field before OR-ing the new value in.
 */
using UnityEngine;
using System;

[Serializable]
public class CommonID : IJsonReplaceType<long>
{
	private const long KIND_UNIT = 1L << 56;
	private const long KIND_MAX = 255L;
	private const long WORLD_UNIT = 1L << 40;
	private const long AREA_UNIT = 1L << 24;
	private const int NUMBER_MAX = 0xFFFF;
	private const int LABYRINTH_MAX = 0xFFFFFF;

	private long m_id;

    public CommonID() { }

    public CommonID(long l) { m_id = l; }

    public long ReplaceType { 
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }
	
	public int GetKind()
	{
        return (int)((m_id >> 56) & KIND_MAX);
	}
	
	public void SetKind(int kind)
	{
		int id = kind & (int)KIND_MAX;
        // Replaces the whole id with kind << 56 and zeroes the lower 56 bits, so world, area and
        // labyrinth must be set after the kind. Kind 3 gives 216172782113783808.
        m_id = id * KIND_UNIT & ~(KIND_UNIT - 1);
	}
	
	public CommonID GetSpecific()
	{
		// Returns a new id with the kind byte cleared and the lower 56 bits kept; this instance is
		// unchanged.
		return new CommonID(m_id & (KIND_UNIT - 1));
	}
	
	public string GetString()
	{
		return m_id.ToString();
	}
	
	public void SetString(string s)
	{
		// long.Parse throws FormatException or OverflowException on text that is not a decimal
		// long.
		m_id = long.Parse(s);
	}


	public void SetLabyrinthWorldNumber(int world)
	{
		ulong w = (ulong)world * (ulong)WORLD_UNIT;
		m_id = (m_id & ~((long)NUMBER_MAX * WORLD_UNIT)) | (long)w;
	}
	
	public int GetLabyrinthWorldNumber()
	{
		return ((int)(m_id >> 40)) & NUMBER_MAX;
	}

    public void SetLabyrinthAreaNumber(int area)
    {
        ulong w = (ulong)area * (ulong)AREA_UNIT;
        m_id = (m_id & ~((long)NUMBER_MAX * AREA_UNIT)) | (long)w;
    }

    public int GetLabyrinthAreaNumber()
    {
        return ((int)(m_id >> 24)) & NUMBER_MAX;
    }

    public void SetLabyrinthLabyrinthNumber(int labyrinth)
    {
        m_id = (m_id & ~((long)LABYRINTH_MAX)) | labyrinth;
    }

    public int GetLabyrinthLabyrinthNumber()
    {
        return ((int)m_id) & LABYRINTH_MAX;
    }

    public bool IsEqualString(string str)
    {
        // Compares through the CommonID-to-long == operator, and str is parsed the same way as in
        // SetString.
        return (this == long.Parse(str));
    }

	/// <summary>
	/// A two-step power keeps sizes of 32 or more from wrapping in int. Example: GetData(24, 16)
	/// reads the same bits as GetLabyrinthAreaNumber.
	/// </summary>
	public int GetData(int bitIndex, int bitSize)
	{
        long b = 1;
		if (bitSize < 32)
		{
			b = 1 << bitSize;
		}
		else
		{
            b = (1L << 32) * (1 << (bitSize - 32));
		}
		b--;
		
		return (int)((m_id >> bitIndex) & b);
	}
	
	public static explicit operator CommonID(long l)
	{
		return new CommonID(l);
	}
	
	public static explicit operator long(CommonID c)
	{
		return c.m_id;
	}
	
	/// <summary>
	/// Both operands are dereferenced, so a null CommonID on either side throws
	/// NullReferenceException.
	/// </summary>
	public static bool operator == (CommonID lhs, CommonID rhs){
		return lhs.m_id == rhs.m_id;
	}
	
	public static bool operator == (CommonID lhs, long rhs){
		return lhs.m_id == rhs;
	}
	
	public static bool operator != (CommonID lhs, CommonID rhs){
		return lhs.m_id != rhs.m_id;
	}
	
	public static bool operator != (CommonID lhs, long rhs){
		return lhs.m_id != rhs;
	}
}
