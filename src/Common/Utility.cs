using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

namespace Common
{
	internal static class Utility
	{
		private const string wideKana = "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲンー゛゜ァィゥェォャュョ・。、「」";
		private const string halfKana = "ｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜｦﾝｰﾞﾟｧｨｩｪｫｬｭｮ･｡､｢｣";
		private const string dakutenWideKana = "ヴガギグゲゴザジズゼゾダヂヅデドバビブベボ";
		private const string dakutenHalfKana = "ｳｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾊﾋﾌﾍﾎ";
		private const string handakutenWideKana = "パピプペポ";
		private const string handakutenHalfKana = "ﾊﾋﾌﾍﾎ";

static readonly LayerData[] layer=new LayerData[]{
				new LayerData("Main",8,SystemTask.SystemSceneInfo.ELayer.UI_MAIN),
				new LayerData("Sub",9,SystemTask.SystemSceneInfo.ELayer.UI_SUB),
				new LayerData("Root",10,SystemTask.SystemSceneInfo.ELayer.UI_ROOT),
				new LayerData("BG",11,SystemTask.SystemSceneInfo.ELayer.UI_BG),
				new LayerData("3DBG",12,SystemTask.SystemSceneInfo.ELayer.BG),
				new LayerData("3DChara",13,SystemTask.SystemSceneInfo.ELayer.CHARA),
				new LayerData("3DEffect",14,SystemTask.SystemSceneInfo.ELayer.EFFECT),
					new LayerData("GameFade",15,SystemTask.SystemSceneInfo.ELayer.NONE),
					new LayerData("MasterFade",16,SystemTask.SystemSceneInfo.ELayer.NONE),
					new LayerData("ActiveFade",17,SystemTask.SystemSceneInfo.ELayer.NONE),
					new LayerData("SystemDialog",18,SystemTask.SystemSceneInfo.ELayer.UI_SYSTEM),
					new LayerData("NowLoading",19,SystemTask.SystemSceneInfo.ELayer.NONE),
					new LayerData("Effect",20,SystemTask.SystemSceneInfo.ELayer.UI_EFFECT),
			};
			
		public class LayerData{
		public LayerData(string name,int number,SystemTask.SystemSceneInfo.ELayer layer){
			m_name=name;
			m_number=number;
			m_layer=layer;
		}
		
		public string m_name;
		public int m_number;
		public SystemTask.SystemSceneInfo.ELayer m_layer;

		};

		/// <summary>
		/// ベース比から画面上の比への変換
		/// </summary>
		/// <returns>The base screen width rate.</returns>
		/// <param name="x">The x coordinate.</param>
		public static float GetBaseScreenWidthRate(float x)
		{
			return x / SystemManager.Instance.GetBaseScreenWidth();
		}
		/// <summary>
		/// ベース比から画面上の比への変換
		/// </summary>
		/// <returns>The base screen height rate.</returns>
		/// <param name="y">The y coordinate.</param>
		public static float GetBaseScreenHeightRate(float y)
		{
			return y / SystemManager.Instance.GetBaseScreenHeight();
		}
		/// <summary>
		/// ベースのポジションから画面上のポジションへの変換
		/// </summary>
		/// <returns>The screen position.</returns>
		/// <param name="pos">Position.</param>
		public static Vector2 GetScreenPosition(Vector2 pos)
		{
			pos.x = (Screen.width * GetBaseScreenWidthRate(pos.x));
			pos.y = (Screen.height * GetBaseScreenHeightRate(pos.y));
			return pos;
		}
		
		/// <summary>
		/// ベースの範囲から画面上への変換
		/// </summary>
		/// <returns>The screen rectangle.</returns>
		/// <param name="rect">Rect.</param>
		public static Rect GetScreenRect(Rect rect)
		{
			rect.x = (Screen.width * GetBaseScreenWidthRate(rect.x));
			rect.y = (Screen.height * GetBaseScreenHeightRate(rect.y));
			rect.width = (Screen.width * GetBaseScreenWidthRate(rect.width));
			rect.height = (Screen.height * GetBaseScreenHeightRate(rect.height));
			return rect;
		}
		
