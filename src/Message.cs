/*
 * Holds a block of text split into lines at '\n', with each "#n" turned into a real newline inside
 * that entry. GetString returns String.Empty for any index past the end.
 */
using System;
using static SystemIO;

public class Message
{
	private string[] m_data;

	public Message(String str)
	{
		split(str);
	}

	private void split(String str)
	{
		// 文字列を分解する
		m_data	= str.Split('\n');

		for (int i = 0; i < m_data.Length; i++)
		{
			// \nに置換する
			m_data[i]	= m_data[i].Replace("#n", "\n");
		}
	}

	/// <summary>
	/// 文字列の取得
	/// </summary>
	public String GetString(int no)
	{
		if (m_data.Length <= no)
		{
			return String.Empty;
		}
		return m_data[no];
	}

	/// <summary>
	/// 文字列の数を取得する
	/// </summary>
	public int GetStringCount()
	{
		if (null != m_data)
		{
			return m_data.Length;
		}
		return 0;
	}

}
