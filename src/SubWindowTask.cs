/*
 * Runs a modal sub-window through a step machine advanced once per Update: create the window on a
 * panel, wait for it to start, play the opening animation (optionally behind a half fade), poll
 * buttons by window type, play the closing animation, then destroy the window and end the task.
 * GetResult stays NONE until a button maps to YES or NO. Content messages queued with
 * AddContentMessage rotate on a fixed interval.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SubWindowTask : TaskBase
{
	/// <summary>
	/// 警告文の切替時間
	/// </summary>
	private const float CONTENT_MSG_DISP_TIME = 15;

	/// <summary>
	/// Puts the window on the panel of the system UI layer, while the other constructor takes a
	/// panel directly; title and content are set only after Create.
	/// </summary>
	public SubWindowTask(string title,string content,SubWindowType type,UIWidget.Pivot pivot)
	{
		SystemManager sysManager = SystemManager.Instance;

		m_subWindow = new SubWindow(type,sysManager.GetSystemSceneInfo().GetPanel(SystemTask.SystemSceneInfo.ELayer.UI_SYSTEM),pivot);
		m_subWindow.Create();

		m_subWindow.SetTitleTxt(title);
		m_subWindow.SetContentTxt(content);	
		m_halfFade = false;
		m_result=Result.NONE;
		m_step=Step.INIT;
	}
	
	public SubWindowTask(string title,string content,SubWindowType type,UIWidget.Pivot pivot,GameObject panel)
	{
		m_subWindow = new SubWindow(type,panel,pivot);
		m_subWindow.Create();

		m_subWindow.SetTitleTxt(title);
		m_subWindow.SetContentTxt(content);	
		m_halfFade = false;
		m_result=Result.NONE;
		m_step=Step.INIT;
	}
	
	

	~SubWindowTask()
	{
	}

	public void SetButtonTxt(string l_str,string r_str)
	{
		if(m_subWindow!=null){
			m_subWindow.SetButtonLeftTxt(l_str);
			m_subWindow.SetButtonRightTxt(r_str);
		}
	}
	
	public void SetButtonCenterTxt(string str)
	{
		if(m_subWindow!=null){
			m_subWindow.SetButtonCenterTxt(str);
		}
	}

	/// <summary>
	/// The window update and message rotation run before the step switch, and only while the window
	/// exists; with three messages at index 2, after the interval the index wraps to 0.
	/// </summary>
	public override void Update()
	{
		if(m_subWindow!=null){
			m_subWindow.Update();

			// 警告文の切り替わり表示
			if(m_contentMsgList != null && 0 < m_contentMsgList.Count && CONTENT_MSG_DISP_TIME < (Time.time - m_contentMsgTime))
			{
				m_contentMsgIndex++;
				m_contentMsgIndex = m_contentMsgIndex % m_contentMsgList.Count;

				m_subWindow.SetContentTxt(m_contentMsgList[m_contentMsgIndex]);
				m_contentMsgTime = Time.time;
			}
		}

		
		bool pushflg=false;
		
		switch(m_step)
		{
		case Step.INIT:
			// INIT runs once, so EnableHalfFade has any effect only if it is called before the
			// first Update.
			if(m_halfFade){
				SystemManager.Instance.FadeOut(FadeType.HALF,0.2f);	
			}
			m_step=Step.LOADING;
			break;
			
		case Step.LOADING:
			if(m_subWindow.IsStart()){
				m_subWindow.DrawStart();
				
				m_subWindow.SetAnimation(0);//アニメ開始
				m_step=Step.IN;
				
			}
			break;	
			
		case Step.IN:
			if(m_halfFade){
				if(SystemManager.Instance.IsFade(FadeType.HALF)){
					break;
				}
			}
			if(m_subWindow.IsAnimationPlaying()==false){ //フェイドイン終了したらの待ち
				//アニメーションが終了した時

				m_step=Step.MAIN;

			}
			break;
		case Step.MAIN:
			// The YES_NO types map left to NO and right to YES, and the OK types map center to
			// YES. DOWNLOAD_DATA never leaves MAIN on its own. Any other type closes on center but
			// leaves the result NONE.
			switch(m_subWindow.GetWindowType()){
			case SubWindowType.YES_NO:
				if(m_subWindow.CheckButtonLeftPush()){
					m_result=Result.NO;
					pushflg=true;
				}else if(m_subWindow.CheckButtonRightPush()){
					m_result=Result.YES;
					pushflg=true;
				}
				break;
			case SubWindowType.OK:
				if(m_subWindow.CheckButtonCenterPush()){
					m_result=Result.YES;
					pushflg=true;
				}
				break;
			case SubWindowType.YES_NO_S:
				if(m_subWindow.CheckButtonLeftPush()){
					m_result=Result.NO;
					pushflg=true;
				}else if(m_subWindow.CheckButtonRightPush()){
					m_result=Result.YES;
					pushflg=true;
				}
				break;
			case SubWindowType.OK_S:
				if(m_subWindow.CheckButtonCenterPush()){
					m_result=Result.YES;
					pushflg=true;
				}
				break;
			case SubWindowType.DOWNLOAD_DATA:
				break;
			default:	
				if(m_subWindow.CheckButtonCenterPush()){
					pushflg=true;
				}
				break;
			}
			if(pushflg){
				// Clears the recorded clicks before the closing sequence starts.
				m_subWindow.ResetButtonPush();

				m_step=Step.OUT_INIT;
			}
			break;
			
			
		case Step.OUT_INIT:
			if(m_halfFade){
				SystemManager.Instance.FadeIn(FadeType.HALF,0.2f);
			}
			m_subWindow.SetAnimation(1);//アニメ終了
			m_step=Step.OUT;
			break;
			
		// Waits for the half fade and the closing animation, then destroys the window; from here
		// on m_subWindow is null.
		case Step.OUT:
			if(m_halfFade){
				if(SystemManager.Instance.IsFade(FadeType.HALF)){
					break;
				}
			}
			if(m_subWindow.IsAnimationPlaying()==false){
				//消滅時間が経過した時
				m_subWindow.Destroy();
				m_subWindow=null;
				m_step=Step.IS_END;
				
				SetEnd();
			}
			break;
			
		case Step.IS_END:
			break;
		}

	}
	
	public void EnableHalfFade()
	{
		m_halfFade=true;
	}

	public Result GetResult(){
		return m_result;
	}
	
	/// <summary>
	/// Destroys the window at once, skipping the closing animation and fade, and leaves the result
	/// as it was.
	/// </summary>
	public void ForceClose()
	{
		if(m_subWindow!=null){
			m_subWindow.Destroy();
			m_subWindow=null;
		}
		
		SetEnd();
	}
	
	/// <summary>
	/// Jumps to the closing sequence from any step. This is how a DOWNLOAD_DATA window can close
	/// with its animation.
	/// </summary>
	public void RequestFrameOut(){
		m_step=Step.OUT_INIT;
	}

	public void SetVisible(bool b)
	{
		if(m_subWindow!=null){
			m_subWindow.SetVisible(b);
		}
	}
	
	/// <summary>
	/// These setters, unlike the text setters above, need the window to still exist, so they must
	/// come before OUT or ForceClose.
	/// </summary>
	public void SetDownloadProgress(long nowFileNum,long allFileNum)
	{
		m_subWindow.SetProgress(nowFileNum,allFileNum);
	}
	public void SetErrorID(int id)
	{
		m_subWindow.SetErrorID(id);
	}
	
	public void SetLoadingAtlas(UIAtlas atlas){
		m_subWindow.SetLoadingAtlas(atlas);
	}

	public void SetPostscriptTxt(string txt){
		m_subWindow.SetPostscriptTxt(txt);
	}

	/// <summary>
	/// 表示する警告文を追加する
	/// </summary>
	public void AddContentMessage(string msg)
	{
		// 初回のみなら、すぐ表示
		if(m_contentMsgList == null)
		{
			// Only the first call shows its message at once and starts the timer; later calls just
			// queue. Adding A then B shows A, then B after the interval, then A again.
			m_contentMsgList = new List<string>();

			if(m_subWindow != null)
			{
				m_subWindow.SetContentTxt(msg);
				m_contentMsgIndex = 0;
				m_contentMsgTime = Time.time;
			}
		}

		m_contentMsgList.Add (msg);
	}
	
	public enum Result{
		NONE,
		YES,
		NO,
	}

	private SubWindow m_subWindow;
	/// <summary>
	/// ハーフフェード設定
	/// </summary>
	private bool m_halfFade;


	//状態フェーズの呼び出しID
	private enum Step
	{
		/// <summary>
		/// Steps advance in declared order, except that RequestFrameOut jumps to OUT_INIT.
		/// </summary>
		INIT,
		LOADING,
		IN,
		MAIN,
		OUT_INIT,
		OUT,
		IS_END,
	}
	
	//状態ID
	private Step m_step;
	
	
	private Result m_result;

	//以下の変数は、1つだけじゃ手狭になってきたので、警告全体を配列化してます。

	/// <summary>
	/// 順次表示する、警告文一覧
	/// </summary>
	private List<string> m_contentMsgList;
	/// <summary>
	/// 現在表示中の警告文の通し番号
	/// </summary>
	private int m_contentMsgIndex;
	/// <summary>
	/// 現在表示中の警告文の表示開始タイミング
	/// </summary>
	private float m_contentMsgTime;
}