		/// <summary>
		///ベクトルとクオータニオンの掛け算  回転行列を直接する必要がない
		/// </summary>
		/// <returns>The quaternion.</returns>
		/// <param name="pos">Position.</param>
		/// <param name="q">The red component.</param>
		public static Vector3 Vec3MultiQua(Vector3 pos ,Quaternion q){
			Quaternion invQua = Quaternion.Inverse(q);
			Quaternion work = new Quaternion(pos.x , pos.y , pos.z , 0);
			Quaternion ressult = (invQua * work)*q;
			return new Vector3(ressult.x , ressult.y , ressult.z);
		}
		
		/// <summary>
		/// フィールド上のRECTとMatrix4x4の行列の掛け算
		/// </summary>
		/// <param name="pRect">Rect.</param>
		/// <param name="pMatrix">The matrix.</param>
		public static Rect RectMultiMatrix4x4(Rect pRect , Matrix4x4 pMatrix){
			Rect setRect = new Rect();
			Vector3 vec3 = new Vector3(pRect.x , pRect.y , 0);
			vec3 = pMatrix.MultiplyPoint3x4(vec3);
			setRect.x = vec3.x;
			setRect.y = vec3.y;
			
			vec3.x = pRect.width;
			vec3.y = pRect.height;
			pMatrix.m03 = 0;
			pMatrix.m13 = 0;
			pMatrix.m23 = 0;
			vec3 = pMatrix.MultiplyPoint3x4(vec3);
			setRect.width = vec3.x;
			setRect.height =vec3.y;
			return setRect;
		}

		/// <summary>
		/// UTF－8を、ANCIIコードに変換
		/// </summary>
		/// <returns>The to ascii.</returns>
		/// <param name="strUtf8">String UTF8.</param>
		public static string Utf8ToAscii(string strUtf8)
		{
			//Unicode(UTF8)からASCIIへの変換
			Encoding ascii = System.Text.Encoding.UTF8;
			//BOMを取り除く
			int position = 0;
			byte[] buffer = ascii.GetBytes(strUtf8);
			if(buffer.Length>3){
				if(buffer[0]==0xef && buffer[1]==0xbb && buffer[2]==0xbf){
					position = 3;
				}
			}
			
			Encoding utf8 = System.Text.Encoding.ASCII;
			byte[] unicodeBytes = System.Text.Encoding.Convert(ascii, utf8, buffer,position, buffer.Length-position);
			char[] unicodeChars = new char[utf8.GetCharCount(unicodeBytes, 0, unicodeBytes.Length)];
			utf8.GetChars(unicodeBytes, 0, unicodeBytes.Length, unicodeChars, 0);
			return new string(unicodeChars);
		}

		/// <summary>
		/// 固定小数をFloatに変換する
		/// </summary>
		/// <returns>The fix2float.</returns>
		/// <param name="uiFixValue">Fix value.</param>
		/// <param name="iBit">Bit.</param>
		public static float Fix2float(uint uiFixValue,int iBit){
			return (float)((int)uiFixValue/(float)(0x01<<iBit));
		}
				
		//===============UNIX時間=================
		private static System.DateTime UNIX_EPOCH=new System.DateTime(1970,1,1,0,0,0,0);
		
		public static long	GetUnixTime(DateTime targetTime){
			targetTime=targetTime.ToUniversalTime();
			return (long)(targetTime-UNIX_EPOCH).TotalSeconds;
		}
		
		public static DateTime	GetDateTime (int unixTime){
			return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
		}
		
		public static string	ConvUnixTimeToString(int unixTime){
			
			string str=string.Empty;
			
			if(unixTime<60*60){
				unixTime=unixTime/60;
				str=unixTime+SystemManager.Instance.GetSystemMessageNo(57)/*分*/;
			}else if(unixTime<60*60*24){
				unixTime=unixTime/(60*60);
				str=unixTime+SystemManager.Instance.GetSystemMessageNo(58)/*時間*/;
			}else{
				unixTime=unixTime/(60*60*24);

				if(999 < unixTime) unixTime = 999;
				str=unixTime+SystemManager.Instance.GetSystemMessageNo(59)/*日*/;
			}
			
			return str;
		}

