/*
 * Records which of three sub-window buttons was clicked, through the parent-directed click
 * messages, and plays the same sound effect for each; a flag stays set until ResetButtonPush, so
 * the owner polls the properties and then resets.
 */
using UnityEngine;

public class SubWindowButtonReceive : MonoBehaviour
{
	private bool m_buttonLeftClicked=false;
	private bool m_buttonRightClicked=false;
	private bool m_buttonCenterClicked=false;


	public bool buttonLeftClicked{
		get{ return m_buttonLeftClicked;}
	}

	public bool buttonRightClicked{
		get{ return m_buttonRightClicked;}
	}

	public bool buttonCenterClicked{
		get{ return m_buttonCenterClicked;}
	}

	private void ClickButtonLeft()
	{
		m_buttonLeftClicked = true;
		SystemManager.Instance.GetSoundManager().PlaySEFromFilename("se31");
	}
	
	private void ClickButtonRight()
	{
		m_buttonRightClicked = true;
		SystemManager.Instance.GetSoundManager().PlaySEFromFilename("se31");

	}
	
	private void ClickButtonCenter()
	{
		m_buttonCenterClicked = true;
		SystemManager.Instance.GetSoundManager().PlaySEFromFilename("se31");
	}

	/// <summary>
	/// Clears all three flags together; without this, one click would be reported on every later
	/// poll.
	/// </summary>
	public void ResetButtonPush()
	{
		m_buttonLeftClicked=false;
		m_buttonRightClicked=false;
		m_buttonCenterClicked=false;
	}
}