		public static string	ConvUnixTimeToDateString(long unixTime){
			string str=string.Empty;
			
			System.DateTime date = GetDateTime((int)unixTime);
			int second = date.Second;
			int minute = date.Minute;
			int hour = date.Hour;
			int day = date.Day;
			int mon = date.Month;
			
			string mon_str = SystemManager.Instance.GetSystemMessageNo(60)/*月*/;
			string day_str = SystemManager.Instance.GetSystemMessageNo(59)/*日*/;
			string nichi_str = SystemManager.Instance.GetSystemMessageNo(65)/*"日"*/;
			string hun_str = SystemManager.Instance.GetSystemMessageNo(57)/*"分"*/;
			string hunngo_str = SystemManager.Instance.GetSystemMessageNo(61)/*"分後"*/;
			str =""+ mon+ mon_str +""+ day + day_str + hour + nichi_str + minute + hun_str + second + hunngo_str ;
			return str;
		}

		//========ゲームオブジェクトの検索==============================
		/// <summary>
		/// 親の子GameObjectを探す
		/// </summary>
		/// <returns>The find.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="str">String.</param>
		public static GameObject Find(GameObject obj,string str){
			Transform transform = obj.transform.Find(str);
			if(transform==null){
				Debug.Log(obj+"FIND NULL="+str+":parent="+obj.name);
				return null;
			}
			return transform.gameObject;
		}
		
		/// <summary>
		/// 親の直系の子GameObjectを探す
		/// </summary>
		/// <returns>The find child.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="str">String.</param>
		public static GameObject FindChild(GameObject obj,string str){
			Transform transform = obj.transform.FindChild(str);
			if(transform==null){
				Debug.Log(obj+"FIND NULL="+str+":parent="+obj.name);
				return null;
			}
			return transform.gameObject;
		}
		
		/// <summary>
		/// 親またはそのすべての子GameObjectを探す
		/// </summary>
		/// <returns>The find child all.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="str">String.</param>
		public static GameObject FindChildAll(GameObject obj,string str){
			Transform[] childof = obj.GetComponentsInChildren<Transform>();
			foreach (Transform c in childof)
			{
				if (c.name == str)
				{
					return c.gameObject;
				}
			}
			Debug.Log(obj+"FIND NULL="+str);
			return null;
		}
		
		
		
		/// <summary>
		/// 自分αの子のGameObject Layerをそろえる
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="layerValue">Layer value.</param>
		public static void setLayerChild(GameObject parent,int layerValue){
			parent.layer = layerValue;
			//子孫のLayerを一括設定
			int cnt = parent.transform.GetChildCount();
			for(int i=0; i<cnt; i++){
				setLayerChild( parent.transform.GetChild(i).gameObject , layerValue);
			}
		}
		
			/// <summary>
		/// 自分αの子のGameObject Layerをそろえる
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="layerName">Layer name.</param>
		public static void setLayerChild(GameObject parent,String layerName){
			setLayerChild(parent,GetLayerNumber(layerName));
		}
		
		/// <summary>
		/// GameObject配列をとる
		/// </summary>
		/// <returns>The GameObject array.</returns>
		/// <param name="parent">Parent.</param>
		public static GameObject[] getChildArray(GameObject parent){
			GameObject[] childArray = new GameObject[1];
			childArray[0] = parent;
			
			//子供を足しながら取る
			for(int i=0; i<parent.transform.GetChildCount(); i++){
				GameObject[] addChild = getChildArray( parent.transform.GetChild(i).gameObject );
				//子供を足しながら返す
				if(addChild!=null){
					int arrayNum= childArray.Length+ addChild.Length;
					GameObject[] newArray = new GameObject[arrayNum];
					childArray.CopyTo(newArray, 0);
					addChild.CopyTo(newArray, childArray.Length);
					childArray = newArray;
				}
			}
			return childArray;
		}
		
		/// <summary>
		/// 端末のOSタイプの文字列を取得
		/// </summary>
		/// <returns>The device OSText.</returns>
		public static string GetDeviceOSText(){
#if	UNITY_EDITOR
			return "Android";
#else
#if UNITY_IPHONE
			return "iOS";
#endif 
#if UNITY_ANDROID
			return "Android";
#endif 
#endif
			return "";
		}
		
		public static string GetUnitMobileMoney(){			
			return SystemManager.Instance.GetSystemMessageNo(44);
		}
		
		/// <summary>
		/// ボタンコールバック設定
		/// </summary>
		/// <param name="array">Array.</param>
		/// <param name="callback">Callback.</param>
		public static void setButtonCallback(string[] array,GameObject callback){
			setButtonCallback(array,callback,0);
		}
		
		/// <summary>
		/// ボタンコールバック設定
		/// </summary>
		/// <param name="array">Array.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="offset">Offset.</param>
		public static void setButtonCallback(string[] array,GameObject callback ,int offset){
			int i=offset;
			foreach(string st in array){
				UIButtonMessage button;
				GameObject find=GameObject.Find(st);
				if(find==null){
					Debug.Log(st +"="+find);
					continue;
				}
				button = find.GetComponent<UIButtonMessage>();
				button.target = callback;
				i++;
			}
		}
			
		/// <summary>
		/// アクティブでないオブジェクトも含むシーン上のすべてのオブジェクトから文字列で指定したオブジェクトを取得する
		/// </summary>
		/// <returns>The object.</returns>
		/// <param name="name">Name.</param>
		public static GameObject FindObject(string name){
			UnityEngine.Object[] option = Resources.FindObjectsOfTypeAll(typeof(GameObject));
			foreach(UnityEngine.Object go in option){
				if (name == (go as GameObject).name) {
					return go as GameObject;
				}
			}
			return null;
		}


		/// <summary>
		/// テキストを更新
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="text">Text.</param>
		public static void SetText(GameObject obj,string text){
			UILabel label = obj.GetComponent<UILabel>();
			if(label!=null){
				label.text = text;
			}
		}

		/// <summary>
		/// キャラクターテクスチャの読み込み終了を検査
		/// </summary>
		/// <returns><c>true</c>, if end char tex was loaded, <c>false</c> otherwise.</returns>
		public static bool isLoadEndCharaTex(){
			if(SystemManager.Instance.GetIO().RequestExist()){
				return false;
			}
			return true;
		}

		/// <summary>
		/// このデバイスを振動させる
		/// </summary>
		/// <returns>The to vibrate.</returns>
		public static void DeviceVibrate()
		{
			if( GlobalWork.userData.m_option.m_vibEnable ){
				Handheld.Vibrate();
			}
		}

		public static string ConvHalfKanaToWide (string str)
		{
			for (int i = 0; i < dakutenHalfKana.Length; i++)
			{
				str = str.Replace (dakutenHalfKana[i] + "ﾞ", dakutenWideKana[i].ToString());
			}
			for (int i = 0; i < handakutenHalfKana.Length; i++)
			{
				str = str.Replace (handakutenHalfKana[i] + "ﾟ", handakutenWideKana[i].ToString());
			}
			for (int i = 0; i < halfKana.Length; i++)
			{
				str = str.Replace (halfKana[i], wideKana[i]);
			}
			
			return str;
		}
		
		
		
		public static int GetLayerNumber(string name){
			for(int i=0;i<layer.Length;i++){
				if(layer[i].m_name == name){
					return layer[i].m_number;
				}
			}
			return 0;
		}
		
		public static SystemTask.SystemSceneInfo.ELayer GetLayerInfoID (string name){
			for(int i=0;i<layer.Length;i++){
				if(layer[i].m_name == name){
					return layer[i].m_layer;
				}
			}
			return SystemTask.SystemSceneInfo.ELayer.NONE;
		}

		public static SystemTask.SystemSceneInfo.ELayer GetLayerInfoID (int number){
			for(int i=0;i<layer.Length;i++){
				if(layer[i].m_number == number){
					return layer[i].m_layer;
				}
			}
			return SystemTask.SystemSceneInfo.ELayer.NONE;
		}
		
		//変数の交換関数
		public static void Swap<T>(ref T LeftParam,ref T RightParam){
			T swap = LeftParam;
			LeftParam = RightParam;
			RightParam = swap;
		}
		
		//boolean　HitRect
		
		public static bool HitRect(Rect lhs,Rect rhs){
			if(lhs.xMin < rhs.xMax && lhs.xMax > rhs.xMin  &&  lhs.yMin < rhs.yMax && lhs.yMax > rhs.yMin ){
				return true;
			}
			return false;
		}

		//=====================ビットフラグ===========================

		private const int INT_BYTES = 4;
		private const int INT_BITS = INT_BYTES * 8;
		public static int GetBitSize(int datamax){
			return datamax*INT_BITS;
		}

		//ビットフラグチェックビットとはワードバイトの連続したビットで通常のフラグ管理であ
		public static bool GetBit(uint[] pdata,int datamax,int index){
			if(index < GetBitSize(datamax) && index >= 0){
				int data = index / INT_BITS;
				int bit = index % INT_BITS;
				return GetBit(pdata[data],bit);
			}
			return false;
		}
		//ビットフラグチェック／ワードビット
		public static bool GetBit(uint flags,int index){
			return ((flags & (1<<index)) != 0) ? true : false;
		}
		
		//ビットフラグバイナリの設定
		public static void SetBit(ref uint[] pdata,int datamax,int index,bool flag){
			if(index < GetBitSize(datamax) && index >= 0){
				int data = index / INT_BITS;
				int bit = index % INT_BITS;
				SetBit(ref pdata[data],bit,flag);
			}
		}
		//ビットフラグバイナリの設定
		public static void SetBit(ref uint flags,int index,bool flag){
			flags = flags & ~(1u<<index);
			flags = flags |(uint)((flag? 1 : 0) << index);
		}
		#region コモンIDの取得
		/// <summary>
		/// IDの種類取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static int GetIdKind(CommonID id)
		{
			return id.GetKind();
		}
		
		/// <summary>
		/// KIND を除いたIDを取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static CommonID GetSpecificId(CommonID id)
		{
			return id.GetSpecific();
		}
		#endregion
		
		
		#region ミニゲームエリアID操作
		/// <summary>
		/// ミニゲームエリアのID.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="world">ワールド.</param>
		/// <param name="area">エリア.</param>
		/// <param name="labyrinth">迷宮.</param>
		public static void SetLabyrinthID(CommonID id , int world, int area, int labyrinth)
		{
			id.SetKind(8);
			SetLabyrinthWorldNumber(id, world);
			SetLabyrinthAreaNumber(id, area);
			SetLabyrinthLabyrinthNumber(id, labyrinth);
		}
		
		/// <summary>
		/// ミニゲームワールド設定
		/// </summary>
		/// <param name="id"></param>
		/// <param name="world"></param>
		public static void SetLabyrinthWorldNumber(CommonID id, int world)
		{
			id.SetLabyrinthWorldNumber(world);
		}
		/// <summary>
		/// ミニゲームワールド取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static int GetLabyrinthWorldNumber(CommonID id)
		{
			return id.GetLabyrinthWorldNumber();
		}
		
		/// <summary>
		/// ミニゲームエリア設定
		/// </summary>
		/// <param name="id"></param>
		/// <param name="area"></param>
		public static void SetLabyrinthAreaNumber(CommonID id, int area)
		{
			id.SetLabyrinthAreaNumber(area);
		}
		/// <summary>
		/// ミニゲームエリア取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static int GetLabyrinthAreaNumber(CommonID id)
		{
			return id.GetLabyrinthAreaNumber();
		}
		
		/// <summary>
		/// 迷宮ミニゲーム設定
		/// </summary>
		/// <param name="id"></param>
		/// <param name="labyrinth"></param>
		public static void SetLabyrinthLabyrinthNumber(CommonID id, int labyrinth)
		{
			id.SetLabyrinthLabyrinthNumber(labyrinth);
		}
		/// <summary>
		/// 迷宮ミニゲーム取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static int GetLabyrinthLabyrinthNumber(CommonID id)
		{
			return id.GetLabyrinthLabyrinthNumber();
		}
		#endregion

	}
	
}
